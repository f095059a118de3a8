namespace Seldevel.Model
{
	[Remoting.Contract(1)]
	public interface IProgressChangedEventArgs
	{
		[Remoting.Member(1)]
		float ProgressPercent { get; set; }
		[Remoting.Member(2)]
		string StatusMessage { get; set; }
	}
}
