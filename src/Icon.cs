/*
 * Static pass-throughs to the MVVM Light default messenger, so every sender and recipient shares
 * one process-wide hub.
 */
using GalaSoft.MvvmLight.Messaging;
using System;

namespace IxdaRex
{
    public class Icon
    {
        /// <summary>
        /// One-way messaging
        /// </summary>
        public static void ClearTextFile<T>(T message)
        where T : GalaSoft.MvvmLight.Messaging.MessageBase
        {
            // Reaches handlers registered for T on Messenger.Default, such as those added through
            // CopyPciture.
            Messenger.Default.Send<T>(message);
        }

        /// <summary>
        /// Two-way messaging
        /// </summary>
        public static void CopyPciture<T>(object recipient, Action<T> actions)
        where T : GalaSoft.MvvmLight.Messaging.MessageBase
        {
            Messenger.Default.Register<T>(recipient, actions);
        }

        /// <summary>
        /// Stop messaging, return a ownership
        /// </summary>
        public static void PrintBitmap(object recipient)
        {
            // Removes every registration this recipient holds, for all message types, so call it
            // when the recipient is torn down.
            Messenger.Default.Unregister(recipient);
        }
    }
}
