/*
 * Observable batch work. It exposes a count, a BatchTask to await and the last status text. It
 * raises events, including progress and error reports, and offers a CancellationTokenSource that
 * callers use to request cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace IxdaRex
{
    public interface XmlFileOptions
    {
        int Count { get; }

        Task BatchTask { get; }

        string LastStatusMessage { get; }

        event TextFileStack ReduceMethod;

        event OptionsLayout UncheckGroup;

        event SymbolProvider UpdateMemory;

        event BitmapDictionary LoadPackage;

        CancellationTokenSource CancelToken { get; }
    }
}
