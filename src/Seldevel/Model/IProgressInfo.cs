using IxdaRex;

namespace Seldevel.Model
{
	/// <summary>
	/// Progress of a long operation, followed by its loader id.
	/// </summary>
	public interface IProgressInfo
	{
		string LoaderID { get; }
		event TextFileStack ProgressChanged;
	}
}
