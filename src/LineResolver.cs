using System.CodeDom;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Documents;

namespace IxdaRex
{
    sealed class LineResolver
    {
        internal static Run ReduceMethod (object keywordsList)
        {
            // Direct cast to the WPF document Run: other inline types throw InvalidCastException.
            return (Run)keywordsList;
        }
    }
}
