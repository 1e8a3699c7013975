using System;
using System.Collections.Generic;
using System.Windows.Forms;

internal sealed class hs : IFilterDialog, IDisposable
{
	private readonly ActivationForm form = new ActivationForm();

	public DialogResult ShowDialog(IWin32Window owner)
	{
		return this.form.ShowDialog(owner);
	}

	public void __n80e22b40b6ed7b2d8127bb1c(Dictionary<string, string> strings)
	{
		this.form.LoadValues(strings);
	}

	public void __n502efcb2fd8e25e3b2a30ab0(StringTableLogger logger)
	{
		this.form.SaveValues(logger);
	}

	public void Dispose()
	{
		this.form.Dispose();
	}
}
