/*
 * Builds a tree of seven files that scans into two groups of three (X and Y) plus a unique file,
 * gives six of them distinct dates, opens the main window and scans the tree once per test. Each
 * test clicks check commands the way a user would and reads the outcome back as a sorted name
 * string from the file list's check marks, sometimes also from the status bar. Click walks every
 * ToolStrip and context menu under the window, including nested drop-downs. Dispose closes the
 * window and deletes the tree, and the constructor calls it as well if it fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// The check commands of the window's menus (clicked as a user clicks them) on the groups of a scan:
/// X = a/x1 (2020), b/x2 (2023), b/deep/x3 (2021); Y = a/sub/y1 (2021), b/y2 (2019), c/y3 (2024); a/solo is unique.
/// </summary>
public class CheckTests : IDisposable
{
	private readonly string root;
	private readonly MainWindow window;

	public CheckTests()
	{
		root = TestSupport.MakeTree(
			"a/x1.txt", "content of X", "b/x2.txt", "content of X", "b/deep/x3.txt", "content of X",
			"a/sub/y1.txt", "Y has other content", "b/y2.txt", "Y has other content", "c/y3.txt", "Y has other content",
			"a/solo.txt", "content of S");
		// Distinct years make the date commands deterministic. In X the newest is x2 (2023) and
		// the oldest is x1 (2020). In Y the newest is y3 (2024) and the oldest is y2 (2019).
		string[] dated = { "a/x1.txt", "b/x2.txt", "b/deep/x3.txt", "a/sub/y1.txt", "b/y2.txt", "c/y3.txt" };
		int[] years = { 2020, 2023, 2021, 2021, 2019, 2024 };
		for (int index = 0; index < dated.Length; index++)
			File.SetLastWriteTime(Path.Combine(root, dated[index]), new DateTime(years[index], 6, 1));
		try
		{
			window = TestSupport.OpenWindow();
			// Every expected string below assumes exactly these two groups, so a different scan
			// result fails here first.
			Assert.Equal(2, TestSupport.Scan(window, null, root).Count);
		}
		catch
		{
			// An instance whose constructor throws is never handed back to be disposed, so without
			// this call the window and the temporary tree would be left behind.
			Dispose();
			throw;
		}
	}

	public void Dispose()
	{
		window?.Dispose();
		Directory.Delete(root, true);
	}

	/// <summary>Clicks the window's menu item with this command tag (a toolbar copy clicks its original).</summary>
	private void Click(int tag)
	{
		// A toolbar button keeps its menu original in Tag, so the selector swaps in that original
		// before matching the command's string tag. First throws if no item carries the tag, and
		// when two items carry it, the first one met in the walk wins.
		ToolStripItem item = MenuItems(window).Select(found => found.Tag as ToolStripItem ?? found).First(found => found.Tag as string == StringTable.Get(tag));
		// PerformClick does nothing on a disabled item, so this makes such a case fail with the
		// command's text as the message.
		Assert.True(item.Enabled, StringTable.Get(tag));
		item.PerformClick();
		// DoEvents runs whatever the click posted before the caller reads the results.
		Application.DoEvents();
	}

	private static IEnumerable<ToolStripItem> MenuItems(Control parent)
	{
		foreach (Control control in parent.Controls)
		{
			// A control can be a strip itself and also carry a context menu, so both are searched
			// and the nulls are dropped.
			IEnumerable<ToolStrip> strips = new[] { control as ToolStrip, control.ContextMenuStrip }.Where(strip => strip != null);
			foreach (ToolStripItem item in strips.SelectMany(strip => strip.Items.Cast<ToolStripItem>()).SelectMany(WithSubItems))
				yield return item;
			foreach (ToolStripItem item in MenuItems(control))
				yield return item;
		}
	}

	private static IEnumerable<ToolStripItem> WithSubItems(ToolStripItem item)
	{
		yield return item;
		if (item is ToolStripDropDownItem dropDown)
			foreach (ToolStripItem child in dropDown.DropDownItems.Cast<ToolStripItem>().SelectMany(WithSubItems))
				yield return child;
	}

	/// <summary>The names of the checked files, sorted.</summary>
	private string Checked()
	{
		// Example: with x1.txt and y3.txt checked this returns "x1 y3". Ordinal sorting keeps the
		// string independent of the order of the groups.
		return string.Join(" ", window.fileList.Groups.SelectMany(group => group).Where(entry => entry.IsChecked).Select(entry => Path.GetFileNameWithoutExtension(entry.Name)).OrderBy(name => name, StringComparer.Ordinal));
	}

	/// <summary>The texts of the status bar's items.</summary>
	private static IEnumerable<string> StatusTexts(Control parent)
	{
		foreach (Control control in parent.Controls)
		{
			if (control is StatusStrip strip)
				foreach (ToolStripItem item in strip.Items)
					yield return item.Text;
			foreach (string text in StatusTexts(control))
				yield return text;
		}
	}

	/// <summary>
	/// Single throws unless exactly one grouped entry has this name. The names in this tree are
	/// unique.
	/// </summary>
	private ResultEntry Entry(string name)
	{
		return window.fileList.Groups.SelectMany(group => group).Single(entry => entry.Name == name);
	}

	[Fact]
	public void CheckAllUncheckAllAndInvert()
	{
		Click(665);
		// The unique solo file is not among the checked files.
		Assert.Equal("x1 x2 x3 y1 y2 y3", Checked());
		// Six files: three X files of 12 bytes ("content of X") and three Y files of 19 bytes, so
		// 36 + 57 = 93 B.
		Assert.Contains(StatusTexts(window), text => text == "6 (93 B)");
		Click(667);
		Assert.Equal("", Checked());
		Entry("x2.txt").IsChecked = true;
		// Invert flips each mark, so only x2 ends unchecked: 93 − 12 = 81 B.
		Click(457);
		Assert.Equal("x1 x3 y1 y2 y3", Checked());
		Assert.Contains(StatusTexts(window), text => text == "5 (81 B)");
	}

	[Fact]
	public void FirstAndLastOfEachGroup()
	{
		Click(929);
		Assert.Equal("x1 y1", Checked());
		// The commands add to the current marks rather than replace them. Here x1 and y1 stay
		// checked and the last of each group is added.
		Click(932);
		Assert.Equal("x1 x3 y1 y3", Checked());
		// The next two commands remove marks: first x1 and y1 go, then x3 and y3.
		Click(854);
		Assert.Equal("x3 y3", Checked());
		Click(856);
		Assert.Equal("", Checked());
	}

	[Fact]
	public void ThisFolderAndItsFolderTree()
	{
		// CurrentItems is the selection the folder commands act on. Here it is x2, in folder b.
		window.fileList.CurrentItems = new List<ResultEntry> { Entry("x2.txt") };
		Click(755);
		Assert.Equal("x2 y2", Checked());
		// The folder-tree command also reaches b/deep, which adds x3.
		Click(756);
		Assert.Equal("x2 x3 y2", Checked());
		// The result keeps only x3: the files directly in b are unchecked and the one in b/deep is
		// not.
		Click(863);
		Assert.Equal("x3", Checked());
	}

	[Fact]
	public void NewestAndOldestByDate()
	{
		Click(941);
		Assert.Equal("x2 y3", Checked());
		// Unchecking everything between commands isolates each command's effect, because the
		// commands add to the existing marks.
		Click(667);
		Click(943);
		Assert.Equal("x1 y2", Checked());
		Click(667);
		// This checks all but the newest of each group; the next command checks all but the
		// oldest.
		Click(993);
		Assert.Equal("x1 x3 y1 y2", Checked());
		Click(667);
		Click(995);
		Assert.Equal("x2 x3 y1 y3", Checked());
	}

	[Fact]
	public void KeepOnePerGroupByPositionAndPath()
	{
		Click(465);
		Assert.Equal("x2 x3 y2 y3", Checked());
		Click(667);
		Click(466);
		Assert.Equal("x1 x2 y1 y2", Checked());
		Click(667);
		// This leaves x1 and y2 unchecked, one file per group.
		Click(468);
		Assert.Equal("x2 x3 y1 y3", Checked());
	}

	[Fact]
	public void FilterCriteriaCheckAndKeepTheMatchingFiles()
	{
		using (FilterDialog dialog = new FilterDialog())
		{
			// The dialog is loaded with the scan's groups and never shown. Its controls are
			// reached by name and its Matches predicate is handed to the file list.
			dialog.LoadItems(window.fileList.GetSortedGroups(), false);
			((CheckBox)dialog.Controls.Find("excludePathCheckBox", true)[0]).Checked = true;
			dialog.Controls.Find("excludePathTextBox", true)[0].Text = "2";
			// With the path filter set to "2", only x2 and y2 end up checked.
			window.fileList.ApplyCheckModeWhere(dialog.Matches, CheckMode.Check);
			Assert.Equal("x2 y2", Checked());

			Click(667);
			((CheckBox)dialog.Controls.Find("excludePathCheckBox", true)[0]).Checked = false;
			((CheckBox)dialog.Controls.Find("excludeMasterCheckBox", true)[0]).Checked = true;
			// Only group Y has a file under c (y3). The result checks Y's other two files and
			// leaves X untouched.
			dialog.Controls.Find("masterComboBox", true)[0].Text = Path.Combine(root, "c");
			window.fileList.CheckMatchingInGroups(dialog.Matches);
			Assert.Equal("y1 y2", Checked());
		}
	}
}
