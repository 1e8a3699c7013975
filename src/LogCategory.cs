/// <summary>
/// Log entry categories numbered 0 to 11; Rename and the ram and pcie names reuse existing values.
/// Because several names share one value, ToString on such a value may return any of those names.
/// </summary>
public enum LogCategory
{
	AddFile = 0,
	RemoveFile = 1,
	MoveChange = 2,
	FileFailed = 3,
	FileMove = 4,
	FileMoveOverwrite = 5,
	FileMoveIntoExisting = 6,
	FileDelete = 7,
	FileDeleteOverwrite = 8,
	FolderMove = 9,
	FolderDelete = 10,
	FolderDeleteOverwrite = 11,
	Rename = FileMove,

	// LogViewerForm filter keys: each is the category its check box shows
	ram1 = FileDelete,
	pcie1 = FolderDelete,
	ram2 = FileDeleteOverwrite,
	pcie2 = FolderDeleteOverwrite,
	pcie3 = AddFile,
	pcie4 = FolderMove,
	pcie5 = MoveChange,
	pcie6 = FileMoveOverwrite,
	pcie7 = RemoveFile,
	pcie8 = FileMove,
	pcie9 = FileMoveIntoExisting,
	pcie10 = FileFailed
}
