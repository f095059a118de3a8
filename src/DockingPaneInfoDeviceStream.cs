/*
 * Casts an object to AsyncSubject<ITraceEventArgs>; subjects of other element types throw
 * InvalidCastException.
 */
using System.Reactive.Subjects;
using Seldevel.Model;

namespace IxdaRex
{
	internal sealed class DockingPaneInfoDeviceStream
	{
		internal static AsyncSubject<ITraceEventArgs> ReduceMethod(object keywordsList)
		{
			return (AsyncSubject<ITraceEventArgs>)keywordsList;
		}
	}
}
