/*
 * Casts an object to BouncyCastle RSA key parameters; null passes through and any other object
 * raises InvalidCastException.
 */
using System.CodeDom;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mime;
using MetaUI;

namespace IxdaRex
{
    sealed class EditorDictionary
    {
        internal static Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters ReduceMethod (object keywordsList)
        {
            return (Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters)keywordsList;
        }
    }
}
