/*
 * Each test writes a small tree of duplicate files, opens the main window, scans the tree, starts
 * an operation through the window's file list or an OperationRunner, and checks the disk, the
 * entries and the operation history. WithScannedTree owns setup and teardown. Entry finds a
 * grouped entry by full path, Records filters the history by category, and AreHardLinked tells
 * linked names from copies by writing through one of them. Static settings such as XDG_DATA_HOME,
 * PATH, TargetFolder, KeepStructure and the rules' Offset are set inside each test that needs
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

/// <summary>The file operations as the main window starts them through its model, on files a scan has grouped.</summary>
public class OperationTests
{
	private static ResultEntry Entry(MainWindow window, string root, string relativePath)
	{
		// Relative paths use '/' and are converted to the platform separator. Single throws unless
		// exactly one grouped entry has this full path, so the file must be in a group.
		string path = Path.Combine(root, relativePath.Replace('/', Path.DirectorySeparatorChar));
		return window.fileList.Groups.SelectMany(group => group).Single(entry => entry.ToString() == path);
	}

	private static void Check(MainWindow window, params ResultEntry[] entries)
	{
		// The array's Contains serves as the predicate, so exactly the given entries are marked.
		window.fileList.CheckWhere(entries.Contains, true);
	}

	private static List<OperationRecord> Records(MainWindow window, LogCategory category)
	{
		return window.fileList.OperationHistory.GetEntries().Where(record => record.Operation == category).ToList();
	}

	/// <summary>Runs the test on a scanned tree in an open window; removes both afterwards.</summary>
	private static void WithScannedTree(Action<MainWindow, string> test, params string[] pathsAndContents)
	{
		string root = TestSupport.MakeTree(pathsAndContents);
		MainWindow window = TestSupport.OpenWindow();
		try
		{
			TestSupport.Scan(window, null, root);
			// The window is disposed and the tree deleted even when the test throws.
			test(window, root);
		}
		finally
		{
			window.Dispose();
			Directory.Delete(root, true);
		}
	}

	/// <summary>Two names are one file on disk: what is written through one is read through the other.</summary>
	private static bool AreHardLinked(string first, string second)
	{
		// Appending a fresh GUID makes the content new. Equal reads then mean both names reach the
		// same data, while separate copies would differ. The file is changed by this check.
		File.AppendAllText(first, "+" + Guid.NewGuid().ToString("N"));
		return File.ReadAllText(first) == File.ReadAllText(second);
	}

	[Fact]
	public void DeleteSendsCheckedFilesToTheTrashOrDeletesThemPermanently()
	{
		string xdg = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
		WithScannedTree((window, root) =>
		{
			string trash = Path.Combine(root, "data", "Trash");
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "data"));
			try
			{
				ResultEntry recycled = Entry(window, root, "b/one.txt");
				ResultEntry deleted = Entry(window, root, "b/two.txt");
				// The second argument picks the path: false sends the file to the trash and true
				// deletes it for good, as the assertions below show.
				window.fileList.StartFolderCompare(new List<ResultEntry> { recycled }, false, false);
				window.fileList.StartFolderCompare(new List<ResultEntry> { deleted }, true, false);

				Assert.False(File.Exists(Path.Combine(root, "b", "one.txt")));
				Assert.Equal("one", File.ReadAllText(Path.Combine(trash, "files", "one.txt")));
				Assert.True(File.Exists(Path.Combine(trash, "info", "one.txt.trashinfo")));
				Assert.False(File.Exists(Path.Combine(root, "b", "two.txt")));
				Assert.False(File.Exists(Path.Combine(trash, "files", "two.txt")));
				Assert.True(File.Exists(Path.Combine(root, "a", "one.txt")));
				// A trashed file is logged as FileDelete and a permanently deleted one as
				// FileDeleteOverwrite, each with its old path.
				Assert.Equal(recycled.ToString(), Records(window, LogCategory.FileDelete).Single().OriginalPath);
				Assert.Equal(deleted.ToString(), Records(window, LogCategory.FileDeleteOverwrite).Single().OriginalPath);
				// Both entries leave the groups once their files are gone.
				Assert.DoesNotContain(window.fileList.Groups.SelectMany(group => group), entry => entry == recycled || entry == deleted);
			}
			finally
			{
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", xdg);
			}
		}, "a/one.txt", "one", "b/one.txt", "one", "a/two.txt", "two2", "b/two.txt", "two2");
	}

	[Fact]
	public void MoveTakesTheCheckedFilesIntoTheTargetFolder()
	{
		WithScannedTree((window, root) =>
		{
			string target = Path.Combine(root, "target");
			ResultEntry moved = Entry(window, root, "b/one.txt");
			Check(window, moved);
			// TargetFolder and KeepStructure are static and must be set before starting. With
			// KeepStructure false the file lands directly in the target.
			OperationRunner.TargetFolder = target;
			OperationRunner.KeepStructure = false;
			window.fileList.StartMove();

			Assert.False(File.Exists(Path.Combine(root, "b", "one.txt")));
			Assert.Equal("one", File.ReadAllText(Path.Combine(target, "one.txt")));
			// The entry now points at the new path and has been unchecked.
			Assert.Equal(Path.Combine(target, "one.txt"), moved.ToString());
			Assert.False(moved.IsChecked);
			OperationRecord record = Records(window, LogCategory.FileMove).Single();
			Assert.Equal(Path.Combine(root, "b", "one.txt"), record.OriginalPath);
			Assert.Equal(Path.Combine(target, "one.txt"), record.SecondPath);
		}, "a/one.txt", "one", "b/one.txt", "one");
	}

	[Fact]
	public void CopyPutsCopiesInTheTargetFolderByNameOrBelowTheirFolderPaths()
	{
		WithScannedTree((window, root) =>
		{
			string target = Path.Combine(root, "target");
			ResultEntry copied = Entry(window, root, "b/one.txt");
			OperationRunner.TargetFolder = target;
			OperationRunner.KeepStructure = false;
			// CopyFiles returns a task; PumpUntil waits for it while window messages keep being
			// processed.
			Task flat = window.CopyFiles(new List<ResultEntry> { copied });
			TestSupport.PumpUntil(() => flat.IsCompleted);
			OperationRunner.KeepStructure = true;
			Task nested = window.CopyFiles(new List<ResultEntry> { copied });
			TestSupport.PumpUntil(() => nested.IsCompleted);

			// With KeepStructure the copy's full path is re-created below the target. The leading
			// separator is trimmed because Path.Combine returns a rooted second argument
			// unchanged. Example: /tmp/t/b/one.txt becomes target/tmp/t/b/one.txt.
			string below = Path.Combine(target, copied.ToString().TrimStart(Path.DirectorySeparatorChar));
			Assert.Equal("one", File.ReadAllText(Path.Combine(root, "b", "one.txt")));
			Assert.Equal("one", File.ReadAllText(Path.Combine(target, "one.txt")));
			Assert.Equal("one", File.ReadAllText(below));
			// A flat copy is logged as AddFile with the copy in OriginalPath; a nested copy is
			// logged as FolderMove with the copy in SecondPath.
			Assert.Equal(Path.Combine(target, "one.txt"), Records(window, LogCategory.AddFile).Single().OriginalPath);
			Assert.Equal(below, Records(window, LogCategory.FolderMove).Single().SecondPath);
		}, "a/one.txt", "one", "b/one.txt", "one");
	}

	[Fact]
	public void DedupeLinksCheckedDuplicatesKeepsThoseTheRightsEditorKeepsAndStopsAtTheTrialAllowance()
	{
		WithScannedTree((window, root) =>
		{
			// Offset counts the links made, and reaching Limit stops further dedupe. The rules are
			// shared, so the test sets Offset itself.
			ScanSettings rules = SearchSettings.Current.MatchRules;
			rules.Offset = 0;
			ResultEntry linked = Entry(window, root, "b/one.txt");
			ResultEntry kept = Entry(window, root, "b/two.txt");
			Check(window, linked, kept);
			// two.txt is checked, but the Keep entry leaves it unlinked and clears its check mark.
			window.fileList.StartDedupe(new Dictionary<string, AccessState> { { kept.ToString(), AccessState.Keep } }, false);

			Assert.True(AreHardLinked(Path.Combine(root, "a", "one.txt"), linked.ToString()));
			Assert.False(AreHardLinked(Path.Combine(root, "a", "two.txt"), kept.ToString()));
			Assert.False(kept.IsChecked);
			Assert.Equal(linked.ToString(), Records(window, LogCategory.MoveChange).Single().OriginalPath);
			Assert.Equal(1, rules.Offset);

			// With Offset at Limit the newly checked three.txt is not linked and no second
			// MoveChange record appears.
			rules.Offset = rules.Limit;
			ResultEntry late = Entry(window, root, "b/three.txt");
			Check(window, late);
			window.fileList.StartDedupe(new Dictionary<string, AccessState>(), false);
			Assert.False(AreHardLinked(Path.Combine(root, "a", "three.txt"), late.ToString()));
			Assert.Single(Records(window, LogCategory.MoveChange));
			rules.Offset = 0;
		}, "a/one.txt", "one", "b/one.txt", "one", "a/two.txt", "two2", "b/two.txt", "two2", "a/three.txt", "three", "b/three.txt", "three");
	}

	[Fact]
	public void MergeMakesEveryCopyOfAGroupAHardLinkOfOne()
	{
		WithScannedTree((window, root) =>
		{
			SearchSettings.Current.MatchRules.Offset = 0;
			// Each of the two copies becomes a hard link of one file and is logged as
			// FileMoveIntoExisting. Offset rises by one for the single group: three files, two
			// records, Offset 1.
			window.fileList.StartMerge(true, false);

			string[] paths = new[] { "a/one.txt", "b/one.txt", "c/one.txt" }.Select(path => Path.Combine(root, path)).ToArray();
			Assert.True(AreHardLinked(paths[0], paths[1]));
			Assert.True(AreHardLinked(paths[0], paths[2]));
			Assert.Equal(2, Records(window, LogCategory.FileMoveIntoExisting).Count);
			Assert.Equal(1, SearchSettings.Current.MatchRules.Offset);
			SearchSettings.Current.MatchRules.Offset = 0;
		}, "a/one.txt", "one", "b/one.txt", "one", "c/one.txt", "one");
	}

	[Fact]
	public void MergeThatDeletesTheCopiesCountsEveryFileOfTheGroupAsDone()
	{
		WithScannedTree((window, root) =>
		{
			SearchSettings.Current.MatchRules.Offset = 0;
			OperationRunner runner = new OperationRunner();
			// Called directly with false as its second argument, the merge deletes the copies.
			// Processed counts all three files of the group, the kept one included.
			runner.MergeGroups(window.fileList.GetSortedGroups(), false, false, window.fileList.Store, window.fileList.OperationHistory, null, SearchSettings.Current.MatchRules);

			Assert.False(File.Exists(Path.Combine(root, "b", "one.txt")));
			Assert.Equal(3, runner.Progress.Processed.Value);
			SearchSettings.Current.MatchRules.Offset = 0;
		}, "a/one.txt", "one", "b/one.txt", "one", "c/one.txt", "one");
	}

	[Fact]
	public void RenameToMatchRenamesTheFilesOnDisk()
	{
		WithScannedTree((window, root) =>
		{
			ResultEntry renamed = Entry(window, root, "b/one.txt");
			// The entry takes the new name. The record keeps the old full path in OriginalPath but
			// only the new file name in SecondPath.
			window.fileList.StartRenameMatch(new List<KeyValuePair<ResultEntry, string>> { new KeyValuePair<ResultEntry, string>(renamed, "match.txt") }, "match", false, true);

			Assert.False(File.Exists(Path.Combine(root, "b", "one.txt")));
			Assert.Equal("one", File.ReadAllText(Path.Combine(root, "b", "match.txt")));
			Assert.Equal("match.txt", renamed.Name);
			OperationRecord record = Records(window, LogCategory.Rename).Single();
			Assert.Equal(Path.Combine(root, "b", "one.txt"), record.OriginalPath);
			Assert.Equal("match.txt", record.SecondPath);

			using (SortDialog dialog = new SortDialog(new List<ResultEntry> { Entry(window, root, "a/tw#o.txt") }, null))
			{
				TestSupport.Field<TextBox>(dialog, "templateTextBox").Text = "*_#";
				// GetRenames is private and reached by reflection. With the template "*_#",
				// "tw#o.txt" becomes "tw#o_1.txt": the name's own '#' stays literal and the
				// template's '#' becomes the number 1.
				var renames = (List<KeyValuePair<ResultEntry, string>>)typeof(SortDialog).GetMethod("GetRenames", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, null);
				Assert.Equal("tw#o_1.txt", renames.Single().Value);
			}
		}, "a/one.txt", "one", "b/one.txt", "one", "a/tw#o.txt", "two", "b/tw#o.txt", "two");
	}

	[Fact]
	public void AFileThatCannotBeTouchedIsLoggedAsFailedAndTheOthersAreDone()
	{
		WithScannedTree((window, root) =>
		{
			string target = Path.Combine(root, "target");
			// A folder named one.txt in the target blocks that move. two.txt still moves, the
			// blocked file is logged as FileFailed, and only one FileMove is recorded.
			Directory.CreateDirectory(Path.Combine(target, "one.txt"));
			ResultEntry blocked = Entry(window, root, "b/one.txt");
			ResultEntry moved = Entry(window, root, "b/two.txt");
			Check(window, blocked, moved);
			OperationRunner.TargetFolder = target;
			OperationRunner.KeepStructure = false;
			window.fileList.StartMove();

			Assert.True(File.Exists(Path.Combine(root, "b", "one.txt")));
			Assert.Equal("two2", File.ReadAllText(Path.Combine(target, "two.txt")));
			Assert.Equal(blocked.ToString(), Records(window, LogCategory.FileFailed).Single().OriginalPath);
			Assert.Single(Records(window, LogCategory.FileMove));
		}, "a/one.txt", "one", "b/one.txt", "one", "a/two.txt", "two2", "b/two.txt", "two2");
	}

	[Fact]
	public void OpenOpenContainingFolderHelpAndTheAboutLinkGoToTheDesktopOpener()
	{
		// A fake xdg-open that appends its first argument to "opened" beside itself. It goes first
		// on PATH so the program's opener runs it.
		string bin = TestSupport.MakeTree("xdg-open", "#!/bin/sh\necho \"$1\" >> \"$(dirname \"$0\")/opened\"\n");
		string opened = Path.Combine(bin, "opened");
		string path = Environment.GetEnvironmentVariable("PATH");
		// WaitForExit makes sure the script is executable before anything calls it.
		System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(bin, "xdg-open") + "\"").WaitForExit();
		Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
		try
		{
			WithScannedTree((window, root) =>
			{
				ResultEntry entry = Entry(window, root, "b/one.txt");
				window.fileList.OpenItem(entry);
				window.fileList.OpenContainer(entry);
				UpdateManager.OpenHelpPage();
				using (var about = new AboutForm())
				{
					var link = TestSupport.Field<LinkLabel>(about, "folderLinkLabel");
					// OnLinkClicked is protected, so reflection raises a click on the label's
					// first link.
					typeof(System.Windows.Forms.LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(link, new object[] { new System.Windows.Forms.LinkLabelLinkClickedEventArgs(link.Links[0]) });
				}
				// Four lines are expected, one each for the file, its folder, the help page and
				// the About link.
				TestSupport.PumpUntil(() => File.Exists(opened) && File.ReadAllLines(opened).Length == 4);
				string[] lines = File.ReadAllLines(opened);
				Assert.Contains(UpdateManager.WebsiteUrl, lines);
				Assert.Contains(entry.ToString(), lines);
				Assert.Contains(Path.Combine(root, "b"), lines);
				// The help page's line starts with the website URL and ends with a string-table
				// suffix.
				Assert.Contains(lines, line => line.StartsWith(UpdateManager.WebsiteUrl) && line.EndsWith(StringTable.Get(130)));
			}, "a/one.txt", "one", "b/one.txt", "one");
		}
		finally
		{
			// PATH is restored and the script folder deleted even if the test fails.
			Environment.SetEnvironmentVariable("PATH", path);
			Directory.Delete(bin, true);
		}
	}
}
