/*
 * Checks parts that need no window: licence session data, update manifest parsing, the background
 * runner, the special extension profiles, the operation log, and the message table's export and
 * translation. Each test builds its own inputs. The message test changes static texts and restores
 * them in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

public class FoundationTests
{
	[Fact]
	public void LicenceDataWithAPastExpiryDateReadsAsExpired()
	{
		// The keys and the date format string come from the string table. The expiry is yesterday.
		var values = new Dictionary<string, string>
		{
			{ StringTable.Get(518), "42" },
			{ StringTable.Get(519), "single" },
			{ StringTable.Get(520), DateTime.Today.AddDays(-1).ToString(StringTable.Get(57)) },
		};
		var session = new SessionDictionary(values);
		Assert.True(session.HasSessionKeys());
		Assert.True(session.IsExpired());
		Assert.False(session.IsUsable());

		// Moving the expiry a year ahead makes the data usable, which shows the date alone made
		// the first dictionary unusable.
		values[StringTable.Get(520)] = DateTime.Today.AddYears(1).ToString(StringTable.Get(57));
		Assert.True(new SessionDictionary(values).IsUsable());
	}

	[Fact]
	public void UpdateManifestReadsPackageInstallerAndFiles()
	{
		// The last file element has no attributes; Assert.Single below shows FromXml leaves it out
		// of Files.
		var xml = new XElement("Update",
			new XElement(StringTable.Get(40), new XAttribute(StringTable.Get(43), "app.zip"), new XAttribute(StringTable.Get(46), "2.1.0.0"), new XAttribute(StringTable.Get(56), "1")),
			new XElement(StringTable.Get(41), new XAttribute(StringTable.Get(43), "setup.exe")),
			new XElement(StringTable.Get(42), new XAttribute(StringTable.Get(43), "a.dll"), new XAttribute(StringTable.Get(47), "123")),
			new XElement(StringTable.Get(42)));
		UpdateManifest manifest = UpdateManifest.FromXml(xml);
		Assert.Equal("app.zip", manifest.ZipPackageUpdate.FileName);
		Assert.Equal(FileEntry.FileEntryKind.Application, manifest.ZipPackageUpdate.Kind);
		Assert.Equal("setup.exe", manifest.InstallerUpdate.FileName);
		Assert.Single(manifest.Files);
		Assert.Equal("a.dll", manifest.Files[0].FileName);
	}

	[Fact]
	public void ABackgroundActionThatSucceedsEndsItsTaskAsDone()
	{
		Task task = Task.Run(() => BackgroundTaskRunner.RunWithFaultLogging(() => { }));
		// The ten-second bound makes a hang fail the test instead of stalling the run.
		Assert.True(task.Wait(10000));
	}

	[Fact]
	public void EveryMissingExtensionProfileIsAddedBesideOneAlreadyThere()
	{
		ProfileManager profiles = new ScanSettings().Profiles;
		profiles.AddProfile(new SearchProfile("Included") { Kind = ProfileKind.IncludeExtensions });
		profiles.EnsureSpecialProfiles();
		// Skip(1) passes over the profile ScanSettings starts with. The hand-added Include profile
		// stays, and only Exclude and Skip are appended after it, so no kind appears twice.
		Assert.Equal(new[] { ProfileKind.IncludeExtensions, ProfileKind.ExcludeExtensions, ProfileKind.SkipExtensions }, profiles.AllProfiles.Skip(1).Select(profile => profile.Kind).ToArray());
	}

	[Fact]
	public void OperationLogRecordsTellWhatWasDone()
	{
		var log = new OperationLog();
		log.AddEntry(LogCategory.FileMove, "/a/x.txt", "/b/x.txt");
		log.AddEntry(LogCategory.FolderDelete, "/a");
		Assert.Equal(2, log.Count);
		string moved = log.GetEntries()[0].ToString();
		Assert.Contains("/a/x.txt", moved);
		Assert.Contains("/b/x.txt", moved);
		Assert.Contains("/a", log.GetEntries()[1].ToString());
	}

	[Fact]
	public void MessagesExportDefaultsAndTakeTranslations()
	{
		var table = new Dictionary<string, string>();
		using (var logger = new StringTableLogger(table))
		{
			Messages.WriteDefaults(logger);
		}
		Assert.Contains(Messages.Yes, table.Values);
		// Finds the key under which the defaults exported Messages.Yes. If several keys hold that
		// text, the last one wins.
		string key = null;
		foreach (var pair in table)
		{
			if (pair.Value == Messages.Yes)
			{
				key = pair.Key;
			}
		}
		string english = Messages.Yes;
		try
		{
			// The lookup returns null for names the dictionary lacks; only the Yes key is supplied
			// here.
			Messages.ApplyTranslations(new Dictionary<string, string> { { key, "Ja" } }, (strings, name) => strings.ContainsKey(name) ? strings[name] : null);
			Assert.Equal("Ja", Messages.Yes);
		}
		finally
		{
			// Reapplying the full exported table restores the English texts even if the assertion
			// above fails. The check after the block proves the restore worked.
			Messages.ApplyTranslations(table, (strings, name) => strings.ContainsKey(name) ? strings[name] : null);
		}
		Assert.Equal(english, Messages.Yes);
	}
}
