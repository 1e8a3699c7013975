/*
 * Checks what a folder scan groups as duplicates: plain duplicate sets, hard links, files reached
 * through a symbolic folder link, profile options, and a script that fails partway through. Every
 * test builds the same tree with MakeFolders and scans it through TestSupport.Scan on a fresh
 * MainWindow. Describe turns the groups into sorted path strings so they can be compared with
 * SetOne, SetTwo and Empties. Profiles are added to the shared SearchSettings, which outlive the
 * window, so they are removed in finally blocks. The link tests run the ln command, so they need a
 * system that provides it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class ScanTests
{
	/// <summary>
	/// Expected Describe strings: paths below root, in ordinal order, joined with " + ".
	/// </summary>
	private const string SetOne = "a/one.txt + b/one-copy.txt";
	private const string SetTwo = "a/sub/two.txt + b/two.txt";
	private const string Empties = "a/empty1.txt + b/empty2.txt";

	/// <summary>Two duplicate sets in different folders (one of them nested), a unique file of the first set's size, two empty files.</summary>
	private static string MakeFolders()
	{
		// unique.txt holds 15 characters, the same length as one.txt's contents, so a size match
		// alone must not group it.
		return TestSupport.MakeTree(
			"a/one.txt", "first duplicate",
			"b/one-copy.txt", "first duplicate",
			"a/sub/two.txt", "the second duplicate set",
			"b/two.txt", "the second duplicate set",
			"a/unique.txt", "other duplicate",
			"a/empty1.txt", "",
			"b/empty2.txt", "");
	}

	/// <summary>Each group as its files' paths below the root, sorted.</summary>
	private static string[] Describe(string root, List<Bucket> groups)
	{
		// Cuts root and its separator off each full path and turns backslashes into slashes. Both
		// the paths inside a group and the groups themselves are sorted ordinally, so the result
		// does not depend on scan order.
		return groups.Select(group => string.Join(" + ", group.Select(entry => entry.ToString().Substring(root.Length + 1).Replace('\\', '/')).OrderBy(path => path, StringComparer.Ordinal)))
			.OrderBy(text => text, StringComparer.Ordinal).ToArray();
	}

	/// <summary>
	/// Searches the control tree depth-first for the first multiline TextBox, which is read as the
	/// log. Returns null if there is none.
	/// </summary>
	private static string LogText(Control parent)
	{
		foreach (Control control in parent.Controls)
		{
			if (control is TextBox box && box.Multiline)
				return box.Text;
			string text = LogText(control);
			if (text != null)
				return text;
		}
		return null;
	}

	[Fact]
	public void ScanFindsExactlyTheDuplicateSetsAndReportsAMissingFolder()
	{
		string root = MakeFolders();
		string missing = Path.Combine(root, "missing");
		MainWindow window = TestSupport.OpenWindow();
		try
		{
			// The missing folder sits between the two real ones. The scan must still return
			// exactly both sets, with unique.txt and the empty files left out.
			List<Bucket> groups = TestSupport.Scan(window, null, Path.Combine(root, "a"), missing, Path.Combine(root, "b"));
			Assert.Equal(new[] { SetOne, SetTwo }, Describe(root, groups));
			// The log message naming the missing folder is waited for by pumping messages, not
			// checked at once.
			TestSupport.PumpUntil(() => LogText(window).Contains(missing));
		}
		finally
		{
			window.Dispose();
			Directory.Delete(root, true);
		}
	}

	[Fact]
	public void HardLinksOfOneFileShareTheirLinkGroupAndCount()
	{
		string root = MakeFolders();
		// ln without -s makes b/one-link.txt a hard link of a/one.txt, so set one becomes a group
		// of three.
		System.Diagnostics.Process.Start("ln", "\"" + Path.Combine(root, "a", "one.txt") + "\" \"" + Path.Combine(root, "b", "one-link.txt") + "\"").WaitForExit();
		MainWindow window = TestSupport.OpenWindow();
		try
		{
			// The two link names must report a link count of 2 and share a link group.
			// one-copy.txt is a separate file, with link group 0 and a count of 1.
			Bucket group = TestSupport.Scan(window, null, Path.Combine(root, "a"), Path.Combine(root, "b")).Single(found => found.Count == 3);
			ResultEntry[] linked = group.Where(entry => entry.LinkCount == 2).ToArray();
			Assert.Equal(2, linked.Length);
			Assert.True(linked[0].IsHardLinkOf(linked[1]));
			Assert.Equal(1, group.Single(entry => entry.LinkGroup == 0U).LinkCount);
		}
		finally
		{
			window.Dispose();
			Directory.Delete(root, true);
		}
	}

	[Fact]
	public void HideFlaggedLeavesOutExactlyTheFilesFoundThroughAFolderLink()
	{
		string root = MakeFolders();
		ProfileManager profiles = SearchSettings.Current.MatchRules.Profiles;
		// IncludeLinks lets the scan follow the symbolic folder link made later.
		profiles.AddProfile(new SearchProfile("test-links") { IncludeLinks = true });
		MainWindow window = TestSupport.OpenWindow();
		try
		{
			// The first scan runs before any link exists and must flag nothing.
			TestSupport.Scan(window, "test-links", Path.Combine(root, "a"), Path.Combine(root, "b"));
			Assert.False(window.fileList.AnyFlagged);

			// ln -s makes b/link a symbolic link to folder a, so scanning only b reaches a's files
			// through it.
			System.Diagnostics.Process.Start("ln", "-s \"" + Path.Combine(root, "a") + "\" \"" + Path.Combine(root, "b", "link") + "\"").WaitForExit();
			List<Bucket> groups = TestSupport.Scan(window, "test-links", Path.Combine(root, "b"));
			// Each file seen through the link pairs with b's own copy. unique.txt still stands
			// alone, and the empty files are left out.
			Assert.Equal(new[] { "b/link/one.txt + b/one-copy.txt", "b/link/sub/two.txt + b/two.txt" }, Describe(root, groups));
			Assert.True(window.fileList.AnyFlagged);
			// A file found through the link keeps, as its target node, its real path under a.
			Assert.Equal(Path.Combine(root, "a", "sub", "two.txt"), groups.SelectMany(group => group).Single(entry => entry.Name == "two.txt" && entry.Folder.IsLinked).TargetNode.ToString());
			// With the size rule on, the visible groups no longer show the linked files, which
			// leaves only b's own copies.
			window.fileList.UseSizeRule = true;
			Assert.Equal(new[] { "b/one-copy.txt", "b/two.txt" }, Describe(root, window.fileList.GetVisibleGroups().ToList()));
		}
		finally
		{
			window.Dispose();
			profiles.RemoveProfileByName("test-links");
			Directory.Delete(root, true);
		}
	}

	[Fact]
	public void ProfileSizeLimitExclusionAndEmptyFilesChangeTheGroups()
	{
		string root = MakeFolders();
		ProfileManager profiles = SearchSettings.Current.MatchRules.Profiles;
		// MinSize 20 drops set one (15-byte files) and keeps set two (24 bytes).
		profiles.AddProfile(new SearchProfile("test-min-size") { MinSize = 20 });
		// Excluding sub removes a/sub/two.txt. That leaves b/two.txt without a partner, so set two
		// disappears.
		profiles.AddProfile(new SearchProfile("test-exclude") { ExcludeFolders = new[] { "sub" } });
		// IncludeEmpty makes the two zero-length files a group of their own.
		profiles.AddProfile(new SearchProfile("test-empty") { IncludeEmpty = true });
		MainWindow window = TestSupport.OpenWindow();
		try
		{
			string[] folders = { Path.Combine(root, "a"), Path.Combine(root, "b") };
			Assert.Equal(new[] { SetTwo }, Describe(root, TestSupport.Scan(window, "test-min-size", folders)));
			Assert.Equal(new[] { SetOne }, Describe(root, TestSupport.Scan(window, "test-exclude", folders)));
			Assert.Equal(new[] { Empties, SetOne, SetTwo }, Describe(root, TestSupport.Scan(window, "test-empty", folders)));
		}
		finally
		{
			window.Dispose();
			profiles.RemoveProfileByName("test-min-size");
			profiles.RemoveProfileByName("test-exclude");
			profiles.RemoveProfileByName("test-empty");
			Directory.Delete(root, true);
		}
	}

	[Fact]
	public void ScriptErrorsNameTheirLineAndStopTheScript()
	{
		string root = MakeFolders();
		string script = Path.Combine(root, "script.txt");
		File.WriteAllText(script, "CheckAll(true)\nFrobnicate(1)\nInvertChecks\n");
		MainWindow window = TestSupport.OpenWindow();
		try
		{
			// The script file is the third argument, and the test waits for the log to name the
			// failing command.
			window.fileList.ScanFolders(new[] { Path.Combine(root, "a"), Path.Combine(root, "b") }, null, script);
			TestSupport.PumpUntil(() => LogText(window).Contains("Frobnicate"));
			Assert.Contains("Line 2", LogText(window));
			Assert.Equal(4, window.fileList.Groups.SelectMany(group => group).Count(entry => entry.IsChecked));

			List<string> output = new List<string>();
			Assert.False(window.fileList.RunScript("InvertChecks\nCheckAll(maybe)", false, output.Add));
			Assert.Contains("Line 2", output.First());
			Assert.Equal(0, window.fileList.Groups.SelectMany(group => group).Count(entry => entry.IsChecked));
		}
		finally
		{
			window.Dispose();
			Directory.Delete(root, true);
		}
	}
}
