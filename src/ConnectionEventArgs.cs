/*
 * Casts an object to an Action that takes a ControlHtmlElement and a string; null passes through,
 * mismatches throw.
 */
using System;

namespace IxdaRex
{
	internal sealed class ConnectionEventArgs
	{
		internal static Action<global::Seldevel.ScriptedDOMPage.ControlHtmlElement, string> ReduceMethod(object keywordsList)
		{
			return (Action<global::Seldevel.ScriptedDOMPage.ControlHtmlElement, string>)keywordsList;
		}
	}
}
