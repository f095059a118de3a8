/*
 * Views an object as a DriveSet, yielding null rather than an exception when the object is null or
 * of an unrelated type, so callers must check the result.
 */
using System.Reflection;
using Microsoft.CSharp.RuntimeBinder;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Xml.Serialization;
using Seldevel;
using Seldevel.Common;
using Binder = Microsoft.CSharp.RuntimeBinder.Binder;

namespace IxdaRex
{
    sealed class FormLayoutDeviceStream
    {
        internal static DriveSet ReduceMethod (object keywordsList)
        {
            return keywordsList as DriveSet;
        }
    }
}
