public static class ViewStateUtil
{
	/// <summary>The state number for a busy flag (1 = busy, 0 = idle).</summary>
	public static int FromBusy(bool busy)
	{
		// The result is the number ViewState gives Busy or Idle.
		return busy ? (int)ViewState.Busy : (int)ViewState.Idle;
	}
}
