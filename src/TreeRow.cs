/*
 * A tree row that holds its cells, its child rows and its display settings.
 */
using System.Collections.Generic;
using System.Drawing;

public sealed class TreeRow
{
	private readonly List<TreeCell> cells = new List<TreeCell>();

	private readonly List<TreeRow> children = new List<TreeRow>();

	public object Data { get; set; }

	public Color BackColor { get; set; }

	public Font Font { get; set; }

	public bool Expanded { get; set; }

	public List<TreeRow> Children
	{
		get { return children; }
	}

	public TreeCell this[int index]
	{
		get
		{
			// Reading past the end pads the row with empty cells, so row[3] on an empty row
			// creates four cells; a negative index still throws.
			while (cells.Count <= index)
			{
				cells.Add(new TreeCell());
			}
			return cells[index];
		}
	}

	/// <summary>
	/// Returns the child that was added, so a nested row can be filled right away.
	/// </summary>
	public TreeRow Add(TreeRow child)
	{
		children.Add(child);
		return child;
	}
}
