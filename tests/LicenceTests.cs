/*
 * Checks that input failing the licence checks is refused, and that without key data the program
 * runs as a trial with file operations withheld. The first test feeds random bytes, with two
 * integers in the last eight bytes, to the activation form and to CheckLicenseFile, then a
 * three-byte file and a file of 1,000,001 bytes. The second test clears a private static field by
 * reflection, clears it again in finally, and reads the About box's licence panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

/// <summary>Issue 10: the licence stays in force. Nothing here makes a key or licence that passes a check.</summary>
public class LicenceTests
{
	[Fact]
	public void AnActivationTextAndALicenceFileThatFailTheirChecksAreRefused()
	{
		byte[] data = new byte[240];
		// A fixed seed gives the same bytes on every run.
		new Random(1).NextBytes(data);
		BitConverter.GetBytes(12345).CopyTo(data, data.Length - 8);
		BitConverter.GetBytes(5).CopyTo(data, data.Length - 4);
		using (ActivationForm form = new ActivationForm())
		{
			form.Controls.OfType<TextBox>().Single().Text = Convert.ToBase64String(data);
			// The form disables its only button and shows the invalid-licence message.
			Assert.False(form.Controls.OfType<Button>().Single().Enabled);
			Assert.Equal(Messages.InvalidLicenseFile, form.Controls.OfType<Label>().Single().Text);
		}

		string folder = TestSupport.MakeTree();
		try
		{
			string damaged = Path.Combine(folder, "damaged.lic");
			File.WriteAllBytes(damaged, data);
			Assert.Contains(StringTable.Get(539), AboutForm.CheckLicenseFile(damaged, out _));

			string noTrailer = Path.Combine(folder, "short.lic");
			// Three bytes, fewer than the eight written at the end of the data above.
			File.WriteAllBytes(noTrailer, new byte[] { 5, 0, 0 });
			Assert.Equal(Messages.InvalidLicenseFile, AboutForm.CheckLicenseFile(noTrailer, out _));

			string large = Path.Combine(folder, "large.lic");
			using (FileStream stream = File.Create(large))
			{
				// SetLength sizes the file without writing any content.
				stream.SetLength(1000001);
			}
			Assert.Equal(Messages.InvalidLicenseFile, AboutForm.CheckLicenseFile(large, out _));
		}
		finally
		{
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void WithoutAKeyTheProgramIsATrialAndAnExpiredLicenceIsNoLicence()
	{
		FieldInfo options = typeof(FileListModel).GetField("globalOptions", BindingFlags.NonPublic | BindingFlags.Static);
		try
		{
			// Clearing the cached options keeps options loaded by an earlier test from leaking
			// into this one.
			options.SetValue(null, null);
			Assert.True(new LicenseInfo().IsTrial);
			Assert.Null(FileListModel.GetGlobalOptions());
			Assert.False(UpdateManager.VerifyActivation());
			Assert.False(OptionChecks.AllowsFileMenu(FileListModel.GetGlobalOptions()));
			Assert.Equal(string.Empty, LicenceText());

			// Session data whose expiry was yesterday. Afterwards activation still fails, the file
			// menu stays withheld, and the About box reports the licence as expired.
			MainWindow.dxj(new Dictionary<string, string>
			{
				{ StringTable.Get(518), "42" },
				{ StringTable.Get(519), StringTable.Get(530) },
				{ StringTable.Get(520), DateTime.Today.AddDays(-1).ToString(StringTable.Get(57)) },
			});
			Assert.False(UpdateManager.VerifyActivation());
			Assert.False(OptionChecks.AllowsFileMenu(FileListModel.GetGlobalOptions()));
			Assert.Contains(Messages.LicenseExpired, LicenceText());
		}
		finally
		{
			options.SetValue(null, null);
		}
	}

	/// <summary>The licence panel's text as the About box shows it (empty while it is hidden).</summary>
	private static string LicenceText()
	{
		using (AboutForm about = new AboutForm())
		{
			about.Show();
			TextBox licence = TestSupport.Field<TextBox>(about, "licenseTextBox");
			// Returns an empty string while the box is hidden, which is what the trial case
			// expects.
			return licence.Visible ? licence.Text : string.Empty;
		}
	}
}
