using Remoting;
using System;

namespace IxdaRex
{
    sealed class AspectList
    {
        /// <summary>
        /// Throws InvalidCastException if the object is of another type; null passes through.
        /// </summary>
        internal static Action<Message> SplitSymbol(object wrapperCount)
        {
            return (Action<Message>)wrapperCount;
        }
    }

}
