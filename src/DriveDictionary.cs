/*
 * Views an object as an HTML select element, giving null rather than throwing when the object is
 * null or of another type.
 */
using System.CodeDom;
using System.Xml.Serialization;
using System.Xml.XPath;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;

namespace IxdaRex
{
    sealed class DriveDictionary
    {
        internal static IHtmlSelectElement ReduceMethod (object keywordsList)
        {
            return keywordsList as IHtmlSelectElement;
        }
    }
}
