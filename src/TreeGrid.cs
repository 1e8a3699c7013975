/*
 * Draws a collapsible tree inside a DataGridView. Callers fill Rows with nested TreeRow items and
 * call Rebuild, which flattens the expanded ones into shownRows and shownLevels, sizes the grid to
 * match and copies cell values. Painting and click handlers read those lists by grid row index,
 * and toggling a row flips Expanded and rebuilds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

public sealed class TreeGrid
{
	private const int Margin = 2;

	private const int GlyphSize = 16;

	private const int TreeColumn = 0;

	private readonly DataGridView grid;

	private readonly List<TreeRow> rows = new List<TreeRow>();

	/// <summary>
	/// Leaf icons by depth; levels beyond the third reuse the last entry.
	/// </summary>
	private readonly TreeCell[] levelCells = { new TreeCell(), new TreeCell(), new TreeCell() };

	private readonly List<TreeRow> shownRows = new List<TreeRow>();

	private readonly List<int> shownLevels = new List<int>();

	public TreeGrid(DataGridView grid)
	{
		this.grid = grid;
		grid.CellPainting += OnCellPainting;
		grid.CellMouseClick += OnCellMouseClick;
		grid.CellDoubleClick += OnCellDoubleClick;
	}

	public Image PlusImage { get; set; }

	public Image MinusImage { get; set; }

	public TreeCell[] LevelCells
	{
		get { return levelCells; }
	}

	public List<TreeRow> Rows
	{
		get { return rows; }
	}

	public TreeRow GetRow(int index)
	{
		// Out-of-range indexes, such as -1 for the header row, give null.
		return index >= 0 && index < shownRows.Count ? shownRows[index] : null;
	}

	public void Rebuild()
	{
		shownRows.Clear();
		shownLevels.Clear();
		AddShown(rows, 0);
		// Existing grid rows are reused: extras are removed from the end and missing ones added in
		// one call.
		while (grid.Rows.Count > shownRows.Count)
		{
			grid.Rows.RemoveAt(grid.Rows.Count - 1);
		}
		if (grid.Rows.Count < shownRows.Count)
		{
			grid.Rows.Add(shownRows.Count - grid.Rows.Count);
		}
		bool editable = false;
		foreach (DataGridViewColumn column in grid.Columns)
		{
			// A combo column is editable only if some shown row carries a choice list (an IList
			// tag) in it.
			if (column is DataGridViewComboBoxColumn)
			{
				column.ReadOnly = !shownRows.Exists(row => row[column.Index].Tag is IList);
				editable |= !column.ReadOnly;
			}
		}
		for (int i = 0; i < shownRows.Count; i++)
		{
			Fill(grid.Rows[i], shownRows[i], editable);
		}
		grid.Invalidate();
	}

	private void AddShown(List<TreeRow> siblings, int level)
	{
		foreach (TreeRow row in siblings)
		{
			shownRows.Add(row);
			shownLevels.Add(level);
			if (row.Expanded)
			{
				// A collapsed row hides its whole subtree; an expanded one lists its children
				// right after itself, one level deeper.
				AddShown(row.Children, level + 1);
			}
		}
	}

	private static void Fill(DataGridViewRow gridRow, TreeRow row, bool editable)
	{
		gridRow.DefaultCellStyle.BackColor = row.BackColor;
		gridRow.DefaultCellStyle.Font = row.Font;
		foreach (DataGridViewCell cell in gridRow.Cells)
		{
			TreeCell treeCell = row[cell.ColumnIndex];
			if (cell is DataGridViewComboBoxCell)
			{
				// Combo cells without a choice list get no value and, when the column is editable,
				// stay read-only.
				bool choice = treeCell.Tag is IList;
				if (editable)
				{
					cell.ReadOnly = !choice;
				}
				SetValue(cell, choice ? treeCell.Text : null);
			}
			else
			{
				SetValue(cell, treeCell.Text);
				cell.ToolTipText = treeCell.Tag as string ?? string.Empty;
			}
		}
	}

	private static void SetValue(DataGridViewCell cell, string value)
	{
		if (!Equals(cell.Value, value))
		{
			cell.Value = value;
		}
	}

	private static int Indent(int level)
	{
		// Level 0 starts at 2 px, level 1 at 18, level 2 at 34.
		return Margin + level * GlyphSize;
	}

	private Image Glyph(int index)
	{
		TreeRow row = shownRows[index];
		if (row.Children.Count > 0)
		{
			return row.Expanded ? MinusImage : PlusImage;
		}
		// A leaf at level 4, for example, takes levelCells[2].Image.
		return levelCells[Math.Min(shownLevels[index], levelCells.Length - 1)].Image;
	}

	private void Toggle(int index)
	{
		TreeRow row = GetRow(index);
		if (row == null || row.Children.Count == 0)
		{
			return;
		}
		row.Expanded = !row.Expanded;
		Rebuild();
	}

	private void OnCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
	{
		if (e.Button != MouseButtons.Left || e.ColumnIndex != TreeColumn || GetRow(e.RowIndex) == null)
		{
			return;
		}
		// e.X is relative to the cell, so at level 1 a click between 18 and 33 px lands on the
		// glyph and toggles the row.
		int left = Indent(shownLevels[e.RowIndex]);
		if (e.X >= left && e.X < left + GlyphSize)
		{
			Toggle(e.RowIndex);
		}
	}

	private void OnCellDoubleClick(object sender, DataGridViewCellEventArgs e)
	{
		if (e.ColumnIndex == TreeColumn)
		{
			Toggle(e.RowIndex);
		}
	}

	private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
	{
		TreeRow row = GetRow(e.RowIndex);
		if (row == null || e.ColumnIndex < 0)
		{
			return;
		}
		TreeCell cell = row[e.ColumnIndex];
		bool choice = grid.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn;
		// Combo cells holding a choice list are left to the grid's own painting so their dropdown
		// shows.
		if (choice && cell.Tag is IList)
		{
			return;
		}
		bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
		using (var brush = new SolidBrush(selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor))
		{
			e.Graphics.FillRectangle(brush, e.CellBounds);
		}
		e.Paint(e.CellBounds, DataGridViewPaintParts.Border);
		e.Handled = true;
		// Other combo cells get only background and border, so they appear blank.
		if (choice)
		{
			return;
		}
		Rectangle bounds = e.CellBounds;
		// A 22 px row gives size 16 and top 3 px below the cell top; a 10 px row shrinks the image
		// to 8.
		int size = Math.Min(GlyphSize, bounds.Height - Margin);
		int top = bounds.Top + (bounds.Height - size) / 2;
		int x = bounds.Left + Margin;
		if (e.ColumnIndex == TreeColumn)
		{
			x = bounds.Left + Indent(shownLevels[e.RowIndex]);
			DrawImage(e.Graphics, Glyph(e.RowIndex), x, top, size);
			x += GlyphSize;
		}
		if (string.IsNullOrEmpty(cell.Text) && e.ColumnIndex != TreeColumn)
		{
			DrawImage(e.Graphics, cell.Image, bounds.Left + (bounds.Width - size) / 2, top, size);
		}
		else
		{
			if (cell.Image != null)
			{
				DrawImage(e.Graphics, cell.Image, x, top, size);
				x += GlyphSize + Margin;
			}
			// The width is clamped at zero so that a narrow cell gives no negative rectangle.
			var textBounds = new Rectangle(x, bounds.Top, Math.Max(0, bounds.Right - x - Margin), bounds.Height);
			Color color = selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor;
			TextRenderer.DrawText(e.Graphics, cell.Text, e.CellStyle.Font, textBounds, color, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
		}
	}

	private static void DrawImage(Graphics graphics, Image image, int x, int y, int size)
	{
		if (image != null && size > 0)
		{
			graphics.DrawImage(image, new Rectangle(x, y, size, size));
		}
	}
}
