/*
 * Plain data for one cell of a tree row: text, a tag object and an image.
 */
using System.Drawing;

public sealed class TreeCell
{
	public string Text { get; set; }

	public object Tag { get; set; }

	public Image Image { get; set; }
}
