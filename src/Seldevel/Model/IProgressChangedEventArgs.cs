namespace Seldevel.Model
{
	public interface IProgressChangedEventArgs
	{
		float ProgressPercent { get; set; }
		string StatusMessage { get; set; }
	}
}
