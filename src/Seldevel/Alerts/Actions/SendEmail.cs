/*
 * Sends an alert email by rendering Mustache templates for the subject, an HTML body and a
 * plain-text body, then sending them through SmtpUtil with attachments built from the attach_*
 * tags found while rendering. Each attach tag reports an AttachToken through a callback as it
 * renders. The collected tokens are de-duplicated and turned into PNG graph images or a data
 * export. In HTML the graph tags render as the attachment's filename, so an img src wrapped around
 * them refers to the matching attachment. Rendering reads the inherited Collector and Host, which
 * the public RenderTemplate sets from a session and host ID before it renders. The class also
 * reflects over AlertTemplateDataSource to list the variable names a template can use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Seldevel.Controller;
using Seldevel.Licensing;
using MetaUI;
using Seldevel.Model;
using MimeKit;
using Mustache;
using NGraphics;
using NLog;
using IxdaRex;
using Seldevel.Settings;
using Seldevel.Utils;
using Newtonsoft.Json;
using Seldevel.Alerts.Conditions;
using Newtonsoft.Json.Linq;
using Seldevel.Common;

namespace Seldevel.Alerts.Actions
{
    public class SendEmail : AlertAction
    {

        public const string DEFAULT_OF_LAST = "60 minutes";
        /// <summary>
        /// Fallback image width when a graph tag's params have no width; GetScreenshot also uses
        /// the width as the time graph's plot point count.
        /// </summary>
        public const double DEFAULT_IMAGE_WIDTH = 700;
        /// <summary>
        /// Fallback image height when a graph tag's params have no height; the trace-only image
        /// ignores it and uses the height the renderer computes.
        /// </summary>
        public const double DEFAULT_TIMEGRAPH_HEIGHT = 200;

        internal DateTime _nextRetry = DateTime.MinValue;

        public SendEmail()
        {
        }

        /// <summary>
        /// One lazily created serializer is shared by every SendEmail instance and is built on the
        /// first access of Value.
        /// </summary>
        internal static Lazy<RegistrySerializer> Servicer = new Lazy<RegistrySerializer>(() => new RegistrySerializer());

        public override string TypeID
        {
            get { return "E413448A-BB15-4A86-AD35-0FDD3D668E9A"; }
        }

        public override string TypeName
        {
            get { return Resources.Alerts_SendEmail_Type; }
        }

        [Setting("20", ProductOS.NotSpecified, true)]
        public double RetrySeconds { get; set; }

        [Setting]
        public string SendEmailTo { get; set; }

        [Setting("{{Host.PreferredName}} Down!", ProductOS.NotSpecified, true)]
        public string EmailSubjectTemplate { get; set; }

        /// <summary>
        /// In the default body the attach_data tag renders empty but still queues a data
        /// attachment, and the attach_timegraph tag inside src renders as that image attachment's
        /// filename.
        /// </summary>
        [Setting("<h2>Alert \"{{AlertName}}\" fired for {{Host.FullDisplayName}}</h2>\n{{#attach_data '{of_last:\"60 seconds\",samples:100}'}}\n<img src=\"{{#attach_timegraph '{of_last:\"60 seconds\",width:700,height:200}'}}\" /> ", ProductOS.NotSpecified, true)]
        public string EmailBodyTemplate { get; set; }

        [Setting("Alert \"{{AlertName}}\" fired for {{Host.FullDisplayName}}\\n\\n{{HistoryData}}", ProductOS.NotSpecified, true)]
        public string EmailTextBodyTemplate { get; set; }

        [MetaSettingIgnore]
        public CreatePlatformCanvasDelegate CreatePlatformCanvas { get; set; }

        public delegate IImageCanvas CreatePlatformCanvasDelegate(Size size);

        public delegate void PP2ExportPlatformInfoDelegate(out string machineInfo, out OptionsCollection platform, out string os, out string build);

        [MetaSettingIgnore]
        public PP2ExportPlatformInfoDelegate PP2ExportPlatformInfo { get; set; }

        /// <summary>
        /// Inline Mustache tag named "attach_" plus TagName; rendering it reports a token with the
        /// parsed params and writes ReplacementString in place of the tag.
        /// </summary>
        public class AttachTagDefinition : InlineTagDefinition
        {

            private System.Action<AttachToken> _tagProcessed;

            public AttachTagDefinition(string tagName, Action<AttachToken> tagProcessed) : base("attach_" + tagName)
            {
                TagName = tagName;
                _tagProcessed = tagProcessed;
            }

            public string ReplacementString { get; set; }

            public string TagName { get; }

            protected override IEnumerable<TagParameter> GetParameters()
            {
                // The single optional parameter defaults to an empty string, so a bare tag such as
                // {{#attach_data}} yields an empty Params dictionary.
                yield return new TagParameter("attach_params")
                {
                    IsRequired = false,
                    DefaultValue = ""
                };
            }

            public override void GetText(System.IO.TextWriter writer, Dictionary<string, object> arguments, Scope context)
            {
                string str = arguments["attach_params"].ToString();
                // The argument must be a JSON object; '{of_last:"60 seconds",width:700}' gives
                // Params with of_last as a string and width as a number, and text that does not
                // parse throws out of the render.
                Dictionary<string, object> jsonParams = string.IsNullOrWhiteSpace(str) ? new Dictionary<string, object>() : JObject.Parse(str).ToObject<Dictionary<string, object>>();
                var newToken = new AttachToken
                {
                    Token = TagName,
                    Params = jsonParams
                };

                _tagProcessed?.Invoke(newToken);
                // A null ReplacementString writes nothing, which is how the data tag and all
                // plain-text tags disappear from the output.
                writer.Write( this.ReplacementString ?? string.Empty );
            }
        }

        /// <summary>
        /// Builds a compiler with all four attach tags, all sharing the same token callback, so
        /// every tag rendered through it lands in one list.
        /// </summary>
        private FormatCompiler CreateAttachmentFormatCompiler(bool isHtml, System.Action<AttachToken> attachmentTokenFound = null)
        {
            var result = new FormatCompiler();
            var tags = new List<AttachTagDefinition>()
            {
                new AttachTagDefinition(AttachDataToken, attachmentTokenFound),
                new AttachTagDefinition(AttachScreenshotToken, attachmentTokenFound),
                new AttachTagDefinition(AttachTracegraphToken, attachmentTokenFound),
                new AttachTagDefinition(AttachTimeGraphToken, attachmentTokenFound),
            };

            if (isHtml)
            {
                // In HTML the graph tags are replaced with a reference to the attachment's
                // filename, so the template's own src attribute around them points at the image.
                // The data tag renders empty.
                foreach (var tag in tags.Where(a => a.TagName != AttachDataToken))
                {
                    // The same GetAttachmentFilename call names the attachment in CreateFromToken,
                    // which keeps the filename written into the HTML equal to the attached file's
                    // name.
                    string filename = GetAttachmentFilename(Collector, tag.TagName);
                    tag.ReplacementString = ActivityConverter.UpdateMemory(filename);
                }
            }

            tags.ForEach( a => result.RegisterTag(a, true) );

            return result;
        }

        /// <summary>
        /// Sets the inherited Collector and Host from the session and host IDs, then renders with
        /// no data source and no token callback, so attach tags render but queue nothing.
        /// </summary>
        public string RenderTemplate( string template, string sessionID, int hostID, bool isHtml, bool allowParsingFailure )
        {
            var collectorID = PingServer.GetCollectorIDBySessionID(sessionID);
            Collector = PingServer.GetCollectorByID( collectorID );
            Host = Collector.GetHost( hostID );

            var attachmentFormatCompiler = CreateAttachmentFormatCompiler(isHtml, null);
            return RenderTemplate(template, null, attachmentFormatCompiler, false);
        }

        /// <summary>
        /// Renders the subject first, then the HTML body, then the text body, and only then builds
        /// attachments from the tokens both bodies reported.
        /// </summary>
        private async Task DoSendEmailTask(Seldevel.Controller.IPingServer pingServer, Seldevel.Licensing.ILicenseService licenseService, IAlertSystem alertSystem)
        {
            var attachTokens = new List<AttachToken>();

            var templateDataSource = CreateDefaultTemplateDataSource();

            var cfg = Alert.Condition.GetConfig();
            var emailTemplateDataSource = EmailAlertTemplateDataSource.Create(templateDataSource, cfg);
            // The subject is rendered without attach tags and without the email data source.
            string subject = RenderTemplate(EmailSubjectTemplate, null, null, true );

            // The HTML and text compilers add to the same attachTokens list, so a tag used in both
            // bodies is recorded twice until the Distinct below.
            FormatCompiler htmlFormatCompiler = CreateAttachmentFormatCompiler(true, t => attachTokens.Add(t));
            string htmlBody = RenderTemplate(EmailBodyTemplate, emailTemplateDataSource, htmlFormatCompiler, false);

            FormatCompiler simpleFormatCompiler = CreateAttachmentFormatCompiler(false, t => attachTokens.Add(t));

            // Switched only after the HTML body has rendered, so the HTML body sees the data
            // source's default and the text body sees false.
            emailTemplateDataSource.IsHtml = false;

            string simpleBody = RenderTemplate(EmailTextBodyTemplate, emailTemplateDataSource, simpleFormatCompiler, false);

            // Tokens with the same tag name and identical params collapse to one, so an
            // attach_timegraph with the same params in both bodies produces a single image.
            attachTokens = attachTokens.Distinct(new AttachTokenComparer()).ToList();

            var attachments = new List<SmtpAttachment>();

            foreach (var token in attachTokens)
            {
                try
                {
                    var attachment = CreateFromToken(token, pingServer, licenseService, emailTemplateDataSource);
                    if (attachment != null)
                    {
                        attachments.Add(attachment);
                    }
                }
                catch (Exception e)
                {
                    // Walks to the innermost exception because the Wait calls in attachment
                    // creation wrap failures in AggregateException and the outer message says
                    // little.
                    while (e.InnerException != null)
                    {
                        e = e.InnerException;
                    }

                    // A failed attachment does not stop the email; a note is appended to both
                    // bodies and the remaining tokens are still processed.
                    simpleBody += $"--Failed to generate attachment for token {token.Token}: {e.Message}";
                    htmlBody += $"<p>Failed to generate attachment for token {token.Token}: {e.Message}</p>";                   
                }
            }

            await SmtpUtil.SendEmail(alertSystem.EmailSettings, SendEmailTo, subject, simpleBody, htmlBody, attachments);
        }

        /// <summary>
        /// Maps one token to an attachment: the three graph tags become a PNG from GetScreenshot
        /// and attach_data becomes a data export, while any other token returns null and the caller
        /// skips it.
        /// </summary>
        private SmtpAttachment CreateFromToken(AttachToken attachToken, IPingServer pingServer, ILicenseService licenseService, AlertTemplateDataSource templateDataSource)
        {
            // From the flags passed below, attach_timegraph draws only the time graph,
            // attach_tracegraph only the trace graph, and attach_screenshot draws both in one
            // image.
            if (attachToken.Token.Is(AttachTimeGraphToken) || attachToken.Token.Is(AttachScreenshotToken) || attachToken.Token.Is(AttachTracegraphToken))
            {
                // Without an of_last param the graph window is the last 60 minutes.
                TimeSpan ofLast = TimeSpan.FromMinutes(60);

                if( attachToken.Params.TryGetValue("of_last", out var ofLastObj) )
                {
                    ofLast = TimeSpanParser.TimeSpanFromString( ofLastObj.ToString() );
                }

                double sizeWidth = DEFAULT_IMAGE_WIDTH;

                double sizeHeight = DEFAULT_TIMEGRAPH_HEIGHT;

                if( attachToken.Params.TryGetValue("width", out var sizeWidthObj) )
                {
                    sizeWidth = Convert.ToDouble(sizeWidthObj);
                }

                if (attachToken.Params.TryGetValue("height", out sizeWidthObj))
                {
                    sizeHeight = Convert.ToDouble(sizeWidthObj);
                }

                return GetScreenshot(
                    ofLast, 
                    sizeWidth,
                    sizeHeight, 
                    pingServer, 
                    licenseService, 
                    templateDataSource,
                    attachToken.Token.Is(AttachScreenshotToken) || attachToken.Token.Is(AttachTimeGraphToken),
                    attachToken.Token.Is(AttachScreenshotToken) || attachToken.Token.Is(AttachTracegraphToken),
                    GetAttachmentFilename(templateDataSource.Collector, attachToken.Token));
            }

            if (attachToken.Token.Is(AttachDataToken))
            {
                string machineInfo;
                OptionsCollection platform;
                string os;
                string build;
                PP2ExportPlatformInfo(out machineInfo, out platform, out os, out build);

                // Machine info is blanked unless the current license is in free mode.
                if( !licenseService.GetCurrent().IsFreeMode() )
                {
                    machineInfo = string.Empty;
                }

                // Without a precision param, -1 is passed through to the export.
                int precision = -1;
                if (attachToken.Params.TryGetValue("precision", out var precisionObj))
                {
                    precision = Convert.ToInt32(precisionObj);
                }

                // Without of_last the window is "100 years", which in effect exports all data.
                if (!attachToken.Params.TryGetValue("of_last", out var ofLastObj))
                {
                    ofLastObj = "100 years"; //all data
                }

                // The window ends at the newest data time, not the current clock; with End at
                // 12:00 and of_last "60 seconds", Start is 11:59.
                var temporals = BookmarkStack.ReduceMethod(templateDataSource.Collector).GetDataTemporals();
                var windowTimeSpan = TimeSpanParser.TimeSpanFromString( ofLastObj.ToString() );

                AddinFactory save = new AddinFactory
                {
                    End = temporals.End.Ticks,
                    Start = ( temporals.End - windowTimeSpan).Ticks
                };

                var filename = GetAttachmentFilename(templateDataSource.Collector, attachToken.Token);

                var stream = new System.IO.MemoryStream();
                // Blocks on the export task, so a failure arrives wrapped in AggregateException,
                // which DoSendEmailTask unwraps.
                FormLoader.ReduceMethod(BookmarkStack.ReduceMethod(templateDataSource.Collector), stream, machineInfo, platform, os, build, precision, save).Wait();
                // Rewinds the stream so the mail code reads the export from its first byte.
                stream.Position = 0;
                return new SmtpAttachment
                {
                    FileName = filename,
                    DataStream = stream
                };
            }

            return null;
        }

        /// <summary>
        /// Builds the collector view off-screen, sets every period to ofLast ending at the newest
        /// data, and renders the requested graphs to a PNG in memory.
        /// </summary>
        private SmtpAttachment GetScreenshot(TimeSpan ofLast, double sizeWidth, double sizeHeight, IPingServer pingServer, ILicenseService licenseService, AlertTemplateDataSource templateDataSource, bool includeTimegraph, bool includeTracegraph, string fileName)
        {
            // Async server calls are waited on synchronously here because the method itself is
            // synchronous.
            var statDefs = pingServer.GetAllHostStatDefs().GetAwaiter().GetResult();
            bool magnetoEnabled = pingServer.IsMagnetoEnabledAsync().GetAwaiter().GetResult();

            var statDefDict = new ActivityDictionary(statDefs);

            var sharedProps = FormQueue.ReduceMethod(ConnectionSet.pathHandle, licenseService.GetCurrent().EffectiveMode, magnetoEnabled, null);
            sharedProps.StatDefs = statDefDict;
            var displaySettings = DisplaySettings.GetDefaults();
            // The PaneToken delegate runs each action immediately on the calling thread and
            // ignores the TimeSpan argument.
            var collectorViewData = new MenuItemToken(pingServer, licenseService, displaySettings, new GeneralSettings(), sharedProps, new PaneToken((Action a, TimeSpan t) => { a(); }));
            // Errors raised through the view's event are forwarded to TriggerContextException.
            collectorViewData.IncreaseActivity += new OutlineLayout(ex =>
            {
                TriggerContextException(ex);
            });

            collectorViewData.CloneEmulator(templateDataSource.Collector, false);
            // The data range read here anchors the view; MostRecentTrace and OldestTrace take its
            // End and Start.
            var temporals = collectorViewData.PrintDatabase();
            collectorViewData.HashWithDepth.DefaultFocusPeriod = ofLast;
            collectorViewData.HashWithDepth.FocusPeriod = ofLast;
            collectorViewData.HashWithDepth.TimeGraphPeriod = ofLast;
            collectorViewData.HashWithDepth.TimeGraphRightTime = temporals.End;
            collectorViewData.HashWithDepth.MostRecentTrace = temporals.End;
            collectorViewData.HashWithDepth.OldestTrace = temporals.Start;

            ClientCollection timeGraphViewModel = null;
            OptionsTable traceGraphViewModel = null;

            try
            {
                IImageCanvas canvas = null;

                if (includeTimegraph)
                {
                    timeGraphViewModel = collectorViewData.AllocateClient(templateDataSource.Host);
                    // One plot point per pixel column, so the default 700-wide image plots 700
                    // points.
                    timeGraphViewModel.PlotPointCount = (int)sizeWidth;
                    timeGraphViewModel.QuoteLine(true);
                }
                if (includeTracegraph)
                {
                    traceGraphViewModel = collectorViewData.TraceGraphViewModel;
                    traceGraphViewModel.SearchSelection(temporals.End);
                }

                var tvd = new IxdaRexRenderer(traceGraphViewModel, collectorViewData.TgvmCollection, displaySettings);

                if (includeTimegraph && includeTracegraph)
                {
                    // For each w by h the renderer asks for, the canvas is 2w by 2h pixels and
                    // scaled by 2, so drawing in logical units gives an image at twice the
                    // resolution.
                    tvd.ExtractAssembly(sizeWidth, sizeHeight, sharedProps, null, (w, h) =>
                    {
                        int scale = 2;
                        canvas = CreatePlatformCanvas(new Size(w * scale, h * scale));
                        canvas.Scale(scale);

                        return canvas;
                    }
                    );
                }
                else if (includeTracegraph)
                {
                    // The trace-only image takes its height from the renderer, so the height param
                    // has no effect here.
                    var traceHeight = tvd.BatchBuildDirectory();

                    var size = new Size(sizeWidth, traceHeight);
                    canvas = CreatePlatformCanvas(size);
                    tvd.QuoteMenu(canvas, size, sharedProps, null);
                }
                else if (includeTimegraph)
                {
                    var size = new Size(sizeWidth, sizeHeight);
                    canvas = CreatePlatformCanvas(size);
                    tvd.JoinSymbol(timeGraphViewModel, canvas, size);
                }

                // canvas is set only when at least one include flag is true; CreateFromToken
                // always passes at least one, since every graph tag sets one of them.
                var imageStream = new System.IO.MemoryStream();
                canvas.GetImage().SaveAsPng(imageStream);
                imageStream.Position = 0;

                return new SmtpAttachment
                {
                    FileName = fileName,
                    DataStream = imageStream
                };
            }
            finally
            {
                // Runs on success and on failure, releasing whichever view models were created;
                // either may still be null.
                traceGraphViewModel?.ExtractAssembly();
                timeGraphViewModel?.Dispose();
            }
        }

        public async Task SendEmailAsync()
        {
            await DoSendEmailTask(PingServer, LicenseService, AlertSystem);
        }

        /// <summary>
        /// Runs the send on the thread pool and blocks; returns null on success or the innermost
        /// exception's message on failure.
        /// </summary>
        public override string PerformTestAlert()
        {
            try
            {
                Task.Run(() => SendEmailAsync()).Wait();
            }
            catch (Exception e)
            {
                while (e.InnerException != null)
                    e = e.InnerException;

                return e.Message;
            }

            return null;
        }

        /// <summary>
        /// Does not send the email itself: it records the description and hands this action to the
        /// shared serializer.
        /// </summary>
        public override void PerformAction(ConditionState state, bool didChange, ITraceEventArgs traceEventArgs)
        {
            LastPerformResultDescription = string.Format(Resources.Alerts_SendEmail_SentEmailTo, SendEmailTo);

            Servicer.Value.UncheckGroup(this);
        }

        protected override void PerformStart()
        {
        }

        protected override void PerformStop()
        {
            Servicer.Value.UpdateMemory(this);
        }

        /// <summary>
        /// Returns JSON mapping each variable path to its placeholder plus four labels with empty
        /// values; a property path Host.PreferredName maps to "{{Host.PreferredName}}".
        /// </summary>
        public string GetTemplateVariables()
        {
            IEnumerable<string> gatheredVariables = BuildTemplateVariableList(typeof(AlertTemplateDataSource));

            // The doubled braces in the interpolated string escape to literal braces, so x becomes
            // {{x}}.
            var variables = gatheredVariables.ToDictionary( x => x, x => $"{{{{{x}}}}}" );

            variables.Add( "Condition Value", "" );
            variables.Add("Historical Data", "" );
            variables.Add("Machine State", "" );
            variables.Add("Platform Info", "" );

            return JsonConvert.SerializeObject( variables );
        }

        /// <summary>
        /// Tree of template variables in which a data node emits a name and a helper node keeps its
        /// parent's path instead of adding its own name.
        /// </summary>
        public class TemplateVariableNode
        {
            public string Name { get; set; }
            public bool IsDataNode { get; set; }
            public bool IsHelper { get; set; }
            public IEnumerable<TemplateVariableNode> Children { get; set; }

            public IEnumerable<string> Collapse()
            {
                return Collapse("");
            }

            /// <summary>
            /// A non-helper node appends its Name to the prefix with a dot; a data node yields that
            /// path, while a data helper yields "Name prefix", so a helper named FirstItem under
            /// prefix Host.Tags yields "FirstItem Host.Tags".
            /// </summary>
            protected IEnumerable<string> Collapse(string prefix)
            {
                string collection = prefix;
                if( !IsHelper )
                {
                    if (string.IsNullOrEmpty(collection))
                    {
                        collection = Name;
                    }
                    else
                    {
                        collection = string.Format("{0}.{1}", collection, Name);
                    }  
                }

                if ( IsDataNode )
                {
                    yield return IsHelper ? string.Format("{0} {1}", Name, prefix) : collection;
                }

                foreach (var child in Children)
                {
                    var childCollapse = child.Collapse(collection);
                    
                    // Children that yield nothing, such as non-data nodes without data
                    // descendants, are skipped.
                    if (!childCollapse.Any()) continue;

                    foreach (var grandChild in childCollapse)
                    {
                        yield return grandChild;
                    }
                }
            }
        };      

        /// <summary>
        /// Strings, dates, time spans, booleans, enums and Guid become leaf data nodes; string
        /// arrays become data nodes with six child nodes; any other type recurses into its public
        /// instance properties.
        /// </summary>
        private TemplateVariableNode BuildTemplateVariableTree(Type objectType, string name)
        {
            TemplateVariableNode currentNode = null;

            if (objectType == typeof(string) || objectType == typeof(DateTime) || objectType == typeof(TimeSpan) || objectType == typeof(bool) || objectType.GetTypeInfo().IsEnum || objectType == typeof(Seldevel.Utils.Guid))
            {
                currentNode = new TemplateVariableNode
                {
                    Name = name,
                    IsDataNode = true,
                    Children = Enumerable.Empty<TemplateVariableNode>()
                };   
            }
            else if(objectType == typeof (String[]))
            {
                string[] helpers = new string[6];
                helpers[0] = "FirstItem";
                helpers[1] = "DistinctItems";
                helpers[2] = "DelimitedItems";
                helpers[3] = "SortedItems";
                helpers[4] = "SortedDelimitedItems";
                helpers[5] = "DistinctSortedItems";

                var children = new List<TemplateVariableNode>();
                currentNode = new TemplateVariableNode
                {
                    Name = name,
                    IsDataNode = true,
                    Children = children
                };

                foreach (var helper in helpers)
                {
                    // These children have IsHelper left false, so Collapse emits them as dotted
                    // paths such as Host.Tags.FirstItem.
                    children.Add(new TemplateVariableNode
                    {
                        Name = helper,
                        IsDataNode = true,
                        Children = Enumerable.Empty<TemplateVariableNode>()
                    });
                }
            }
            else
            {
                // Types not listed above, such as numbers, land here; a type with no public
                // instance properties becomes a non-data node without children and contributes no
                // names.
                var subNodes = new List<TemplateVariableNode>();
                currentNode = new TemplateVariableNode
                {
                    Name = name,
                    IsDataNode = false,
                    Children = subNodes
                };
                // Properties marked JsonIgnore are skipped, and grouping by name keeps only the
                // first property of each name before recursing.
                foreach (var subNode in objectType.GetTypeInfo().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                    .Where(x => !x.IsDefined(typeof(JsonIgnoreAttribute)))
                    .GroupBy(x => x.Name)
                    .ToDictionary(x => x.First().Name, x => x.First().PropertyType))
                {
                    var node = BuildTemplateVariableTree(subNode.Value, subNode.Key);
                    if (node != null)
                    {
                        subNodes.Add(node);
                    }
                }
            }

            return currentNode;
        }

        /// <summary>
        /// Each top-level property of the context type becomes a root node, and the collapsed names
        /// of all roots are concatenated in property order.
        /// </summary>
        private IEnumerable<string> BuildTemplateVariableList(Type contextType)
        {
            var listCandidates = contextType.GetTypeInfo().GetProperties()
                .Where(x => !x.IsDefined(typeof (JsonIgnoreAttribute)))
                .ToDictionary(x => x.Name, x => x.PropertyType);

            var result = new List<string>();
            foreach (var listCandidate in listCandidates)
            {
                TemplateVariableNode node = BuildTemplateVariableTree(listCandidate.Value, listCandidate.Key);
                if (node != null)
                {
                    result.AddRange(node.Collapse());
                }
            }

            return result;
        }

        /// <summary>
        /// Equality used by Distinct on attach tokens: same tag name and same params text.
        /// </summary>
        private class AttachTokenComparer : IEqualityComparer<AttachToken>
        {
            private string CollapseParams(Dictionary<string, object> dict)
            {
                // Joins entries in dictionary order as "key:value", so the same params written in
                // a different key order compare as different.
                return string.Join(",", dict.Select(p => p.Key + ":" + p.Value));
            }

            public bool Equals(AttachToken x, AttachToken y)
            {
                if (x.Token.Is(y.Token))
                {
                    return CollapseParams(x.Params).Is(CollapseParams(y.Params));
                }
                return false;
            }

            public int GetHashCode(AttachToken obj)
            {
                // Every token hashes to 0, so Distinct compares every pair through Equals.
                return 0;
            }
        }
    }
}
