/*
 * Exercises language selection end to end. The fixture writes a language file into the language
 * package folder, plus two files the menu must not list. Tests open the main window to check the
 * generated template, switching through the menu, and that the choice survives a restart. Dispose
 * switches back to the default language and removes the written files. It removes the folder only
 * if the fixture made it, and deletes data files that appeared during the test unless their names
 * start with an underscore.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class LanguageTests : IDisposable
{
	private const string Language = "Testlingo";
	private readonly string folder = PathHelper.GetPath(PathHelper.FromPath(AppDirectories.ExpandPath(LanguageManager.PackageFolderName)));
	/// <summary>
	/// Set when the folder did not exist beforehand, so Dispose removes only a folder the fixture
	/// created.
	/// </summary>
	private readonly bool madeFolder;
	private readonly string dataFolder = PathHelper.GetPath(SearchSettings.DataFolder);
	private readonly string[] dataFiles;

	public LanguageTests()
	{
		// A snapshot of the data files that already exist, so Dispose deletes only those the test
		// added, such as saved settings.
		dataFiles = Directory.Exists(dataFolder) ? Directory.GetFiles(dataFolder) : new string[0];
		madeFolder = !Directory.Exists(folder);
		Directory.CreateDirectory(folder);
		// Despite the .xml name the content is key=value lines. language_code=he is used below to
		// check right-to-left handling.
		File.WriteAllText(Path.Combine(folder, Language + ".xml"), "language_code=he\r\n" + StringTable.Get(99) + "=Einstellungen\r\nMessages.Yes=Jawohl\r\nMessages.No=Abbrechen\r\n");
		// Neither a real XML settings document nor a .txt file may appear as a language, even
		// though Notes.txt holds a key=value line.
		File.WriteAllText(Path.Combine(folder, "Othersettings.xml"), "<?xml version=\"1.0\"?>\r\n<Settings Language=\"x\" />");
		File.WriteAllText(Path.Combine(folder, "Notes.txt"), "Messages.Yes=Nein");
	}

	public void Dispose()
	{
		// Texts and the language code are static and shared, so the default is restored even when
		// a test stops midway.
		LanguageManager.SetLanguage(null, StringTable.Get(197));
		foreach (string name in new[] { Language + ".xml", "Othersettings.xml", "Notes.txt" })
			File.Delete(Path.Combine(folder, name));
		if (madeFolder)
			Directory.Delete(folder);
		if (Directory.Exists(dataFolder))
			foreach (string file in Directory.GetFiles(dataFolder).Except(dataFiles).Where(file => !Path.GetFileName(file).StartsWith("_")))
				File.Delete(file);
	}

	[Fact]
	public void TemplateListsTheMainWindowsAndMessagesTexts()
	{
		using (MainWindow window = TestSupport.OpenWindow())
		{
			Assert.NotEmpty(LanguageManager.DefaultStrings);
			string[] template = File.ReadAllLines(PathHelper.GetPath(SearchSettings.DataFolder.Combine("_DuplicateSearcher_original.xml")));
			// The template maps each default string to itself, so the key and the value are the
			// same text.
			Assert.Contains(StringTable.Get(99) + "=" + StringTable.Get(99), template);
			Assert.Contains("Messages.Yes=Yes", template);
		}
	}

	[Fact]
	public void ChosenLanguageFileReachesWindowAndMessagesAndDefaultRestoresThem()
	{
		using (MainWindow window = TestSupport.OpenWindow())
		{
			ToolStripMenuItem settingsMenu = MenuItems(window).First(item => (item.Tag as string) == StringTable.Get(99));
			// The item is found by its text, and its OwnerItem gives the language menu without
			// relying on positions.
			ToolStripMenuItem languageItem = MenuItems(window).First(item => item.Text == Language);
			ToolStripMenuItem languageMenu = (ToolStripMenuItem)languageItem.OwnerItem;
			string[] listed = languageMenu.DropDownItems.Cast<ToolStripItem>().Select(item => item.Text).ToArray();
			Assert.DoesNotContain("Othersettings", listed);
			Assert.DoesNotContain("Notes", listed);

			languageItem.PerformClick();
			Assert.Equal("Einstellungen", settingsMenu.Text);
			Assert.Equal("Jawohl", Messages.Yes);
			Assert.Equal("Abbrechen", Messages.No);
			Assert.Equal("he", LanguageManager.LanguageCode);
			Assert.True(LanguageManager.IsRightToLeftLanguage());

			// The first entry of the language menu restores the default texts and the code "en".
			languageMenu.DropDownItems[0].PerformClick();
			Assert.Equal(StringTable.Get(99), settingsMenu.Text);
			Assert.Equal("Yes", Messages.Yes);
			Assert.Equal("en", LanguageManager.LanguageCode);
			Assert.False(LanguageManager.IsRightToLeftLanguage());
		}
	}

	[Fact]
	public void ChosenLanguageIsSavedAndAppliedAtNextStart()
	{
		using (MainWindow window = TestSupport.OpenWindow())
		{
			MenuItems(window).First(item => item.Text == Language).PerformClick();
			// Closing lets the window save the choice; the next OpenWindow must read it back and
			// check the item.
			window.Close();
		}
		using (MainWindow window = TestSupport.OpenWindow())
		{
			ToolStripMenuItem languageItem = MenuItems(window).First(item => item.Text == Language);
			Assert.True(languageItem.Checked);
			Assert.Equal("Einstellungen", MenuItems(window).First(item => (item.Tag as string) == StringTable.Get(99)).Text);
			((ToolStripMenuItem)languageItem.OwnerItem).DropDownItems[0].PerformClick();
			window.Close();
		}
	}

	private static IEnumerable<ToolStripMenuItem> MenuItems(Control parent)
	{
		foreach (Control control in parent.Controls)
		{
			if (control is MenuStrip strip)
				foreach (ToolStripMenuItem item in WithSubItems(strip.Items.OfType<ToolStripMenuItem>()))
					yield return item;
			foreach (ToolStripMenuItem item in MenuItems(control))
				yield return item;
		}
	}

	private static IEnumerable<ToolStripMenuItem> WithSubItems(IEnumerable<ToolStripMenuItem> items)
	{
		// Flattens depth-first, with each item before its own submenu items.
		return items.SelectMany(item => new[] { item }.Concat(WithSubItems(item.DropDownItems.OfType<ToolStripMenuItem>())));
	}
}
