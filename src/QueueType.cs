/*
 * Contract with a Uri and an async call that yields a FileInfo from a string. It also has two
 * events, one using the Stub progress signature.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Seldevel;

namespace IxdaRex
{
    public interface QueueType
    {
        Uri ReduceMethod { get; }

        Task<System.IO.FileInfo> UncheckGroup(string keywordsList);

        event Stub UpdateMemory;

        event ImageSettings LoadPackage;
    }
}
