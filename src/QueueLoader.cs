/*
 * Holds one assembly-wide static ASP.NET Core IWebHost, which is null until some code assigns it.
 */
using Microsoft.AspNetCore.Hosting;

namespace IxdaRex
{
    internal sealed class QueueLoader
    {
        internal static IWebHost keywordsList;
    }
}
