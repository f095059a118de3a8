/*
 * Declares ways to run code against a database connection, either as an action or as a function
 * returning a value.
 */
using System;
using System.Data;

namespace IxdaRex
{
	public interface StoreInvoker<TConnection> where TConnection : IDbConnection
	{
		/// <summary>
		/// The false flag makes callers get a compiler warning rather than an error.
		/// </summary>
		[Obsolete("For legacy code only. We should be returning a value immediately from a read, not manipulating state while the connection is open.", false)]
		void PublishProject(Action<TConnection> action);
		void RebuildMenu(Action<TConnection> action);
		T RebuildMenu<T>(Func<TConnection, T> func);
		T EnableContext<T>(Func<TConnection, T> func);
	}
}
