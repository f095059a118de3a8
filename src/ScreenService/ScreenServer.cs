/*
 * Serves pages by rendering a page's HTML template through a script engine. GetPage creates one
 * AlertScriptHelper per request to hold that request's result and trait tree. It collects add-ins,
 * request data and helper callbacks into a named argument map, resolves the page path, and loads
 * the HTML through the ComponentFactory. It then lets OnScriptAboutToLoad prepare the engine and
 * renders. During rendering, scripts call back into the helper to merge traits and set metadata.
 * An empty render falls back to default.html, and metadata a script did not set is filled in
 * afterwards.
 */
using MetaUI;
using Newtonsoft.Json;
using IxdaRex;
using Remoting;
using ScreenService;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;

namespace ScreenService
{
    public class ScreenServer : RemotableService, IScreenService
    {
        /// <summary>
        /// Raised once per GetPage call, after the HTML is loaded and before rendering, with the
        /// template's engine, the loader and the template's ReduceMethod.
        /// </summary>
        public event ToolboxQueue OnScriptAboutToLoad;
        private ComponentFactory _loader;
        public Dictionary<string, object> ScriptAddins = new Dictionary<string, object>();
        /// <summary>
        /// Each setter is called on every request, so scripts see its current value; a key used
        /// here and in ScriptAddins, or one equal to a built-in argument name, makes Dictionary.Add
        /// throw.
        /// </summary>
        public Dictionary<string, Func<object>> ScriptAddinSetters = new Dictionary<string, Func<object>>();

        public ScreenServer(ComponentFactory loader, IServerTransport transport) : base(transport, PageState.serverServiceName, true)
        {
            _loader = loader;
        }

        public bool DebugEnabled { get; set; }
        public ComponentFactory ResourceLoader
        {
            get
            {
                return _loader;
            }
        }
        public IScreenResponse DoAction(IScreenRequest request)
        {
            return GetPage(request);
        }

        public IScreenResponse GetPage(IScreenRequest request)
        {
            //load template associated with page
            var result = new EditorInfo();

            AlertScriptHelper scriptHelper = new AlertScriptHelper();
            scriptHelper.Result = result;
            scriptHelper.request = request;
            scriptHelper.MetaDataSet = false;
            // Taken before default.html is appended, so "admin/users.html" gives "users" and
            // "admin" gives "admin".
            scriptHelper.pageName = Path.GetFileNameWithoutExtension(request.Page);
            scriptHelper._loader = _loader;

            // Keys come from nameof, so scripts see names such as "Root", "MergeTraitsFromFile",
            // "SetMetaData" and "RequestParams".
            var args = new Dictionary<string, object>();
            ScriptAddins?.ToList().ForEach(x => args.Add(x.Key, x.Value));
            ScriptAddinSetters?.ToList().ForEach(x => args.Add(x.Key, x.Value()));
            if (scriptHelper.Traits != null)
            {
                args.Add(nameof(scriptHelper.Traits.Root), scriptHelper.Traits.Root);
            }
            else
            {
                args.Add(nameof(scriptHelper.Traits.Root), null);
            }
            // These delegates are bound to this request's helper, so script calls change this
            // request's Result and Traits only.
            args.Add(nameof(scriptHelper.MergeTraitsFromFile), new Action<string, string>(scriptHelper.MergeTraitsFromFile));
            args.Add(nameof(scriptHelper.MergeTraitsFromString), new Action<string, string>(scriptHelper.MergeTraitsFromString));
            args.Add(nameof(scriptHelper.SetMetaData), new Action<dynamic>(scriptHelper.SetMetaData));
            args.Add(nameof(request.EditableSettings), request.EditableSettings);
            args.Add(nameof(request.WorkingStateData), request.WorkingStateData);
            // The same working state object is exposed under both "WorkingStateData" and "Data".
            args.Add("Data", request.WorkingStateData);
            // A null RequestParams is replaced by an empty ExpandoObject.
            args.Add(nameof(request.RequestParams), request.RequestParams ?? new System.Dynamic.ExpandoObject());
            args.Add(nameof(PageState._sessionData), PageState._sessionData);
            
             scriptHelper.template = new ControlSettings(DebugEnabled);

            // A page path with no extension names a folder: "reports" becomes
            // "reports/default.html" (platform separator), and null becomes "default.html"; the
            // request object itself is changed.
            if ((string.IsNullOrEmpty(System.IO.Path.GetExtension(request.Page ?? ""))) == true)
            {
                request.Page = System.IO.Path.Combine(request.Page ?? "", "default.html");
            }
            string pageHTML = _loader.GetResourceString(request.Page);

            if (OnScriptAboutToLoad != null)
            {
                OnScriptAboutToLoad(scriptHelper.template.keywordsList.JintEngine, _loader, scriptHelper.template.ReduceMethod);
            }
            // Scripts run during this call and may call SetMetaData or the merge callbacks, which
            // change scriptHelper state that is checked below.
            result.HTML = scriptHelper.template.TestDirectory(request.Page, pageHTML, args, _loader);

            result.WorkingStateData = request.WorkingStateData;

            //if the result page is empty, go to the default page
            if ((string.IsNullOrEmpty(result.HTML) || result.HTML.Length <= 1) && request.Page != "default.html")
            {
                request.Page = "default.html";
                return GetPage(request);
            }

            // When no script set metadata, the request's settings are echoed back with the trait
            // tree serialized (Traits may still be null); otherwise empty settings are installed
            // through SetMetaData(null).
            if (!scriptHelper.MetaDataSet)
            {
                if (request.EditableSettings != null)
                {
                    result.EditableSettings = request.EditableSettings;
                    result.SerializedTraits = Newtonsoft.Json.JsonConvert.SerializeObject(scriptHelper.Traits);
                    scriptHelper.MetaDataSet = true;
                }
                else
                {
                    scriptHelper.SetMetaData(request.EditableSettings);
                }
            }

            return result;
        }

        public string GetStringResource(string resource)
        {
            return _loader.GetResourceString(resource);
        }

        public byte[] GetBinaryResource(string resource)
        {
            return _loader.ClearOutline(resource);
        }

        /// <summary>
        /// Per-request state shared between GetPage and the callbacks that scripts invoke while the
        /// template renders.
        /// </summary>
        protected internal class AlertScriptHelper
        {
            protected internal EditorInfo Result;
            protected internal bool MetaDataSet;
            protected internal ComponentFactory _loader;
            protected internal string pageName;
            protected internal ControlSettings template;
            protected internal IScreenRequest request;
            protected internal TraitTree Traits;

            public AlertScriptHelper()
            {

            }
            public void SetMetaData(object data)
            {
                if (data == null)
                {
                    this.Result.EditableSettings = MetaUI.MetaSettings.Empty();
                }
                else
                {
                    this.Result.EditableSettings = new MetaUI.MetaSettings(data);
                }
                // Publishes the settings into the template's keywords under
                // PageState.templateDataEditorSettingsName so later script code can read them.
                template.keywordsList.ReduceMethod(PageState.templateDataEditorSettingsName, this.Result.EditableSettings);
                MetaDataSet = true;
            }
            public void MergeTraitsFromFile(string Filename, string mergePath)
            {
                string traitValue = _loader.GetResourceString(Filename);
                MergeTraitsFromString(traitValue, mergePath);
            }
            /// <summary>
            /// The first call parses the whole tree and ignores mergePath. Later calls parse a
            /// subtree and merge it at Traits.Root[mergePath], or with a null node when mergePath
            /// is empty.
            /// </summary>
            public void MergeTraitsFromString(string traitStr, string mergePath)
            {
                if (this.Traits == null)
                {
                    // Strips byte-order marks and zero-width spaces from both ends so JSON read
                    // from files still parses.
                    traitStr = traitStr.Trim(new char[] { '\uFEFF', '\u200B' });
                    this.Traits = Newtonsoft.Json.JsonConvert.DeserializeObject<TraitTree>(traitStr);
                    this.Traits.Settings = Result.EditableSettings;
                }
                else
                {
                    Trait path = null;
                    if (!string.IsNullOrEmpty(mergePath))
                    {
                        path = this.Traits.Root[mergePath];
                    }
                    traitStr = traitStr.Trim(new char[] { '\uFEFF', '\u200B' });
                    var subtree = Newtonsoft.Json.JsonConvert.DeserializeObject<TraitTree>(traitStr);
                    subtree.Settings = this.Result.EditableSettings;
                    this.Traits.MergeTraits(subtree, path, false);
                }
                // Republishes the tree root to the template's keywords under "Root" after every
                // merge; the return value is unused.
                var ignored = template.keywordsList.ReduceMethod(nameof(Traits.Root), this.Traits.Root);

            }
        }
    }
}
