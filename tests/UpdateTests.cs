/*
 * Tests the update check, the manifest downloads and the error report against an UpdateServer that
 * serves a temp folder on a free loopback port. WithServer points the shared settings at that
 * server and opens a window. Afterwards it disposes the window and restores the server address and
 * the last-run date. CheckForUpdates clicks the menu item and waits until the item is enabled
 * again, which marks the end of the check. The version folder in each tree sets which version the
 * server offers.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using DuplicateSearcherStandIn;
using Xunit;

/// <summary>Issue 11: the update check, the manifest's downloads and the error report against the loopback stand-in of the program's server.</summary>
public class UpdateTests
{
	[Fact]
	public void TheManualCheckShowsANewerVersionOnTheUpdateButton()
	{
		// The 9.1.0 folder makes the server offer that version, and the button's tooltip is
		// expected to mention it.
		string folder = TestSupport.MakeTree("9.1.0/changes.txt", "Faster scans");
		try
		{
			using (UpdateServer server = new UpdateServer(FreePort(), folder))
			{
				WithServer(server.Address, window =>
				{
					CheckForUpdates(window);
					ToolStripButton button = TestSupport.Field<ToolStripButton>(window, "updateButton");
					Assert.True(button.Visible);
					Assert.Equal(Messages.UpdateAvailable, button.Text);
					Assert.Contains("9.1", button.ToolTipText);
				});
			}
		}
		finally
		{
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void TheSameVersionShowsNothingNewAndTheServerDownIsReported()
	{
		string folder = TestSupport.MakeTree("1.0.0/changes.txt", "This version");
		try
		{
			using (UpdateServer server = new UpdateServer(FreePort(), folder))
			{
				WithServer(server.Address, window =>
				{
					TextBox log = TestSupport.Field<TextBox>(window, "logTextBox");
					// Keeping the log text from before the check lets the test look only at what
					// was added.
					string before = log.Text;
					CheckForUpdates(window);
					Assert.False(TestSupport.Field<ToolStripButton>(window, "updateButton").Visible);
					// A check that finds the same version must add nothing to the log.
					Assert.Equal(before, log.Text);

					// Disposing the server makes the second check fail. The button stays hidden,
					// and the newly added log text must contain string-table entry 75.
					server.Dispose();
					CheckForUpdates(window);
					Assert.False(TestSupport.Field<ToolStripButton>(window, "updateButton").Visible);
					Assert.Contains(StringTable.Get(75), log.Text.Substring(before.Length));
				});
			}
		}
		finally
		{
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void AListedFileReplacesAStaleCopyAndOneWithAWrongSha1IsRefused()
	{
		// The right file's hash is computed with Sha1 from the same text the server serves, so it
		// matches.
		string manifest = "<UpdateManifest>"
			+ "<File Filename=\"updtest-wrong.dat\" Size=\"5\" Sha1=\"0000000000000000000000000000000000000000\" />"
			+ "<File Filename=\"updtest-right.dat\" Size=\"5\" Length=\"5\" Sha1=\"" + Sha1("right") + "\" />"
			+ "</UpdateManifest>";
		string folder = TestSupport.MakeTree("1.0.0/changes.txt", "This version", "manifest.xml", manifest, "updtest-wrong.dat", "wrong", "updtest-right.dat", "right");
		// Both files go in the program's data folder. The right file starts as a stale copy of a
		// different length.
		string right = Path.Combine(PathHelper.GetPath(SearchSettings.DataFolder), "updtest-right.dat");
		string wrong = Path.Combine(PathHelper.GetPath(SearchSettings.DataFolder), "updtest-wrong.dat");
		Directory.CreateDirectory(Path.GetDirectoryName(right));
		File.WriteAllText(right, "stale copy");
		try
		{
			using (UpdateServer server = new UpdateServer(FreePort(), folder))
			{
				WithServer(server.Address, window =>
				{
					CheckForUpdates(window);
					// The download is waited for by length: 5 bytes for "right" against 10 for
					// "stale copy".
					TestSupport.PumpUntil(() => new FileInfo(right).Length == 5);
					Assert.Equal("right", File.ReadAllText(right));
					// The file whose listed hash does not match must never be written.
					Assert.False(File.Exists(wrong));
				});
			}
		}
		finally
		{
			// These files are in the real data folder, outside the temp tree, so they are deleted
			// separately.
			File.Delete(right);
			File.Delete(wrong);
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void AnErrorReportIsRecordedByTheServer()
	{
		string folder = TestSupport.MakeTree();
		string saved = SearchSettings.Current.UpdateServer;
		try
		{
			using (UpdateServer server = new UpdateServer(FreePort(), folder))
			{
				SearchSettings.Current.UpdateServer = server.Address;
				// SendErrorReport must return a non-empty string, and the server's reports file
				// must contain the report text.
				Assert.NotEqual(string.Empty, UpdateManager.SendErrorReport("Exception: test report"));
				Assert.Contains("Exception: test report", File.ReadAllText(server.ReportsPath));
			}
		}
		finally
		{
			SearchSettings.Current.UpdateServer = saved;
			Directory.Delete(folder, true);
		}
	}

	/// <summary>Help › Check for updates, then waits until the menu item is enabled again (the check has ended).</summary>
	private static void CheckForUpdates(MainWindow window)
	{
		ToolStripMenuItem item = TestSupport.Field<ToolStripMenuItem>(window, "backgroundLoadMenuItem");
		item.PerformClick();
		// The item is disabled while the check runs. This assert shows the click started a check,
		// and the wait for it to be enabled again marks the end.
		Assert.False(item.Enabled);
		TestSupport.PumpUntil(() => item.Enabled);
	}

	/// <summary>Runs the action on a main window whose settings point at the server; restores the settings the check changes.</summary>
	private static void WithServer(string address, Action<MainWindow> action)
	{
		SearchSettings settings = SearchSettings.Current;
		string saved = settings.UpdateServer;
		// The check changes the last-run date, so it is saved here and restored along with the
		// address.
		DateTime lastRun = settings.LastRunDate;
		settings.UpdateServer = address;
		MainWindow window = TestSupport.OpenWindow();
		try
		{
			action(window);
		}
		finally
		{
			window.Dispose();
			settings.UpdateServer = saved;
			settings.LastRunDate = lastRun;
		}
	}

	private static string Sha1(string text)
	{
		using (SHA1 sha1 = SHA1.Create())
		{
			// BitConverter gives dash-separated uppercase hex, so removing the dashes gives the
			// 40-character form written into the manifest.
			return BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty);
		}
	}

	private static int FreePort()
	{
		// Port 0 asks the OS for a free port. The listener is stopped so that UpdateServer can
		// bind that port next.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
