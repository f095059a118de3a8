/*
 * Casts an object to a LINQ UnaryExpression; other expression kinds throw InvalidCastException.
 */
using System.Linq.Expressions;

namespace IxdaRex
{
	internal sealed class DeviceManager
	{
		internal static UnaryExpression ReduceMethod(object keywordsList)
		{
			return (UnaryExpression)keywordsList;
		}
	}
}
