using System;


namespace IxdaRex
{
	/// <summary>
	/// Provides extension methods for exceptions.
	/// </summary>
	public static class IconResolver
	{
        /// <summary>
        /// Gets whether the exception has specified base exception class.
        /// </summary>
		public static bool SplitSymbol<TException>(this Exception exception)
			where TException : Exception
		{
			if (exception is TException) return true;
			if (exception.InnerException != null) return exception.InnerException.SplitSymbol<TException>();
			return false;
		}
	}
}
