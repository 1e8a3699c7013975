/*
 * Two window checks. One opens and closes the main window, catching UI-thread exceptions and
 * reading the settings file back after the close. The other checks the layout of two dialogs
 * through their private fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

public class MainWindowTests
{
	[Fact]
	public void MainWindowStartsAsLauncherStartsItAndSavesTheSettingsOnClose()
	{
		List<Exception> errors = new List<Exception>();
		// Application.ThreadException receives unhandled UI-thread exceptions, so the test can
		// assert that none occurred.
		ThreadExceptionEventHandler onError = (sender, e) => errors.Add(e.Exception);
		Application.ThreadException += onError;
		MainWindow window = null;
		string settingsFile = null;
		try
		{
			window = TestSupport.OpenWindow();
			Assert.Same(window, MainWindow.Instance);
			Assert.True(window.Visible);
			settingsFile = Path.Combine(PathHelper.GetPath(SearchSettings.DataFolder), StringTable.Get(159));
			// Deleting the file first proves that the file read later was written by this close.
			if (File.Exists(settingsFile))
				File.Delete(settingsFile);

			window.Close();
			// DoEvents lets the close finish, so the window is disposed before the assertions.
			Application.DoEvents();

			Assert.True(window.IsDisposed);
			Assert.Empty(errors);
			XElement saved = XDocument.Load(settingsFile).Root;
			Assert.Equal(StringTable.Get(165), saved.Name.LocalName);
			Assert.NotNull(saved.Element(StringTable.Get(166)).Attribute(StringTable.Get(169)));
		}
		finally
		{
			Application.ThreadException -= onError;
			window?.Dispose();
			if (settingsFile != null && File.Exists(settingsFile))
				File.Delete(settingsFile);
		}
	}

	[Fact]
	public void TheHelpTextAndTheToolsRunModeRowLeaveTheirControlsFree()
	{
		using (TextViewerDialog help = new TextViewerDialog())
		{
			// The help text must end above the OK button so the two do not overlap.
			Assert.True(TestSupport.Field<TextBox>(help, "contentTextBox").Bottom <= TestSupport.Field<Button>(help, "okButton").Top);
		}
		using (ExtToolsForm tools = new ExtToolsForm(null))
		{
			TableLayoutPanel layout = TestSupport.Field<TableLayoutPanel>(tools, "mainLayout");
			// The run-mode label sits in column 0 and its combo box in column 1 of the same
			// layout.
			Assert.Equal(0, layout.GetColumn(TestSupport.Field<Label>(tools, "runModeLabel")));
			Assert.Equal(1, layout.GetColumn(TestSupport.Field<ComboBox>(tools, "runModeComboBox")));
		}
	}
}
