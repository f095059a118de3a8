/*
 * Allocates a Windows Forms MenuItem array of the given length, with all elements null.
 */
using System.Windows.Forms;

namespace IxdaRex
{
	internal sealed class DirectorySerializer
	{
		internal static MenuItem[] ReduceMethod(int keywordsList)
		{
			return new MenuItem[keywordsList];
		}
	}
}
