/*
 * Sets a SessionPersistenceMode? passed by reference to its default, which holds no value.
 */
using Seldevel.Persistence;

namespace IxdaRex
{
	internal sealed class ContextTable
	{
		internal static void ReduceMethod(ref SessionPersistenceMode? keywordsList)
		{
			keywordsList = default(SessionPersistenceMode?);
		}
	}
}
