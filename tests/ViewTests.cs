/*
 * Drives the results grid of a scanned window through its controls: the filter row, a date rule,
 * the find form, the status-bar counts and the only-checked toggle. The constructor builds the
 * tree described in the class comment, scans it and expects three groups. xUnit makes a new
 * instance for each test, so every test starts from a fresh scan, and Dispose closes the window
 * and deletes the tree. The helpers find controls by walking the control tree and matching tags or
 * header texts against string-table entries. They call the grid's protected event methods by
 * reflection and read file names from the rows below row 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// The results view on the groups of a scan, used through the window's controls:
/// one = a/one, b/one (2020); two = a/two, b/two, c/two_copy; three = a/three, b/three; a/solo is unique.
/// </summary>
public class ViewTests : IDisposable
{
	/// <summary>
	/// The seven duplicate file names in ordinal order. solo.txt is unique and never shown.
	/// </summary>
	private const string All = "one.txt one.txt three.txt three.txt two.txt two.txt two_copy.txt";

	private readonly string root;
	private readonly MainWindow window;

	public ViewTests()
	{
		root = TestSupport.MakeTree(
			"a/one.txt", "content of one", "b/one.txt", "content of one",
			"a/two.txt", "content of two!", "b/two.txt", "content of two!", "c/two_copy.txt", "content of two!",
			"a/three.txt", "content of three", "b/three.txt", "content of three", "a/solo.txt", "content of solo");
		// Only the one.txt pair gets an old date, which lets the date-rule test tell it apart from
		// the other files.
		File.SetLastWriteTime(Path.Combine(root, "a/one.txt"), new DateTime(2020, 6, 1));
		File.SetLastWriteTime(Path.Combine(root, "b/one.txt"), new DateTime(2020, 6, 1));
		try
		{
			window = TestSupport.OpenWindow();
			// Three groups: one, two and three. solo.txt has no partner.
			Assert.Equal(3, TestSupport.Scan(window, null, root).Count);
		}
		catch
		{
			// If the constructor throws, xUnit does not call Dispose, so it is called here before
			// the exception is rethrown.
			Dispose();
			throw;
		}
	}

	public void Dispose()
	{
		// window is null when OpenWindow itself threw during setup.
		window?.Dispose();
		Directory.Delete(root, true);
	}

	private static IEnumerable<Control> AllControls(Control parent)
	{
		foreach (Control control in parent.Controls)
		{
			// Pre-order: each control is returned before its children.
			yield return control;
			foreach (Control child in AllControls(control))
				yield return child;
		}
	}

	private static T Find<T>(Control parent, Func<T, bool> match) where T : Control
	{
		return AllControls(parent).OfType<T>().First(match);
	}

	private DataGridView Grid
	{
		// The first grid found in the window's tree is used as the results grid.
		get { return Find<DataGridView>(window, grid => true); }
	}

	/// <summary>Calls a control's protected On... method, as the control does when the user acts.</summary>
	private static void Raise(Control control, string method, EventArgs e)
	{
		// Looks the method up by name and exact argument type, then pumps messages so the window
		// handles what the call started.
		control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
		Application.DoEvents();
	}

	private void ClickCell(int header, int row)
	{
		DataGridViewColumn column = Grid.Columns.Cast<DataGridViewColumn>().First(found => found.HeaderText == StringTable.Get(header));
		// The tests pass row 0, the filter row, to open that column's filter editor, and row 1 for
		// the first row below it.
		Raise(Grid, "OnCellMouseClick", new DataGridViewCellMouseEventArgs(column.Index, row, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
	}

	private void Apply()
	{
		Button apply = Find<Button>(window, button => button.Tag as string == StringTable.Get(890));
		apply.Focus();
		apply.PerformClick();
		Application.DoEvents();
		// The apply button must be hidden after the click, which is the test's sign that the
		// filter was applied.
		Assert.False(apply.Visible);
	}

	/// <summary>The names in the file rows of the grid, sorted.</summary>
	private string Shown()
	{
		DataGridViewColumn name = Grid.Columns.Cast<DataGridViewColumn>().First(found => found.HeaderText == StringTable.Get(662));
		// Only cells ending in .txt are kept, so only file rows count, and sorting makes row order
		// irrelevant.
		return string.Join(" ", RowNames(name).Where(text => text.EndsWith(".txt", StringComparison.Ordinal)).OrderBy(text => text, StringComparer.Ordinal));
	}

	private IEnumerable<string> RowNames(DataGridViewColumn column)
	{
		// Starts at row 1 because row 0 is the filter row.
		for (int row = 1; row < Grid.RowCount; row++)
			yield return StringUtil.AsString(Grid.Rows[row].Cells[column.Index].FormattedValue);
	}

	private string Current()
	{
		ResultEntry entry = window.fileList.CurrentItems.First();
		// Gives the current item as the last part of its folder plus its name, for example
		// a/two.txt. The trailing separator is trimmed so that GetFileName returns the folder
		// name.
		return Path.GetFileName(entry.Folder.ToString().TrimEnd(Path.DirectorySeparatorChar)) + "/" + entry.Name;
	}

	private ToolStripItem ToolItem(int tag)
	{
		return AllControls(window).OfType<ToolStrip>().SelectMany(strip => strip.Items.Cast<ToolStripItem>()).First(item => item.Tag as string == StringTable.Get(tag));
	}

	private IEnumerable<string> StatusTexts()
	{
		return Find<StatusStrip>(window, strip => true).Items.Cast<ToolStripItem>().Select(item => item.Text);
	}

	[Fact]
	public void FilterRowNarrowsTheGroupsUntilEscOrClearAll()
	{
		Assert.Equal(All, Shown());
		ClickCell(662, 0);
		TextBox text = Find<TextBox>(window, box => box.Tag as string == StringTable.Get(883));
		// The filter takes effect as the text changes, without Apply, and Escape then clears it.
		text.Text = "two";
		Assert.Equal("two.txt two.txt two_copy.txt", Shown());
		Raise(window, "OnKeyDown", new KeyEventArgs(Keys.Escape));
		Assert.Equal(All, Shown());

		ClickCell(662, 0);
		text.Text = "one";
		// This time the filter is applied, and it must last until the context-menu entry below
		// clears it.
		Apply();
		Assert.Equal("one.txt one.txt", Shown());

		// Searches every control's context menu for the entry tagged with string 880 and clicks
		// it.
		AllControls(window).Select(control => control.ContextMenuStrip).Where(menu => menu != null).SelectMany(menu => menu.Items.Cast<ToolStripItem>())
			.First(item => item.Tag as string == StringTable.Get(880)).PerformClick();
		Application.DoEvents();
		Assert.Equal(All, Shown());
	}

	[Fact]
	public void ApplyOnADateRuleTakesTheDateShown()
	{
		// Opens the filter on column 53 from row 0. With Less chosen and applied, only the one.txt
		// pair, dated 2020, must remain.
		ClickCell(53, 0);
		ComboBox operators = Find<ComboBox>(window, box => box.Items.Contains(FilterOperatorNames.GetName(FilterOperator.Less)));
		operators.SelectedItem = FilterOperatorNames.GetName(FilterOperator.Less);
		Apply();
		Assert.Equal("one.txt one.txt", Shown());
	}

	[Fact]
	public void FindMovesToTheMatchingRowsAndSaysWhenNothingMatches()
	{
		ToolItem(902).PerformClick();
		Application.DoEvents();
		SearchForm form = window.OwnedForms.OfType<SearchForm>().Single();
		TextBox box = Find<TextBox>(form, found => true);
		Button next = Find<Button>(form, button => button.Tag as string == StringTable.Get(663));
		Button previous = Find<Button>(form, button => button.Tag as string == StringTable.Get(592));

		// Typing moves to a match. Next and Previous step through the three two files and wrap at
		// both ends: Next twice from the second stop reaches the first, and Previous from the
		// first reaches the third.
		box.Text = "two";
		string first = Current();
		next.PerformClick();
		string second = Current();
		next.PerformClick();
		string third = Current();
		// The order of the three stops follows the grid, so the test checks them as a set and then
		// reuses that order.
		Assert.Equal(new[] { "a/two.txt", "b/two.txt", "c/two_copy.txt" }, new[] { first, second, third }.OrderBy(text => text, StringComparer.Ordinal));
		previous.PerformClick();
		Assert.Equal(second, Current());
		next.PerformClick();
		next.PerformClick();
		Assert.Equal(first, Current());
		previous.PerformClick();
		Assert.Equal(third, Current());

		// With no match, the current row stays where it is and the form title shows the no-match
		// text formatted with the search text.
		box.Text = "zzz";
		Assert.Equal(third, Current());
		Assert.Equal(string.Format(StringTable.Get(2237), "zzz"), form.Text);
		box.Text = "one";
		Assert.EndsWith("/one.txt", Current());
		Assert.NotEqual(string.Format(StringTable.Get(2237), "one"), form.Text);
	}

	[Fact]
	public void StatusBarCountsFollowTheGroupsShownAndTheChecks()
	{
		// Status items 1 and 2 hold the group count and the file count: 3 groups and 7 files.
		Assert.Equal(new[] { "3", "7" }, StatusTexts().Skip(1).Take(2));
		ClickCell(662, 0);
		Find<TextBox>(window, box => box.Tag as string == StringTable.Get(883)).Text = "two";
		// Filtering on two leaves one group of three files.
		Assert.Equal(new[] { "1", "3" }, StatusTexts().Skip(1).Take(2));
		ClickCell(714, 1);
		// 3 (45 B) is the three two files at 15 bytes each, so this single click on row 1 must
		// leave all three checked.
		Assert.Contains("3 (45 B)", StatusTexts());
	}

	[Fact]
	public void OnlyCheckedWithNothingCheckedCanBeTurnedOffAgain()
	{
		ToolStripItem onlyChecked = ToolItem(907);
		onlyChecked.PerformClick();
		Application.DoEvents();
		// Nothing is checked, so showing only checked files empties the grid, yet the item must
		// stay enabled so it can be turned off again.
		Assert.Equal("", Shown());
		Assert.True(onlyChecked.Enabled);
		onlyChecked.PerformClick();
		Application.DoEvents();
		Assert.Equal(All, Shown());
	}
}
