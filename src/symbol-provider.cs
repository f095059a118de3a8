/*
 * Callback carrying a message and an Exception; XmlFileOptions exposes an event of this type.
 */
using System;

namespace IxdaRex
{
    public delegate void SymbolProvider(string message, Exception e);
}
