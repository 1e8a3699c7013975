/*
 * Holds a byte array and a file name that cannot change after construction. The shared Empty
 * instance comes from the private constructor and holds null for both, which ToString shows as an
 * empty size.
 */
#pragma warning disable 1591


public class FileData
{
	public static readonly FileData Empty = new FileData();

	private readonly byte[] data;

	private readonly string filename;

	public byte[] Data
	{
		get
		{
			return data;
		}
	}

	public string Filename
	{
		get
		{
			return filename;
		}
	}

	public FileData(byte[] data, string filename)
	{
		this.data = data;
		this.filename = filename;
	}

	private FileData()
	{
	}

	public override string ToString()
	{
		byte[] bytes = Data;
		return string.Format("{0}  size: {1}, {2}: {3}",
			"Data",
			(bytes != null) ? (int?)bytes.Length : null,
			"Filename",
			Filename);
	}
}
