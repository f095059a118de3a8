/*
 * Exception whose message reports a package or resource that failed to load.
 */
using System;

namespace IxdaRex
{
	public class AspectEventArgs : Exception
	{
		public AspectEventArgs(string keywordsList) : base(keywordsList)
		{
		}
	}
}
