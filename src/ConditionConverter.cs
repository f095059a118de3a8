/*
 * Allocates a PacketGenInfo array of the given length; a negative length throws OverflowException.
 */
namespace IxdaRex
{
	internal sealed class ConditionConverter
	{
		internal static global::Seldevel.PacketGenerator.PacketGenInfo[] ReduceMethod(int keywordsList)
		{
			return new global::Seldevel.PacketGenerator.PacketGenInfo[keywordsList];
		}
	}
}
