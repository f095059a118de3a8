/*
 * Converts a string, optionally in {namespace}local form, to an XName; a null string yields null.
 */
using System.Xml.Linq;

namespace IxdaRex
{
	internal sealed class DialogDictionary
	{
		internal static XName ReduceMethod(string keywordsList)
		{
			return keywordsList;
		}
	}
}
