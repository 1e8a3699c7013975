/*
 * Wraps the Windows shell folder picker (SHBrowseForFolder) as a CommonDialog. Properties such as
 * Description, RootFolder, SelectedPath and the Show switches are kept in fields. RunDialog turns
 * them into BrowseFlags and a BrowseInfo, resolves the root folder to an item ID list and runs the
 * native dialog. While the dialog is open, the shell calls BrowseCallback, which preselects
 * SelectedPath at start and keeps the OK button, edit box and status text in step with the
 * selection. The two factory methods set up printer or computer browsing, where the result is the
 * item's display name rather than a file-system path.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

internal sealed class FolderBrowserDialog : CommonDialog
{
    /// <summary>
    /// Character capacity of each native buffer. The byte size is this times
    /// Marshal.SystemDefaultCharSize, for example 260 * 2 = 520 bytes when the default character is
    /// two bytes wide.
    /// </summary>
    private const int MaxPath = 260;

    /// <summary>
    /// Delegate handed to the native dialog. It is kept in a field for the whole run so the garbage
    /// collector keeps it alive while native code may still call it, and it is cleared when the run
    /// ends.
    /// </summary>
    private KeyFileReader.BrowseCallbackProc callback;

    private SpecialFolder rootFolder;

    private string selectedPath = string.Empty;

    /// <summary>
    /// Set whenever selectedPath is assigned through the setter or by a successful file-system
    /// browse. The SelectedPath getter clears it once it reads a non-empty path.
    /// </summary>
    private bool selectedPathNeedsCheck;

    /// <summary>
    /// Native browse flags. Only the printer and computer bits carry over between runs, because
    /// RunDialog rebuilds every other bit from the properties each time.
    /// </summary>
    private BrowseFlags flags;

    /// <summary>
    /// Handle of the dialog's edit box. It is found in the Initialized callback only when a path is
    /// preselected. While it is zero, SelectionChanged does not write into the edit box.
    /// </summary>
    private IntPtr editBoxHandle;

    /// <summary>
    /// Shell item ID list for the browse root, freed with the shell allocator at the end of every
    /// RunDialog. Zero means RunDialog must resolve it from rootFolder first.
    /// </summary>
    private IntPtr rootFolderLocation;

    private string description = string.Empty;

    private bool showNewFolderButton;

    private bool showEditBox;

    private bool useNewDialogStyle = true;

    private bool dontGoBelowDomain;

    private bool preselectPath = true;

    private bool browseIncludeFiles;

    public event EventHandler HelpRequested
    {
        add
        {
            HelpRequest += value;
        }
        remove
        {
            HelpRequest -= value;
        }
    }

    /// <summary>
    /// Reset supplies the defaults, so a new dialog browses from the desktop with the edit box and
    /// the new-folder button shown.
    /// </summary>
    public FolderBrowserDialog()
    {
        Reset();
    }

    /// <summary>
    /// The returned dialog puts the chosen printer's display name into SelectedPath rather than a
    /// file-system path.
    /// </summary>
    public static FolderBrowserDialog CreatePrinterBrowser()
    {
        FolderBrowserDialog dialog = new FolderBrowserDialog();
        dialog.InitializePrinterBrowser();
        return dialog;
    }

    /// <summary>
    /// The returned dialog puts the chosen computer's display name into SelectedPath rather than a
    /// file-system path.
    /// </summary>
    public static FolderBrowserDialog CreateComputerBrowser()
    {
        FolderBrowserDialog dialog = new FolderBrowserDialog();
        dialog.InitializeComputerBrowser();
        return dialog;
    }

    private void InitializePrinterBrowser()
    {
        flags |= BrowseFlags.BrowseForPrinter;
        // Written to the field directly rather than through RootFolder. The RootFolder setter
        // accepts only defined SpecialFolder values, and 4 is not one of them.
        rootFolder = (SpecialFolder)4;
        Description = StringTable.Get(671);
        // Resolving the location here means the first RunDialog skips its own lookup. That run
        // frees the location afterwards, so later runs resolve it again from rootFolder.
        KeyFileReader.NativeMethods.SHGetSpecialFolderLocation(IntPtr.Zero, 4, ref rootFolderLocation);
        ShowNewFolderButton = false;
        ShowEditBox = false;
    }

    private void InitializeComputerBrowser()
    {
        flags |= BrowseFlags.BrowseForComputer;
        rootFolder = SpecialFolder.Network;
        Description = StringTable.Get(672);
        // Resolving the location here means the first RunDialog skips its own lookup. That run
        // frees the location afterwards, so later runs resolve it again from rootFolder (Network).
        KeyFileReader.NativeMethods.SHGetSpecialFolderLocation(IntPtr.Zero, (int)SpecialFolder.Network, ref rootFolderLocation);
        ShowNewFolderButton = false;
        ShowEditBox = false;
    }

    /// <summary>
    /// Returns the shell task allocator, which frees the item ID lists the shell hands back.
    /// SHGetMalloc fills the one-element array.
    /// </summary>
    private static KeyFileReader.IMalloc GetShellMalloc()
    {
        KeyFileReader.IMalloc[] malloc = new KeyFileReader.IMalloc[1];
        KeyFileReader.NativeMethods.SHGetMalloc(malloc);
        return malloc[0];
    }

    /// <summary>
    /// Device browsers report display names and enable OK for any selection, whereas folder
    /// browsing needs a file-system path.
    /// </summary>
    private bool IsDeviceBrowser()
    {
        return (flags & BrowseFlags.BrowseForPrinter) == BrowseFlags.BrowseForPrinter
            || (flags & BrowseFlags.BrowseForComputer) == BrowseFlags.BrowseForComputer;
    }

    /// <summary>
    /// Restores the defaults. The device flag bits, PreselectPath and BrowseIncludeFiles are left
    /// unchanged.
    /// </summary>
    public sealed override void Reset()
    {
        rootFolder = SpecialFolder.Desktop;
        Description = string.Empty;
        selectedPath = string.Empty;
        selectedPathNeedsCheck = false;
        ShowNewFolderButton = true;
        ShowEditBox = true;
        UseNewDialogStyle = true;
        DontGoBelowDomain = false;
        editBoxHandle = IntPtr.Zero;
        rootFolderLocation = IntPtr.Zero;
    }

    /// <summary>
    /// Returns true when the user picks an item. In device mode any non-null result counts.
    /// Otherwise the item must map to a non-empty file-system path.
    /// </summary>
    protected override bool RunDialog(IntPtr hWndOwner)
    {
        bool result = false;
        // Resolves the root from rootFolder. If that gives nothing, it falls back to folder 0
        // (Desktop), and it throws if even that fails.
        if (rootFolderLocation == IntPtr.Zero)
        {
            KeyFileReader.NativeMethods.SHGetSpecialFolderLocation(hWndOwner, (int)rootFolder, ref rootFolderLocation);
            if (rootFolderLocation == IntPtr.Zero)
            {
                KeyFileReader.NativeMethods.SHGetSpecialFolderLocation(hWndOwner, 0, ref rootFolderLocation);
                if (rootFolderLocation == IntPtr.Zero)
                {
                    throw new InvalidOperationException("FolderBrowserDialogNoRootFolder");
                }
            }
        }
        editBoxHandle = IntPtr.Zero;
        // Keeps only the device bits from earlier runs and adds the others from the current
        // properties, so turning a property off between runs takes effect.
        flags &= BrowseFlags.BrowseForPrinter | BrowseFlags.BrowseForComputer;
        if (DontGoBelowDomain)
        {
            flags |= BrowseFlags.DontGoBelowDomain;
        }
        if (UseNewDialogStyle)
        {
            flags |= BrowseFlags.NewDialogStyle;
        }
        if (!ShowNewFolderButton)
        {
            flags |= BrowseFlags.NoNewFolderButton;
        }
        if (ShowEditBox)
        {
            flags |= BrowseFlags.EditBox;
        }
        if (BrowseIncludeFiles)
        {
            flags |= BrowseFlags.BrowseIncludeFiles;
        }
        // The shell dialog needs a single-threaded apartment. This check runs only while
        // cross-thread call checking is enabled.
        if (Control.CheckForIllegalCrossThreadCalls && Application.OleRequired() != ApartmentState.STA)
        {
            throw new ThreadStateException("DebuggingException: ThreadMustBeSTA");
        }
        IntPtr resultItem = IntPtr.Zero;
        IntPtr displayNameBuffer = IntPtr.Zero;
        IntPtr pathBuffer = IntPtr.Zero;
        try
        {
            // Reuses an existing delegate if one is set. The finally block nulls it, so each run
            // normally creates a fresh one.
            callback = callback ?? new KeyFileReader.BrowseCallbackProc(BrowseCallback);
            // Receives the display name of the chosen item; device browsers read their result from
            // here.
            displayNameBuffer = Marshal.AllocHGlobal(MaxPath * Marshal.SystemDefaultCharSize);
            // Receives the file-system path of the chosen item for folder browsing.
            pathBuffer = Marshal.AllocHGlobal(MaxPath * Marshal.SystemDefaultCharSize);
            KeyFileReader.BrowseInfo browseInfo = new KeyFileReader.BrowseInfo();
            browseInfo.pidlRoot = rootFolderLocation;
            browseInfo.hwndOwner = hWndOwner;
            browseInfo.pszDisplayName = displayNameBuffer;
            browseInfo.lpszTitle = Description;
            browseInfo.ulFlags = (int)flags;
            browseInfo.lpfn = callback;
            browseInfo.lParam = IntPtr.Zero;
            browseInfo.iImage = 0;
            bool retry;
            // In folder mode, a choice with no file-system path frees that item and shows the
            // dialog again. A cancel returns a null item, which ends the loop with result false.
            do
            {
                retry = false;
                resultItem = KeyFileReader.NativeMethods.SHBrowseForFolder(browseInfo);
                if (IsDeviceBrowser())
                {
                    if (resultItem != IntPtr.Zero)
                    {
                        // Device browsers take the display name that the shell wrote into
                        // pszDisplayName.
                        selectedPath = StringUtil.EmptyIfNull(Marshal.PtrToStringAuto(browseInfo.pszDisplayName));
                        result = true;
                    }
                }
                else if (resultItem != IntPtr.Zero)
                {
                    KeyFileReader.NativeMethods.SHGetPathFromIDList(resultItem, pathBuffer);
                    selectedPathNeedsCheck = true;
                    selectedPath = StringUtil.EmptyIfNull(Marshal.PtrToStringAuto(pathBuffer));
                    if (StringUtil.IsEmpty(selectedPath))
                    {
                        // Freed here because the next SHBrowseForFolder call overwrites
                        // resultItem, and the finally block frees only the last item.
                        GetShellMalloc().Free(resultItem);
                        retry = true;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            while (retry);
        }
        finally
        {
            // Runs even when an exception is thrown. It frees the root location, the last result
            // item and both buffers. Zeroing rootFolderLocation forces the next run to resolve the
            // root again.
            KeyFileReader.IMalloc malloc = GetShellMalloc();
            malloc.Free(rootFolderLocation);
            rootFolderLocation = IntPtr.Zero;
            if (resultItem != IntPtr.Zero)
            {
                malloc.Free(resultItem);
            }
            if (pathBuffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pathBuffer);
            }
            if (displayNameBuffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(displayNameBuffer);
            }
            callback = null;
        }
        return result;
    }

    /// <summary>
    /// Called by the shell while the dialog is open, and always returns 0. Initialized preselects
    /// selectedPath. SelectionChanged enables or disables OK and mirrors the selected path.
    /// </summary>
    private int BrowseCallback(IntPtr hwnd, int msg, IntPtr lParam, IntPtr lpData)
    {
        switch (msg)
        {
            case BrowserMessages.Initialized:
                if (selectedPath.Length != 0)
                {
                    // Passes wParam 1 so the dialog treats the last argument as a path string
                    // rather than an item ID list.
                    KeyFileReader.NativeMethods.SendMessage(new HandleRef(null, hwnd), BrowserMessages.SetSelectionWide, 1, selectedPath);
                    if (ShowEditBox && PreselectPath)
                    {
                        // The edit box is looked up by the window class name from the string table
                        // and kept for later selection changes.
                        editBoxHandle = KeyFileReader.NativeMethods.FindWindowEx(new HandleRef(null, hwnd), IntPtr.Zero, StringTable.Get(673), null);
                        KeyFileReader.NativeMethods.SetWindowText(editBoxHandle, selectedPath);
                    }
                }
                break;
            case BrowserMessages.SelectionChanged:
                // lParam carries the item ID list of the newly selected item.
                IntPtr selectedItem = lParam;
                if (selectedItem != IntPtr.Zero)
                {
                    if (IsDeviceBrowser())
                    {
                        KeyFileReader.NativeMethods.SendMessage(new HandleRef(null, hwnd), BrowserMessages.EnableOk, 0, 1);
                    }
                    else
                    {
                        // A fresh buffer for each selection change, freed as soon as the path
                        // string has been copied out.
                        IntPtr buffer = Marshal.AllocHGlobal(MaxPath * Marshal.SystemDefaultCharSize);
                        bool isFileSystem = KeyFileReader.NativeMethods.SHGetPathFromIDList(selectedItem, buffer);
                        string path = Marshal.PtrToStringAuto(buffer);
                        Marshal.FreeHGlobal(buffer);
                        // OK is enabled only when the selection has a file-system path, so virtual
                        // items cannot be confirmed in folder mode.
                        KeyFileReader.NativeMethods.SendMessage(new HandleRef(null, hwnd), BrowserMessages.EnableOk, 0, isFileSystem ? 1 : 0);
                        if (isFileSystem && StringUtil.HasText(path))
                        {
                            if (ShowEditBox && PreselectPath && editBoxHandle != IntPtr.Zero)
                            {
                                KeyFileReader.NativeMethods.SetWindowText(editBoxHandle, path);
                            }
                            // The path is shown in the status line only when the StatusText bit is
                            // present in flags.
                            if ((flags & BrowseFlags.StatusText) == BrowseFlags.StatusText)
                            {
                                KeyFileReader.NativeMethods.SendMessage(new HandleRef(null, hwnd), BrowserMessages.SetStatusText, 0, path);
                            }
                        }
                    }
                }
                break;
        }
        return 0;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public SpecialFolder RootFolder
    {
        get
        {
            return rootFolder;
        }
        set
        {
            // Only defined values pass. For example, (SpecialFolder)3 throws
            // InvalidEnumArgumentException, while both Personal and MyDocuments (5) are accepted.
            if (!Enum.IsDefined(typeof(SpecialFolder), value))
            {
                throw new InvalidEnumArgumentException(StringTable.Get(674), (int)value, typeof(SpecialFolder));
            }
            rootFolder = value;
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string SelectedPath
    {
        get
        {
            // Reading a non-empty path clears the pending-check flag. An empty path leaves the
            // flag unchanged.
            if (!string.IsNullOrEmpty(selectedPath) && selectedPathNeedsCheck)
            {
                selectedPathNeedsCheck = false;
            }
            return selectedPath;
        }
        set
        {
            // Null becomes empty, so BrowseCallback's Length check never sees null.
            selectedPath = value ?? string.Empty;
            selectedPathNeedsCheck = true;
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowNewFolderButton
    {
        get
        {
            return showNewFolderButton;
        }
        set
        {
            showNewFolderButton = value;
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowEditBox
    {
        get
        {
            return showEditBox;
        }
        set
        {
            showEditBox = value;
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool UseNewDialogStyle
    {
        get
        {
            return useNewDialogStyle;
        }
        set
        {
            useNewDialogStyle = value;
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool DontGoBelowDomain
    {
        get
        {
            return dontGoBelowDomain;
        }
        set
        {
            dontGoBelowDomain = value;
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool PreselectPath
    {
        get
        {
            return preselectPath;
        }
        set
        {
            preselectPath = value;
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool BrowseIncludeFiles
    {
        get
        {
            return browseIncludeFiles;
        }
        set
        {
            browseIncludeFiles = value;
        }
    }

    private enum RootFolderKind
    {
        Programs = 4,
        Network = 18
    }

    /// <summary>
    /// Bit values sent as BrowseInfo.ulFlags. Each member is a distinct bit, so they combine with
    /// |.
    /// </summary>
    [Flags]
    private enum BrowseFlags
    {
        None = 0,
        BrowseForComputer = 0x1000,
        BrowseForPrinter = 0x2000,
        BrowseIncludeFiles = 0x4000,
        BrowseIncludeUrls = 0x80,
        DontGoBelowDomain = 2,
        EditBox = 0x10,
        NewDialogStyle = 0x40,
        NoNewFolderButton = 0x200,
        ReturnFileSystemAncestors = 8,
        ReturnOnlyFileSystemDirs = 1,
        Shareable = 0x8000,
        StatusText = 4,
        UseUahint = 0x100,
        Validate = 0x20,
        NoTranslateTargets = 0x400
    }

    /// <summary>
    /// Codes 1 to 5 are received by BrowseCallback as msg. Codes 1124 to 1127 are sent back to the
    /// dialog window with SendMessage.
    /// </summary>
    private struct BrowserMessages
    {
        public const int Initialized = 1;

        public const int SelectionChanged = 2;

        public const int ValidateFailedAnsi = 3;

        public const int ValidateFailedWide = 4;

        public const int IUnknown = 5;

        public const int SetStatusText = 1124;

        public const int EnableOk = 1125;

        public const int SetSelectionAnsi = 1126;

        public const int SetSelectionWide = 1127;
    }

    /// <summary>
    /// Shell folder identifiers passed straight to SHGetSpecialFolderLocation. Personal and
    /// MyDocuments share the value 5.
    /// </summary>
    [ComVisible(true)]
    public enum SpecialFolder
    {
        Desktop = 0,
        Programs = 2,
        Personal = 5,
        MyDocuments = 5,
        Favorites = 6,
        Startup = 7,
        Recent = 8,
        SendTo = 9,
        StartMenu = 11,
        MyMusic = 13,
        DesktopDirectory = 16,
        Drives = 17,
        Network = 18,
        Templates = 21,
        AppData = 26,
        LocalAppData = 28,
        InternetCache = 32,
        Cookies = 33,
        History = 34,
        CommonAppData = 35,
        CommonDesktopDirectory = 37,
        ProgramFiles = 38,
        MyPictures = 39,
        ProgramFilesCommon = 43
    }
}
