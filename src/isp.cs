/*
 * Wraps errors reported by a remote server. ExceptionFactory parses a JSON bundle that describes
 * the remote exception, and the extension methods test whether an exception, or its bundle, stands
 * for a given exception type.
 */
using System;
using Newtonsoft.Json;
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
	public static class ExceptionExtension
	{
		public static bool contains<T>(this Exception ex) where T : Exception
		{
			if (ex is T) return true;

			// Otherwise checks the remote bundle by type name; a local exception without a bundle
			// yields false.
			return ex.GetExceptionBundle()?.contains<T>() ?? false;
		}

		/// <summary>
		/// The exception itself when it carries a bundle from a remote server, else null.
		/// </summary>
		public static ExceptionFactory GetExceptionBundle(this Exception ex)
		{
			return ex as ExceptionFactory;
		}
	}

	public class ExceptionFactory : Exception
	{
		private ExceptionBundle bundle;

		public ExceptionFactory(string message, string bundle_json) : base(message)
		{
			try
			{
				Bundle = JsonConvert.DeserializeObject<ExceptionBundle>(bundle_json);
			}
			catch (Exception ex)
			{
				// Invalid JSON does not make the constructor throw; the bundle is built instead
				// from a wrapping exception that keeps the raw JSON under DebugInfo.
				var new_ex = new Exception("Failed to unpack exception from remote server", ex);
				new_ex.Data["DebugInfo"] = bundle_json;
				Bundle = new ExceptionBundle(new_ex);
			}
		}

		public ExceptionBundle Bundle
		{
			get
			{
				return bundle;
			}

			private set
			{
				bundle = value;
			}
		}

		public bool contains<T>() where T : Exception
		{
			return Bundle.ExceptionType.Contains(typeof(T).FullName);
		}

		public override string Message
		{
			get { return Bundle?.DisplayMessage ?? base.Message; }
		}

		public static ExceptionFactory get_current_exception_bundle(Exception ex)
		{
			// Walks the InnerException chain and returns the first ExceptionFactory found, or null
			// if there is none.
			if (ex.GetExceptionBundle() != null)
				return (ex as ExceptionFactory);
			else if (ex.InnerException != null)
				return get_current_exception_bundle(ex.InnerException);
			else
				return null;
		}
	}
}
