/*
 * Relays progress, status and error notifications to subscribers through events, and holds a
 * count, a task, a cancellation source and the latest status text for callers to read.
 */
using Seldevel.Model;
using System;
using System.Threading;
using System.Threading.Tasks;
namespace IxdaRex
{
    public class SelectionEditor : XmlFileOptions
    {
        int count;
        public int Count { get => count; set => count = value; }
        Task batchTask;
        public Task BatchTask { get => batchTask; set => batchTask = value; }
        public event TextFileStack ReduceMethod;
        public event OptionsLayout UncheckGroup;
        public event SymbolProvider UpdateMemory;
        public event BitmapDictionary LoadPackage;
        /// <summary>
        /// Created along with the instance; the private setter lets callers cancel through it but
        /// not replace it.
        /// </summary>
        CancellationTokenSource cancelToken = new CancellationTokenSource();
        public CancellationTokenSource CancelToken { get => cancelToken; private set => cancelToken = value; }
        string lastStatusMessage;
        public string LastStatusMessage { get => lastStatusMessage; private set => lastStatusMessage = value; }
        /// <summary>
        /// A null status message leaves LastStatusMessage unchanged and skips UncheckGroup, but
        /// ReduceMethod is still raised with the full args.
        /// </summary>
        public void ClearOutline(IProgressChangedEventArgs args)
        {
            var text = args.StatusMessage;
            if (text != null)
            {
                LastStatusMessage = text;
                UncheckGroup?.Invoke(text);
            }
            ReduceMethod?.Invoke(args);
        }
        public void ClearTemplate(string message)
        {
            // Reading the event into a local before the null check avoids invoking a handler list
            // emptied meanwhile; unlike ClearOutline, this does not update LastStatusMessage.
            OptionsLayout a = UncheckGroup;
            if (a == null)
            {
                return;
            }
            a(message);
        }
        public void IncreaseActivity(string message, Exception exception)
        {
            SymbolProvider a = UpdateMemory;
            if (a == null)
            {
                return;
            }
            a(message, exception);
        }
    }
}
