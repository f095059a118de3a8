/*
 * Disposable contract that returns an array of IP addresses for a string argument.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;

namespace IxdaRex
{
    public interface ProjectCollection : IDisposable
    {
        IPAddress[] ReduceMethod(string keywordsList);
    }
}
