namespace Seldevel.Model
{
	[Remoting.Contract(1)]
	public interface ISettingsChangedEventArgs
	{
		[Remoting.Member(1)]
		string CollectorID { get; set; }
		[Remoting.Member(2)]
		string ConfigID { get; set; }
	}
}
