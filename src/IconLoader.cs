/*
 * Gets shell icons for file paths and caches cloned icons by system icon index, so files that
 * share an image share one Icon. Each shell call's native handle is freed once it has been cloned.
 * When the shell lookup fails, a default icon stands in; it is built lazily from a freshly
 * created, empty temporary folder.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

internal static class IconLoader
{
    private static Icon defaultIcon;

    private static readonly object syncRoot = new object();

    /// <summary>
    /// Keyed by icon index: int.MinValue holds the default icon, and negative indexes hold the
    /// reparse-point variants.
    /// </summary>
    private static readonly ConcurrentDictionary<int, Icon> iconCache = new ConcurrentDictionary<int, Icon>();

    /// <summary>
    /// Double-checked locking builds the default icon only once. Any failure is swallowed and
    /// leaves the icon null, so a later call tries again.
    /// </summary>
    private static Icon GetDefaultIcon()
    {
        if (defaultIcon != null)
        {
            return defaultIcon;
        }
        lock (syncRoot)
        {
            if (defaultIcon != null)
            {
                return defaultIcon;
            }
            try
            {
                PathHelper tempRoot = PathHelper.GetTempFolder();
                PathHelper tempDir = tempRoot.Combine(Guid.NewGuid().ToString());
                Directory.CreateDirectory(PathHelper.GetPath(tempDir));
                defaultIcon = LoadIconFromPath(PathHelper.GetPath(tempDir), out _);
                Directory.Delete(PathHelper.GetPath(tempDir));
                return defaultIcon;
            }
            catch
            {
            }
            return defaultIcon;
        }
    }

    /// <summary>
    /// Unlike LoadIconFromPath, this never looks in the cache and returns a new clone on every
    /// call, using a different flag value.
    /// </summary>
    public static Icon ExtractIcon(string filename, out int iconIndex)
    {
        KeyFileReader.ShFileInfo info = default(KeyFileReader.ShFileInfo);
        try
        {
            KeyFileReader.GetShellFileInfo(filename, 0u, ref info, 1297u);
            iconIndex = info.iIcon;
            return (Icon)Icon.FromHandle(info.hIcon).Clone();
        }
        finally
        {
            KeyFileReader.FreeIcon(info.hIcon);
        }
    }

    public static Icon LoadIcon(string filename, bool forceClone = false)
    {
        int iconIndex;
        return LoadIconFromPath(filename, out iconIndex, forceClone);
    }

    public static Icon LoadIconFromPath(string filename, out int iconIndex, bool forceClone = false)
    {
        KeyFileReader.ShFileInfo info = default(KeyFileReader.ShFileInfo);
        IntPtr result = KeyFileReader.GetShellFileInfo(filename, 0u, ref info, 257u);
        if (result == IntPtr.Zero)
        {
            Marshal.GetLastWin32Error();
            iconIndex = 0;
            return iconCache.GetOrAdd(int.MinValue, (int i) => GetDefaultIcon());
        }
        try
        {
            iconIndex = info.iIcon;
            // On Windows 6 or later, a reparse point's index is negated, so index 7 is cached as
            // -7, separate from an ordinary file's image.
            if (Environment.OSVersion.Version.Major >= 6 && KeyFileReader.IsReparsePoint(filename))
            {
                iconIndex = -iconIndex;
            }
            if (forceClone)
            {
                return Icon.FromHandle(info.hIcon).Clone() as Icon;
            }
            // The factory runs inside the try, before the finally frees the handle, so the clone
            // is made while the handle is still valid.
            return iconCache.GetOrAdd(iconIndex, (int idx) => info.hIcon == IntPtr.Zero ? null : (Icon.FromHandle(info.hIcon).Clone() as Icon));
        }
        finally
        {
            KeyFileReader.FreeIcon(info.hIcon);
        }
    }
}
