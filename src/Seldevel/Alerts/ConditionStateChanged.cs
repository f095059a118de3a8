namespace Seldevel.Alerts
{
	// When ConditionState changes, we fire these events.
	public enum ConditionState
	{
		Unknown,
		Pass,
		Fail,
	}

	/// <summary>
	/// Receives only the new state, not the one it replaced.
	/// </summary>
	public delegate void ConditionStateChanged ( ConditionState state );

}
