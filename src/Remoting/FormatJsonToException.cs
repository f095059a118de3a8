/*
 * Rebuilds an Exception from a JSON string, the reverse of FormatExceptionToJSON.
 */
using System;

namespace Remoting
{
    public delegate Exception FormatJsonToException(string json);
}
