/*
 * MenuContext bound to a server connection with a fixed name from StoreTree; its override only
 * defers to the base.
 */
using System;
using System.Net.NetworkInformation;

namespace IxdaRex
{
	internal class TextFileQueue : MenuContext
	{
		public TextFileQueue(Seldevel.Controller.ServerConnection connection)
			: base(connection, StoreTree.ClearTextFile(93825))
		{

		}

		protected override void ReduceMethod(String value)
		{
			base.ReduceMethod(value);
		}
	}
}
