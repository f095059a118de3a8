/*
 * Static pass-throughs to MVVM Light's Messenger.Default: broadcast a message, register a
 * recipient's handler for one message type, and remove every registration of a recipient.
 */
namespace IxdaRex
{
	using System;
	using GalaSoft.MvvmLight.Messaging;
	
	public class PackageScope
	{
		public PackageScope()
		{}
		
		public static void SplitSymbol<TMessage>(TMessage message)
			where TMessage : MessageBase
		{
			Messenger.Default.Send(message);
		}
		
		
		public static void LoadConnection<TMessage>(object recipient,
			Action<TMessage> action)
			where TMessage : MessageBase
		{
			Messenger.Default.Register(recipient, action);
		}
		
		public static void RegisterIcon(object recipient)
		{
			Messenger.Default.Unregister(recipient);
		}
		
	}
} // namespace IxdaRex
