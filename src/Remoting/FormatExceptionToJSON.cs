/*
 * Converts an Exception into a JSON string; FormatJsonToException has the reverse shape.
 */
using System;

namespace Remoting
{
    public delegate string FormatExceptionToJSON(Exception Ex);
}
