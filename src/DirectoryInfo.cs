/*
 * Returns the runtime type handle of Jint's JsValue base type.
 */
using System;
using Jint.Native;

namespace IxdaRex
{
	internal sealed class DirectoryInfo
	{
		internal static RuntimeTypeHandle ReduceMethod()
		{
			return typeof(JsValue).TypeHandle;
		}
	}
}
