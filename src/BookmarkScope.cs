/*
 * Message type deriving from MvvmLight MessageBase that carries a collection of session ID
 * strings.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;

namespace IxdaRex
{
	public class BookmarkScope : MessageBase
	{
		public IEnumerable<string> SessionIDs { get; set; }
	}
}
