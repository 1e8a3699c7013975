using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

/// <summary>Shared test helpers: a temp folder tree, the main window as Launcher makes it, and a scan through the window's model.</summary>
internal static class TestSupport
{
	/// <summary>Makes a new temp folder with the files given as (relative path, contents) pairs and returns its path; the caller deletes it.</summary>
	public static string MakeTree(params string[] pathsAndContents)
	{
		string root = Path.Combine(Path.GetTempPath(), "dstest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(root);
		// Entries come in pairs; a last path without contents is ignored.
		for (int index = 0; index + 1 < pathsAndContents.Length; index += 2)
		{
			string path = Path.Combine(root, pathsAndContents[index].Replace('/', Path.DirectorySeparatorChar));
			// Creates every parent folder of the file, so nested paths such as a/sub/two.txt work.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, pathsAndContents[index + 1]);
		}
		return root;
	}

	/// <summary>Installs the WinForms synchronization context on this thread, then creates and shows the main window as Launcher does.</summary>
	public static MainWindow OpenWindow()
	{
		// Set before the window exists, so work resumed on this context runs when PumpUntil pumps
		// messages.
		SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
		// Created for the constructor's effects only, as Launcher does before the window.
		new LicenseInfo();
		FileListModel.AppSettings = new FeatureFlags();
		MainWindow window = new MainWindow();
		window.Show();
		Application.DoEvents();
		return window;
	}

	/// <summary>Reads a non-public instance field (a form's control, a window's state) of the target.</summary>
	public static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);
	}

	/// <summary>Pumps the message loop until the condition holds; fails the test after 20 seconds.</summary>
	public static void PumpUntil(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done())
		{
			// Fails with "timed out" instead of hanging the test run.
			Assert.True(watch.Elapsed.TotalSeconds < 20, "timed out");
			Application.DoEvents();
			// A 5 ms sleep keeps the loop from spinning at full CPU.
			Thread.Sleep(5);
		}
	}

	/// <summary>Scans the folders with the named profile (null: the default) as the window starts a search, and returns the groups once they are loaded.</summary>
	public static List<Bucket> Scan(MainWindow window, string profileName, params string[] folders)
	{
		window.fileList.ScanFolders(folders, profileName, string.Empty);
		ScanProgress progress = window.fileList.Store.Progress;
		// A finished scan is not enough; the model must also stop running before its groups are
		// loaded.
		PumpUntil(() => progress.IsFinished && !window.fileList.IsRunning);
		return window.fileList.Groups.ToList();
	}
}
