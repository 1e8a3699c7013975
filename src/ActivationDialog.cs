/*
 * Wraps an ActivationForm so it can be shown, localized and text-exported through the
 * IFilterDialog calls; disposing the wrapper disposes the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

internal sealed class ActivationDialog : IFilterDialog, IDisposable
{
	private readonly ActivationForm form = new ActivationForm();

	public DialogResult ShowDialog(IWin32Window owner)
	{
		return this.form.ShowDialog(owner);
	}

	public void ApplyTexts(Dictionary<string, string> strings)
	{
		this.form.LoadValues(strings);
	}

	public void ExportTexts(StringTableLogger logger)
	{
		this.form.SaveValues(logger);
	}

	public void Dispose()
	{
		this.form.Dispose();
	}
}
