namespace Seldevel.Model
{
	public interface ISettingsChangedEventArgs
	{
		string CollectorID { get; set; }
		string ConfigID { get; set; }
	}
}
