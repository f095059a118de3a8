/*
 * Wraps a DateTime as a JSON token through the Json.NET conversion operator, so the token carries
 * a date value.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ActiproSoftware.Windows.Controls.Docking;

namespace IxdaRex
{
    sealed class FormContext
    {
        internal static Newtonsoft.Json.Linq.JToken ReduceMethod (DateTime keywordsList)
        {
            return (Newtonsoft.Json.Linq.JToken)keywordsList;
        }
    }
}
