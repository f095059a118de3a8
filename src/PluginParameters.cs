/*
 * Gathers connection settings kept as public string fields into named key/value pairs and turns
 * them into setting lines. param_names pairs each field, or a string built from several fields,
 * with a key from PluginStringConstants in a fixed order, and drops pairs whose value is null or
 * empty. push_settings_list then joins each key and value with the param_empty separator.
 * catch_all and catch_all_expr let subclasses fill a field from code that may throw, storing the
 * exception message instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdaRex
{
	public abstract class PluginParameters
	{
		public string pathHandle;
		public string userData;
		public string versionLength;
		public string nodeMap;
		public string managerEnabled;
		public string nextVariable;
		public string previousAddress;
		public string dataID;
		public string fontList;
		public string options;
		public string nextUserData;
		public string logLength;
		public string nameInstance;
		public string outputInstance;
		public string wrapperHeader;
		public string lastId;
		public string nodeDisposed;
		public string propStoreToken;
		public string fontCollection;
		public string queryCache;
		public string keywordsLength;
		public string cancelHeader;
		public string keywordsList;
		public string variableList;
		public string firstCancel;
		public List<string> aug;

		public virtual List<KeyValuePair<string, string>> param_names()
		{
			var l = new List<KeyValuePair<string, string>>();
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.ssdp_remote_ip, keywordsList));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.cmp_tool_name, pathHandle));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.protocol, userData));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.ui_port, versionLength));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.lb_port, Utils.Port(nextVariable, PluginStringConstants.ssdp_remote_port)));
			// Composite values combine several fields through format strings from
			// PluginStringConstants, so the argument order in each call must match the
			// placeholders of that format.
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.path, string.Format(PluginStringConstants.url_path, previousAddress, dataID)));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.url, string.Format(PluginStringConstants.url_with_http, nodeMap, firstCancel, variableList, managerEnabled)));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.widget_path, options));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.widget_url, nextUserData));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.lb_ip, logLength));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.admin_path, nameInstance));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.admin_url, outputInstance));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.cmp_path, fontList));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.admin_url_with_port, string.Format(PluginStringConstants.url_with_port, nodeDisposed, wrapperHeader)));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.local_ip, lastId));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.ssdp_device_name, propStoreToken));
			// fontCollection is listed directly after propStoreToken.
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.mdns_name, fontCollection));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.ui_path, queryCache));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.ssdp_local_url, keywordsLength));
			l.Add(new KeyValuePair<string, string>(PluginStringConstants.cmp_url, cancelHeader));

			// return list with non-empty values
			return l.Where(_ => !string.IsNullOrEmpty(_.Value)).ToList();
		}

		public virtual List<string> push_settings_list()
		{
			// Each line is the key, then the param_empty constant, then the value, in param_names
			// order; an override of param_names changes this list as well.
			return param_names().Select(_ => _.Key + PluginStringConstants.param_empty + _.Value).ToList();
		}

		/// <summary>
		/// Assigns through ref so a field is set in one call; for example, catch_all_expr(ref
		/// lastId, ...) leaves the exception text in lastId when the lambda throws.
		/// </summary>
		protected void catch_all_expr(ref string s, Func<string> catcher, Func<Exception, string> exception_handler = null)
		{
			s = catch_all(catcher, exception_handler);
		}

		protected string catch_all(Func<string> catcher, Func<Exception, string> exception_handler = null)
		{
			// On failure, the handler's result is returned when a handler is given and succeeds.
			// Otherwise, including when the handler itself throws, the original exception's
			// Message is returned, so nothing is rethrown from catcher or handler.
			try { return catcher(); } catch (Exception ex) { if (exception_handler != null) { try { return exception_handler(ex); } catch { } } return ex.Message; }
		}
	}
}
