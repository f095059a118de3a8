/*
 * Allocates a Task array of the given size, each slot null; a negative size throws
 * OverflowException.
 */
using System.Net.Mail;
using System.Threading.Tasks;

namespace IxdaRex
{
    sealed class FileStack
    {
        internal static System.Threading.Tasks.Task[] ReduceMethod (int keywordsList)
        {
            return new System.Threading.Tasks.Task[keywordsList];
        }
    }
}
