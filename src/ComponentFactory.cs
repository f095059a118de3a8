/*
 * Loads package resources for templates. A path is reduced to a lowercase package name, the
 * package's bytes come from the subclass's LoadPackage, and the result is cached as SymbolOptions
 * per name. Single resources are read from that cache unless an UnregisterView subscriber supplies
 * them first. Text resources are decoded from UTF-8, both for template rendering through
 * ControlSettings and for reading a package's version numbers. Parsed templates are reported to
 * ClearTemplate subscribers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace IxdaRex
{
    public abstract class ComponentFactory
    {
        public const string adc = "BUNDLE://";
		public event EventHandler<TreeNodeEventArgs> ClearTemplate;
		public event EventHandler<ActionResolver> IncreaseActivity;
		public event EventHandler<TextFileToken> UnregisterView;
        public const string pathHandle = "extension://";
        /// <summary>
        /// Cache of loaded packages keyed by lowercase package name; HidePage empties it so later
        /// lookups reload.
        /// </summary>
        protected Dictionary<string, SymbolOptions> ade = new Dictionary<string, SymbolOptions>();
        private bool symbolFlag = true;
        public virtual void ReduceMethod(string fileName, List<ViewCollection> views, string script)
		{
			EventHandler<TreeNodeEventArgs> handler = ClearTemplate;
			if (handler != null)
			{
				handler(this, new TreeNodeEventArgs()
				{
					keywordsList = fileName,
					acy = views,
					pathHandle = script
				});
			}
		}
        protected virtual void UncheckGroup(ActionResolver args)
		{
			EventHandler<ActionResolver> handler = IncreaseActivity;
			if (handler != null)
			{
				handler(this, args);
			}
		}
		protected virtual void UpdateMemory(TextFileToken token)
		{
			EventHandler<TextFileToken> handler = UnregisterView;
			if (handler != null)
			{
				handler(this, token);
			}
		}
		public void HidePage()
		{
			ade.Clear();
		}
        public string TestDirectory(string path)
        {
            string packageName = string.Empty;
            if (path.ToUpper().StartsWith("BUNDLE://"))
            {
                path = path.Substring("BUNDLE://".Length);
                int slash = path.IndexOf('/');
                if (slash > 0)
                {
                    packageName = path.Substring(0, slash);
                }
                else
                {
                    packageName = path;
                }
            }
            else if (File.Exists(path))
            {
                packageName = Path.GetFileNameWithoutExtension(path);
            }
            return packageName.ToLower();
        }
        public SymbolOptions LoadBitmap(string path)
        {
            string packageName = TestDirectory(path);
            SymbolOptions options = OutlineToken.keywordsList;
            // A package is loaded and cached only on its first request; a null result from
            // LoadPackage throws, and nothing is cached.
            if (! ade.TryGetValue(packageName, out options))
            {
                byte[] data = LoadPackage(packageName);
                if (data == null)
                {
                    throw new AspectEventArgs("Failed to load package " + packageName);
                }
                options = new SymbolOptions(packageName, data, symbolFlag);
                ade.Add(packageName, options);
            }
            return options;
        }
        public byte[] SplitClient(string path)
        {
            byte[] data = LoadBitmap(path).UnregisterView(path);
            // A null and a zero-length result both count as a missing resource.
            if (data == null || data.Length == 0)
            {
                throw new AspectEventArgs("Failed to load resource " + path);
            }
            return data;
        }
        public virtual byte[] ClearOutline(string path)
        {
            // Subscribers can claim the request by setting adb and putting the bytes in ada. All
            // subscribers see the same token, and if none claims it the package cache is used.
            if (UnregisterView != null)
            {
                TextFileToken token = new TextFileToken
                {
                    keywordsList = path,
                    adb = false
                };
                UnregisterView(this, token);
                if (token.adb)
                {
                    return token.ada;
                }
            }
            return SplitClient(path);
        }
        public abstract byte[] LoadPackage(string packageName);
        public string GetResourceString(string file)
        {
            byte[] data = ClearOutline(file);
            // This check is needed because a subscriber can claim a request with null bytes.
            if (data == null)
            {
                throw new AspectEventArgs("Failed to load resource " + file);
            }
            // Strips byte order marks and zero-width spaces from both ends of the decoded text.
            return Encoding.UTF8.GetString(data).Trim(new char[]
            {
                '\ufeff',
                '\u200b'
            });
        }
        public string ReducePlugin(string path, Dictionary<string, object> variables)
        {
            string resourceString = GetResourceString(path);
            // Each render builds a fresh non-debug ControlSettings.
            ControlSettings myJavascriptEngine = new ControlSettings(false);
			return myJavascriptEngine.TestDirectory(path, resourceString, variables, this);
		}
        public void IncreaseAddin(string packageName, out int majorVersion, out int minorVersion) 
		{
			string resourceString = GetResourceString("res://" + ComponentFactory.pathHandle + packageName + "/package.ini");
			string[] lines = resourceString.Split(new char[]
			{
				'\n'
			});
			majorVersion = 0;
			minorVersion = 0;
			// A key that is never found leaves its version at 0, and a repeated key's last line
			// wins. Lines are split on '\n' only, so a trailing '\r' stays, which int.TryParse
			// accepts as whitespace, e.g. "major-version = 3\r" gives 3.
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				if (line.StartsWith("major-version"))
				{
					majorVersion = DisconnectLine(line);
				}
				else
				{
					if (line.StartsWith("minor-version"))
					{
						minorVersion = DisconnectLine(line);
					}
				}
			}
		}
		private int DisconnectLine(string line) 
		{
			int result = 0;
			int separator = line.IndexOf('=');
			if (separator >= 0)
			{
				// A missing '=' or an unparsable value yields 0.
				int.TryParse(line.Substring(separator + 1), out result);
			}
			return result;
		}
    }
}
