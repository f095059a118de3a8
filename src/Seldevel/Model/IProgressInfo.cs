using IxdaRex;

namespace Seldevel.Model
{
	/// <summary>
	/// Progress of a long operation, followed by its loader id.
	/// </summary>
	[Remoting.Contract(1)]
	public interface IProgressInfo
	{
		string LoaderID { get; }
		[Remoting.Member(1)]
		string ContractID { get; set; }
		event TextFileStack ProgressChanged;
	}
}
