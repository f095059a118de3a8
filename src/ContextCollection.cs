/*
 * Casts an object to XPathNavigator; null passes through, other types throw.
 */
using System.Xml.XPath;

namespace IxdaRex
{
	internal sealed class ContextCollection
	{
		internal static XPathNavigator ReduceMethod(object keywordsList)
		{
			return (XPathNavigator)keywordsList;
		}
	}
}
