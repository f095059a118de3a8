namespace Seldevel.Model
{
	public enum SummaryChangeType
	{
		HostAdded,
		HostRemoved,
		HostUpdated,
		HostIPChanged,
		StatAdded
	}
}
