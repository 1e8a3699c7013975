/*
 * Tests saving and reopening scan results, refusing a results file of a newer format, keeping
 * window and profile settings across a close and a restart, and moving an old data folder on first
 * use. Each test builds a temporary tree with TestSupport, drives a real MainWindow, and disposes
 * the window and deletes the tree in a finally block. The settings test swaps three private static
 * fields of SearchSettings by reflection so that both windows use the temp folder, then puts the
 * old values back. The data-folder test does the same with the XDG_CONFIG_HOME variable.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

public class ResultsAndSettingsTests
{
	[Fact]
	public void SavedResultsOpenAgainWithoutTheFilesChangedSinceTheSave()
	{
		// The three text files share contents, and so do the two bin files, so a scan of root
		// gives two groups. y.txt is the file changed after the save.
		string root = TestSupport.MakeTree("a/x.txt", "same one", "b/x.txt", "same one", "b/y.txt", "same one", "a/p.bin", "other two", "b/q.bin", "other two");
		MainWindow window = TestSupport.OpenWindow();
		try
		{
			Assert.Equal(2, TestSupport.Scan(window, null, root).Count);
			// The groups are read through the lock only while the save runs, and the using block
			// ends it before y.txt is changed.
			using (LockedGroups locked = window.fileList.Store.LockGroups())
			{
				window.SaveResults(Path.Combine(root, "results"), locked.List);
			}
			// SaveResults gets the path without an extension, and the test expects the file to
			// appear with .dsr added.
			string file = Path.Combine(root, "results.dsr");
			// Appending to y.txt changes its size and contents, so reopening should drop it and
			// leave x.txt,x.txt in the first group.
			File.AppendAllText(Path.Combine(root, "b", "y.txt"), " changed");

			new OpenDocumentTask { Window = window, FilePath = file }.Run();
			TestSupport.PumpUntil(() => window.fileList.Groups.Count > 0);

			// Each group becomes its sorted names joined by commas, and the groups are then
			// sorted, so group order and row order do not affect the comparison.
			string[] groups = window.fileList.Groups.Select(group => string.Join(",", group.Select(entry => entry.Name).OrderBy(name => name))).OrderBy(text => text).ToArray();
			Assert.Equal(new[] { "p.bin,q.bin", "x.txt,x.txt" }, groups);
			// Opening the document also puts its path first in the recent-files menu.
			Assert.Equal(file, TestSupport.Field<ToolStripMenuItem>(window, "recentFilesMenuItem").DropDownItems[0].Text);

			OperationRunner runner = new OperationRunner();
			window.fileList.StartFileSearch(file, runner);
			TestSupport.PumpUntil(() => window.fileList.Groups.Count > 0);
			// The count of 5 is the number of files stored in the results, 3 plus 2, with the
			// changed y.txt still included.
			Assert.Equal(5, runner.Progress.Processed.Value);
		}
		finally
		{
			window.Dispose();
			Directory.Delete(root, true);
		}
	}

	[Fact]
	public void AResultsFileOfANewerFormatIsRefused()
	{
		// With no pairs, MakeTree gives an empty temp folder.
		string root = TestSupport.MakeTree();
		try
		{
			string file = Path.Combine(root, "newer.dsr");
			// Writes by hand the gzip-compressed XML the codec reads, with a databaseVersion
			// attribute that the test expects the codec to refuse.
			using (FileStream stream = File.Create(file))
			using (GZipStream zip = new GZipStream(stream, CompressionMode.Compress))
			{
				byte[] xml = Encoding.UTF8.GetBytes("<dsearcher databaseVersion=\"3\"><folders /><files /></dsearcher>");
				zip.Write(xml, 0, xml.Length);
			}
			IndexFileCodec codec = new IndexFileCodec(new ItemStore().PathBuilder);
			// LoadIndex must throw InvalidDataException instead of returning an index.
			Assert.Throws<InvalidDataException>(() => codec.LoadIndex(file, new OperationRunner().Progress, new string[0]));
		}
		finally
		{
			Directory.Delete(root, true);
		}
	}

	[Fact]
	public void SettingsSavedAtCloseComeBackAtTheNextStart()
	{
		// kept.dsr only has to exist. The small files are 5 bytes and the large ones are 21, so a
		// MinSize of 10 keeps only the large pair.
		string root = TestSupport.MakeTree("settings/kept.dsr", "-", "files/a/small.txt", "12345", "files/b/small.txt", "12345", "files/a/large.txt", "1234567890 1234567890", "files/b/large.txt", "1234567890 1234567890");
		string recent = Path.Combine(root, "settings", "kept.dsr");
		// The originals are saved. Then the folder field gets the temp settings folder and the
		// other two are nulled, so the settings that are saved and loaded belong to this test.
		FieldInfo[] statics = new[] { "dataFolder", "configFilePath", "current" }.Select(name => typeof(SearchSettings).GetField(name, BindingFlags.NonPublic | BindingFlags.Static)).ToArray();
		object[] saved = statics.Select(field => field.GetValue(null)).ToArray();
		statics[0].SetValue(null, Path.Combine(root, "settings"));
		statics[1].SetValue(null, null);
		statics[2].SetValue(null, null);
		MainWindow window = TestSupport.OpenWindow();
		try
		{
			// Every setting changed here is checked after the restart: font index 2, bounds,
			// folder column width and position, hidden sizes, the recent file and the new profile.
			window.SetFontSize(2);
			window.Bounds = new Rectangle(20, 30, window.Width + 10, window.Height + 20);
			Rectangle bounds = window.Bounds;
			DataGridViewColumn folderColumn = TestSupport.Field<DataGridViewColumn>(window, "folderColumn");
			folderColumn.Width = 111;
			folderColumn.DisplayIndex = 1;
			// The position is read back after it is set, and the restarted window must show that
			// value.
			int folderPlace = folderColumn.DisplayIndex;
			TestSupport.Field<ToolStripMenuItem>(window, "showSizesMenuItem").Checked = false;
			window.AddRecentFile(recent);
			SearchSettings.Current.MatchRules.Profiles.AddProfile(new SearchProfile("Not small") { MinSize = 10 });
			// The test relies on closing the window to write the settings out.
			window.Close();

			// Nulling the cached settings again makes the second window read what the close wrote,
			// instead of reusing the object in memory.
			statics[2].SetValue(null, null);
			window = TestSupport.OpenWindow();
			Assert.Equal(bounds, window.Bounds);
			Assert.Equal(2, window.GetCurrentFontIndex());
			Assert.Equal(111, TestSupport.Field<DataGridViewColumn>(window, "folderColumn").Width);
			Assert.Equal(folderPlace, TestSupport.Field<DataGridViewColumn>(window, "folderColumn").DisplayIndex);
			Assert.False(TestSupport.Field<DataGridViewColumn>(window, "sizeColumn").Visible);
			Assert.Equal(recent, TestSupport.Field<ToolStripMenuItem>(window, "recentFilesMenuItem").DropDownItems[0].Text);
			// The saved profile must still filter after the restart: only the 21-byte pair passes
			// MinSize 10, which gives one group of two large.txt files.
			Bucket group = Assert.Single(TestSupport.Scan(window, "Not small", Path.Combine(root, "files")));
			Assert.All(group, entry => Assert.Equal("large.txt", entry.Name));
		}
		finally
		{
			window.Dispose();
			// Restores the original statics so that later tests see the usual settings.
			for (int index = 0; index < statics.Length; index++)
			{
				statics[index].SetValue(null, saved[index]);
			}
			Directory.Delete(root, true);
		}
	}

	[Fact]
	public void AnOldDataFolderIsMovedIntoTheNewOneOnFirstUse()
	{
		// The config folder holds the old-style data folder with one key-bindings file.
		string config = TestSupport.MakeTree("Duplicate Searcher/KeyBindings.txt", "Rename=F2");
		string old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
		try
		{
			// The first lookup of the data folder returns the new path and, as the next two
			// asserts show, carries the old contents over and removes the old folder.
			Assert.Equal(Path.Combine(config, "DuplicateSearcher"), PathHelper.GetPath(AppDirectories.DataFolder));
			Assert.Equal("Rename=F2", File.ReadAllText(Path.Combine(config, "DuplicateSearcher", "KeyBindings.txt")));
			Assert.False(Directory.Exists(Path.Combine(config, "Duplicate Searcher")));
		}
		finally
		{
			// The saved value may be null, which removes the variable again.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
			Directory.Delete(config, true);
		}
	}
}
