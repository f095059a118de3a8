/*
 * Connects an HTML page to a LiteHtml container and a script engine. The page string is parsed
 * with AngleSharp into a DOM, and each form element found gets a ControlHtmlElement stored under
 * an integer ident. Mutation observers keep that map in step as nodes are added or removed or
 * attributes change, running through the dispatcher when one is given. Scripts run in the engine
 * with lookup functions bound back to this class, then the DOM's outer HTML is rendered by the
 * container. The container's element callbacks look up the matching control by the same ident, and
 * control clicks and changes run their expressions in the engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using AngleSharp;
using AngleSharp.Browser;
using AngleSharp.Common;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using LiteHtmlSharp;
using IxdaRex;
using Seldevel.ScriptedDOMPage;
#pragma warning disable 67

namespace IxdaRex
{
	/// <summary>
	/// Holds one applied page at a time in appliedDOM; controls lives only as long as that page and
	/// is emptied when the next one is applied.
	/// </summary>
	public class WindowSerializer : NetworkLoader
	{
		public const string keywordsList = "data-control-ident";
		private Container liteHtmlContainer;
		/// <summary>
		/// Keyed by each control's LiteHtmlTagIdent; the same number is read back with int.Parse
		/// from the element attribute named by ImageStream.ReduceMethod(86121) in FindControl,
		/// RemoveControls, ProcessMutations and CreateElement.
		/// </summary>
		private readonly Dictionary<int, ControlHtmlElement> controls = new Dictionary<int, ControlHtmlElement>();
		private ProcessProvider jsEngine;
		private HtmlParser htmlParser;
		private IHtmlDocument appliedDOM;
		private LineLayout scriptSource;
		private ConditionProvider dispatcher;
		/// <summary>
		/// Called without a null check by InvokeFirstCallback, as bki and versionLength are by the
		/// next two Invoke methods, so each must be assigned before its Invoke method runs.
		/// </summary>
		public Action bkh;
		public Action bki;
		public Action versionLength;

		/// <summary>
		/// Raised from AddControl once a new control is registered.
		/// </summary>
		public event Action<ControlHtmlElement> UpdateMemory;

		/// <summary>
		/// Raised from CreateElement when the container builds an element that carries a known
		/// control ident.
		/// </summary>
		public event Action<ControlHtmlElement> LoadPackage;

		public event Action<string> ClearOutline;

		public event Action ClearTemplate;

		public event Action<string> IncreaseActivity;

		public event Action<string> UnregisterView;

		public Container LiteHtmlContainer
		{
			get
			{
				return this.liteHtmlContainer;
			}
			private set
			{
				this.liteHtmlContainer = value;
			}
		}
		public ProcessProvider JSEngine
		{
			get
			{
				return this.jsEngine;
			}
			set
			{
				this.jsEngine = value;
			}
		}
		public LineLayout GetScriptSource
		{
			get
			{
				return this.scriptSource;
			}
			set
			{
				this.scriptSource = value;
			}
		}

		private static IEnumerable<Tuple<string, Encoding>> GetEncodings()
		{
			foreach (EncodingInfo encodingInfo in Encoding.GetEncodings())
			{
				yield return Tuple.Create<string, Encoding>(encodingInfo.Name, encodingInfo.GetEncoding());
			}
		}

		/// <summary>
		/// Hooks the container's element and anchor callbacks to this instance and builds a parser
		/// whose browsing context uses SynchronousEventLoop, so work the context queues runs at
		/// once instead of waiting for a loop to spin.
		/// </summary>
		public WindowSerializer(Container container, ConditionProvider dispatcher)
		{
			this.LiteHtmlContainer = container;
			this.dispatcher = dispatcher;
			this.LiteHtmlContainer.ShouldCreateElementCallback = new ShouldCreateElementDelegate(this.ShouldCreateElement);
			this.LiteHtmlContainer.CreateElementCallback = new CreateElementDelegate(this.CreateElement);
			this.LiteHtmlContainer.AnchorClicked += new Action<string>(this.OnAnchorClicked);
			this.htmlParser = new HtmlParser(new HtmlParserOptions(), BrowsingContext.New(Configuration.Default.With<IEventLoop>((IBrowsingContext _) => new WindowSerializer.SynchronousEventLoop())));
		}
		/// <summary>
		/// Runs a script carried in an anchor URL that starts with a fixed prefix; other URLs are
		/// ignored.
		/// </summary>
		private void OnAnchorClicked(string url)
		{
			if (url.StartsWith(ImageStream.ReduceMethod(85422)))
			{
				string[] separators = TreeNodeQueue.ReduceMethod(1);
				separators[0] = ImageStream.ReduceMethod(85422);
				// Splitting on the prefix, at most two parts, drops the empty text before the
				// prefix. For prefix + "f()" the split gives "" and "f()", and only "f()" remains
				// at [0].
				string script = url.Split(separators, 2, StringSplitOptions.RemoveEmptyEntries)[0];
				this.JSEngine.EngineName = PackageConverter.ReduceMethod(ImageStream.ReduceMethod(85445), url);
				this.JSEngine.HidePage(script);
			}
		}
		/// <summary>
		/// Copies each control's position and size from the container's laid-out document, found by
		/// LiteHtmlTagIdent; a control with no element info keeps its old rect, so this is only
		/// useful after rendering.
		/// </summary>
		public void LoadBitmap()
		{
			foreach (ControlHtmlElement controlHtmlElement in this.controls.Values)
			{
				ElementInfo elementInfo = this.LiteHtmlContainer.Document.GetElementInfo(controlHtmlElement.LiteHtmlTagIdent);
				if (elementInfo != null)
				{
					controlHtmlElement.SetRect(elementInfo.PosX, elementInfo.PosY, elementInfo.Width, elementInfo.Height);
				}
			}
		}
		/// <summary>
		/// Builds a fresh engine from five types taken from runtime handles. ReduceMethod and the
		/// click and change handlers use JSEngine, so it must be set here or through the property
		/// before a page is applied.
		/// </summary>
		public void UncheckGroup()
		{
			Type[] types = XmlFileDictionary.ReduceMethod(5);
			types[0] = Type.GetTypeFromHandle(PageToken.ReduceMethod());
			types[1] = Type.GetTypeFromHandle(IconCollection.ReduceMethod());
			types[2] = Type.GetTypeFromHandle(StreamManager.ReduceMethod());
			types[3] = Type.GetTypeFromHandle(CommandSerializer.ReduceMethod());
			types[4] = Type.GetTypeFromHandle(PartitionFactory.ReduceMethod());
			this.JSEngine = new ProcessProvider(null, types, false);
			this.JSEngine.EngineName = ImageStream.ReduceMethod(85476);
		}
		/// <summary>
		/// Applies a page: the last page's controls are dropped, the HTML is parsed, a control is
		/// made for each form element (and for each one added later, through the observer), the
		/// page's functions are handed to the engine, its scripts run in document order (a script
		/// with a source is fetched through GetScriptSource), and the page is rendered.
		/// </summary>
		public void ReduceMethod(string source)
		{
			// Drops the controls of the previous page before the new DOM replaces it.
			this.RemoveAllControls();
			this.appliedDOM = this.htmlParser.ParseDocument(source);
			// Watches child-list changes across the whole document subtree, so nodes inserted or
			// removed by scripts get or lose controls.
			new MutationObserver(new MutationCallback(this.OnMutations))
				.Connect(this.appliedDOM.DocumentElement, true, true, null, null, null, null, null);
			this.AddControls(this.appliedDOM.DocumentElement);
			// Binds the lookup functions into the engine again on every page, so they work against
			// the DOM just parsed.
			this.JSEngine.ReduceMethod("GetControlById", new Func<string, ControlHtmlElement>(this.GetControlById))
				.ReduceMethod("QuerySelectorControl", new Func<string, ControlHtmlElement>(this.QuerySelectorControl))
				.ReduceMethod("QuerySelectorAllControls", new Func<string, ControlHtmlElement[]>(this.QuerySelectorAllControls))
				.ReduceMethod("QuerySelectorAll", new Func<string, IElement[]>(this.QuerySelectorAll))
				.ReduceMethod("AppendHtmlAndFindControl", new Func<IElement, string, ControlHtmlElement>(this.AppendHtmlAndFindControl));
			// The script list is taken as an array before any script runs, so script elements that
			// running scripts insert are not executed here.
			foreach (IElement script in this.QuerySelectorAll("script"))
			{
				string src = script.GetAttribute("src");
				this.JSEngine.EngineName = src ?? "script";
				// A script with a src runs the text returned by GetScriptSource; when
				// GetScriptSource is null, its inline text runs instead.
				this.JSEngine.HidePage(src != null && this.GetScriptSource != null ? this.GetScriptSource(src) : script.TextContent);
			}
			this.SplitClient();
		}
		/// <summary>
		/// Renders the current DOM's outer HTML, so edits made by scripts show; it needs a page to
		/// have been applied first.
		/// </summary>
		public void SplitClient()
		{
			this.LiteHtmlContainer.Render(this.appliedDOM.DocumentElement.OuterHtml);
		}
		private void RemoveAllControls()
		{
			// With no page applied yet there are no controls to drop.
			if (this.appliedDOM != null)
			{
				foreach (ControlHtmlElement controlHtmlElement in this.controls.Values)
				{
					controlHtmlElement.TriggerRemovedFromDom();
				}
				this.controls.Clear();
			}
		}
		/// <summary>
		/// Parses the fragment in the context of parent and appends each node in order; the
		/// appended nodes reach the document observer, which registers their controls.
		/// </summary>
		private INode[] AppendHtml(IElement parent, string html)
		{
			INode[] nodes = this.htmlParser.ParseFragment(html, parent).ToArray<INode>();
			foreach (INode child in nodes)
			{
				parent.AppendChild(child);
			}
			return nodes;
		}

		/// <summary>
		/// Searches depth-first, checking the node itself before its children in order, and returns
		/// the first element whose ident maps to a registered control, or null. An element that
		/// carries an ident with no control falls through to its children.
		/// </summary>
		private ControlHtmlElement FindControl(INode node)
		{
			IHtmlElement htmlElement = WindowDictionary.ReduceMethod(node);
			if (htmlElement != null)
			{
				if (htmlElement.HasAttribute(ImageStream.ReduceMethod(86121)))
				{
					ControlHtmlElement result;
					if (this.controls.TryGetValue(int.Parse(htmlElement.GetAttribute(ImageStream.ReduceMethod(86121))), out result))
					{
						return result;
					}
				}
			}
			return node.ChildNodes
				.Select((INode child) => this.FindControl(child))
				.FirstOrDefault((ControlHtmlElement element) => element != null);
		}

		/// <summary>
		/// Returns the first control found among the appended nodes; a control is found only once
		/// the mutation records for those nodes have been processed and the control registered.
		/// </summary>
		private ControlHtmlElement AppendHtmlAndFindControl(IElement parent, string html)
		{
			return this.AppendHtml(parent, html)
				.Select((INode node) => this.FindControl(node))
				.FirstOrDefault((ControlHtmlElement element) => element != null);
		}

		/// <summary>
		/// With a dispatcher the records are handed over to it inside an action; without one they
		/// are processed on the calling thread.
		/// </summary>
		private void OnMutations(IMutationRecord[] records, MutationObserver observer)
		{
			if (this.dispatcher == null)
			{
				this.ProcessMutations(records, observer);
				return;
			}
			this.dispatcher(new Action(() => this.ProcessMutations(records, observer)));
		}

		/// <summary>
		/// Walks the whole subtree and offers every HTML element to AddControl, which ignores
		/// elements that make no control.
		/// </summary>
		private void AddControls(INode node)
		{
			if (WindowDictionary.ReduceMethod(node) != null)
			{
				this.AddControl(WindowDictionary.ReduceMethod(node));
			}
			foreach (INode child in node.ChildNodes)
			{
				this.AddControls(child);
			}
		}

		/// <summary>
		/// Undoes AddControls for a removed subtree: each control found by ident is told it left
		/// the DOM and is dropped from the map.
		/// </summary>
		private void RemoveControls(INode node)
		{
			if (WindowDictionary.ReduceMethod(node) != null)
			{
				IHtmlElement htmlElement = WindowDictionary.ReduceMethod(node);
				if (htmlElement.HasAttribute(ImageStream.ReduceMethod(86121)))
				{
					ControlHtmlElement controlHtmlElement;
					if (this.controls.TryGetValue(int.Parse(htmlElement.GetAttribute(ImageStream.ReduceMethod(86121))), out controlHtmlElement))
					{
						controlHtmlElement.TriggerRemovedFromDom();
						this.controls.Remove(controlHtmlElement.LiteHtmlTagIdent);
					}
				}
			}
			foreach (INode child in node.ChildNodes)
			{
				this.RemoveControls(child);
			}
		}

		/// <summary>
		/// One record kind carries added and removed nodes; the other names a changed attribute on
		/// its target, which is passed to that element's control.
		/// </summary>
		private void ProcessMutations(IMutationRecord[] records, MutationObserver observer)
		{
			foreach (IMutationRecord mutationRecord in records)
			{
				if (AspectTable.ReduceMethod(mutationRecord.Type, ImageStream.ReduceMethod(84639)))
				{
					if (mutationRecord.Added != null)
					{
						foreach (INode added in mutationRecord.Added)
						{
							this.AddControls(added);
						}
					}
					if (mutationRecord.Removed != null)
					{
						foreach (INode removed in mutationRecord.Removed)
						{
							this.RemoveControls(removed);
						}
					}
				}
				else if (AspectTable.ReduceMethod(mutationRecord.Type, ImageStream.ReduceMethod(84540)))
				{
					IHtmlElement htmlElement = WindowDictionary.ReduceMethod(mutationRecord.Target);
					if (htmlElement != null)
					{
						if (htmlElement.HasAttribute(ImageStream.ReduceMethod(86121)))
						{
							ControlHtmlElement controlHtmlElement;
							if (this.controls.TryGetValue(int.Parse(htmlElement.GetAttribute(ImageStream.ReduceMethod(86121))), out controlHtmlElement))
							{
								controlHtmlElement.DoAttributeChanged(controlHtmlElement, htmlElement, mutationRecord.AttributeName);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Dictionary.Add throws ArgumentException if a control with the same LiteHtmlTagIdent is
		/// already registered.
		/// </summary>
		private void AddControl(IHtmlElement element)
		{
			ControlHtmlElement controlHtmlElement = this.CreateControl(element);
			if (controlHtmlElement != null)
			{
				controlHtmlElement.LiteHtmlContainer = this.LiteHtmlContainer;
				controlHtmlElement.Clicked += new Action<ControlHtmlElement>(this.OnControlClicked);
				controlHtmlElement.Changed += new Action<ControlHtmlElement>(this.OnControlChanged);
				this.controls.Add(controlHtmlElement.LiteHtmlTagIdent, controlHtmlElement);
				Action<ControlHtmlElement> action = this.UpdateMemory;
				if (action != null)
				{
					action(controlHtmlElement);
				}
				// A second observer on just this element watches attribute changes, limited to the
				// names in StreamTree.keywordsList, and feeds them to the same mutation path.
				new MutationObserver(new MutationCallback(this.OnMutations))
					.Connect(element, false, false, new bool?(true), null, null, null, StreamTree.keywordsList);
			}
		}
		/// <summary>
		/// Runs the control's change expression in the engine; an empty or null expression does
		/// nothing.
		/// </summary>
		private void OnControlChanged(ControlHtmlElement control)
		{
			if (!string.IsNullOrEmpty(control.OnChangeExpression))
			{
				this.JSEngine.EngineName = PackageConverter.ReduceMethod(control.ID, ImageStream.ReduceMethod(86158));
				this.JSEngine.HidePage(control.OnChangeExpression);
			}
		}
		private void OnControlClicked(ControlHtmlElement control)
		{
			if (!string.IsNullOrEmpty(control.OnClickExpression))
			{
				this.JSEngine.EngineName = PackageConverter.ReduceMethod(control.ID, ImageStream.ReduceMethod(86187));
				this.JSEngine.HidePage(control.OnClickExpression);
			}
		}
		/// <summary>
		/// Input elements are matched on a hash of their type string, and each hash match is
		/// checked again on the type string itself before a control is made. An input type that
		/// matches no branch gives null, and so no control. One branch throws ArgumentException
		/// instead. Other elements fall through three further checks to a text box, select or
		/// button control.
		/// </summary>
		private ControlHtmlElement CreateControl(IHtmlElement element)
		{
			if (ControlQueue.ReduceMethod(element) != null)
			{
				IHtmlInputElement htmlInputElement = ControlQueue.ReduceMethod(element);
				string inputType = htmlInputElement.Type;
				uint typeHash = ToolbarQueue.ReduceMethod(inputType);
				if (typeHash <= 1135768689U)
				{
					if (typeHash != 104373016U)
					{
						if (typeHash != 467038368U)
						{
							if (typeHash != 910909208U)
							{
								if (typeHash == 1135768689U)
								{
									if (AspectTable.ReduceMethod(inputType, ImageStream.ReduceMethod(85006)))
									{
										return new ButtonControlHtmlElement(htmlInputElement, this.dispatcher);
									}
								}
							}
							else if (AspectTable.ReduceMethod(inputType, ImageStream.ReduceMethod(85256)))
							{
								return new TextBoxControlHtmlElement(htmlInputElement, this.dispatcher);
							}
						}
						else if (AspectTable.ReduceMethod(inputType, ImageStream.ReduceMethod(85273)))
						{
							return new TextBoxControlHtmlElement(htmlInputElement, this.dispatcher);
						}
					}
					else if (AspectTable.ReduceMethod(inputType, ImageStream.ReduceMethod(84764)))
					{
						return new CheckableControlHtmlElement(htmlInputElement, this.dispatcher);
					}
				}
				else if (typeHash <= 2867484483U)
				{
					if (typeHash != 2324124615U)
					{
						if (typeHash == 2867484483U)
						{
							if (AspectTable.ReduceMethod(inputType, ImageStream.ReduceMethod(86216)))
							{
								throw new ArgumentException(ImageStream.ReduceMethod(86225));
							}
						}
					}
					else if (AspectTable.ReduceMethod(inputType, ImageStream.ReduceMethod(85286)))
					{
						return new TextBoxControlHtmlElement(htmlInputElement, this.dispatcher);
					}
				}
				else if (typeHash != 2923437748U)
				{
					if (typeHash != 3185987134U)
					{
						if (typeHash == 4208725202U)
						{
							if (AspectTable.ReduceMethod(inputType, ImageStream.ReduceMethod(85213)))
							{
								return new RangeControlHtmlElement(htmlInputElement, this.dispatcher);
							}
						}
					}
					else if (AspectTable.ReduceMethod(inputType, ImageStream.ReduceMethod(85247)))
					{
						return new TextBoxControlHtmlElement(htmlInputElement, this.dispatcher);
					}
				}
				else if (AspectTable.ReduceMethod(inputType, ImageStream.ReduceMethod(84781)))
				{
					return new RadioControlHtmlElement(htmlInputElement, this.dispatcher);
				}
				return null;
			}
			if (Aspect.ReduceMethod(element) != null)
			{
				return new TextBoxControlHtmlElement(element, this.dispatcher);
			}
			if (DriveDictionary.ReduceMethod(element) != null)
			{
				return new SelectControlHtmlElement(element, this.dispatcher);
			}
			if (PathOptions.ReduceMethod(element) != null)
			{
				return new ButtonControlHtmlElement(element, this.dispatcher);
			}
			return null;
		}
		/// <summary>
		/// The tag is lower-cased before it is compared with four values, so the check ignores
		/// case.
		/// </summary>
		private bool ShouldCreateElement(string tag)
		{
			string tagName = tag.ToLowerInvariant();
			return AspectTable.ReduceMethod(tagName, ImageStream.ReduceMethod(85982)) || AspectTable.ReduceMethod(tagName, ImageStream.ReduceMethod(85006)) || AspectTable.ReduceMethod(tagName, ImageStream.ReduceMethod(85993)) || AspectTable.ReduceMethod(tagName, ImageStream.ReduceMethod(84626));
		}
		/// <summary>
		/// Reads attributes as newline-separated name=value lines and stops at the first line whose
		/// lower-cased name matches the ident attribute. For a matching line with value 7 and a
		/// control under key 7, LoadPackage gets that control and 7 is returned. An ident with no
		/// control, or no ident line at all, gives 0.
		/// </summary>
		private int CreateElement(string tag, string attributes, ElementInfo elementInfo)
		{
			if (string.IsNullOrEmpty(attributes))
			{
				return 0;
			}
			char[] lineSeparators = DiskCollection.ReduceMethod(1);
			lineSeparators[0] = '\n';
			string[] lines = attributes.Split(lineSeparators);
			foreach (string line in lines)
			{
				char[] valueSeparators = DiskCollection.ReduceMethod(1);
				valueSeparators[0] = '=';
				// Lines without '=' are skipped; a value that itself contains '=' is cut at that
				// sign, and a value that is not a number makes int.Parse throw.
				string[] nameAndValue = line.Split(valueSeparators);
				if (nameAndValue.Length > 1)
				{
					if (AspectTable.ReduceMethod(nameAndValue[0].ToLower(), ImageStream.ReduceMethod(86121)))
					{
						int ident = int.Parse(nameAndValue[1]);
						ControlHtmlElement control;
						if (this.controls.TryGetValue(ident, out control))
						{
							Action<ControlHtmlElement> action = this.LoadPackage;
							if (action != null)
							{
								action(control);
							}
							return ident;
						}
						return 0;
					}
				}
			}
			return 0;
		}
		private void RaiseClearTemplate()
		{
			// The handler is copied to a local first, so a handler removed between the null check
			// and the call cannot cause a null invocation.
			Action action = this.ClearTemplate;
			if (action != null)
			{
				action();
				return;
			}
		}
		private void RaiseIncreaseActivity(string value)
		{
			Action<string> action = this.IncreaseActivity;
			if (action != null)
			{
				action(value);
			}
		}
		private void InvokeFirstCallback()
		{
			this.bkh();
		}
		private void InvokeSecondCallback()
		{
			this.bki();
		}
		private void InvokeThirdCallback()
		{
			this.versionLength();
		}
		private void RaiseUnregisterView(string value)
		{
			Action<string> action = this.UnregisterView;
			if (action != null)
			{
				action(value);
				return;
			}
		}
		/// <summary>
		/// Exposed to scripts; the results are copied into an array in document order.
		/// </summary>
		private IElement[] QuerySelectorAll(string selector)
		{
			return this.appliedDOM.QuerySelectorAll(selector).ToArray<IElement>();
		}
		/// <summary>
		/// Linear search; with duplicate IDs the first control the map yields wins.
		/// </summary>
		private ControlHtmlElement GetControlById(string id)
		{
			return this.controls.Values.FirstOrDefault((ControlHtmlElement element) => AspectTable.ReduceMethod(element.ID, id));
		}
		private ControlHtmlElement QuerySelectorControl(string selector)
		{
			IElement element = this.appliedDOM.QuerySelector(selector);
			return this.controls.Values.FirstOrDefault((ControlHtmlElement e) => e.HtmlElement == element);
		}
		/// <summary>
		/// Keeps document order and drops matched elements that have no control.
		/// </summary>
		private ControlHtmlElement[] QuerySelectorAllControls(string selector)
		{
			return this.appliedDOM.QuerySelectorAll(selector)
				.Select((IElement element) => this.GetControl(element))
				.Where((ControlHtmlElement element) => element != null)
				.ToArray<ControlHtmlElement>();
		}
		private ControlHtmlElement GetControl(IElement htmlElement)
		{
			return this.controls.Values.FirstOrDefault((ControlHtmlElement element) => element.HtmlElement == htmlElement);
		}
		/// <summary>
		/// True only when the marker's Position is greater than JSEngine.LoadPackage;
		/// CanInsertNodes applies the same test.
		/// </summary>
		private bool CanInsertHtml(WindowSerializer.ScriptMarker marker)
		{
			return marker.Position > this.JSEngine.LoadPackage;
		}
		private bool CanInsertNodes(WindowSerializer.ScriptMarker marker)
		{
			return marker.Position > this.JSEngine.LoadPackage;
		}
		/// <summary>
		/// Runs each queued action during the Enqueue call itself with CancellationToken.None.
		/// Nothing is ever left pending, so the cancel, shutdown and spin members have nothing to
		/// do.
		/// </summary>
		private class SynchronousEventLoop : IEventLoop
		{
			ICancellable IEventLoop.Enqueue(Action<CancellationToken> action, TaskPriority priority)
			{
				action(CancellationToken.None);
				return new WindowSerializer.SynchronousEventLoop.FinishedCancellable();
			}
			public void CancelAll()
			{
			}

			public void Shutdown()
			{
			}

			public void Spin()
			{
			}
			/// <summary>
			/// Returned for work that has already run, so it always reports completed and not
			/// running, and Cancel does nothing.
			/// </summary>
			private class FinishedCancellable : ICancellable
			{
				public bool IsCompleted
				{
					get
					{
						return true;
					}
				}

				public bool IsRunning
				{
					get
					{
						return false;
					}
				}

				public void Cancel()
				{
				}
			}
		}
		/// <summary>
		/// Pairs an element with an integer position that CanInsertHtml and CanInsertNodes compare
		/// against the engine's LoadPackage value.
		/// </summary>
		private class ScriptMarker
		{
			public int Position;
			public IElement Element;
		}
	}
}
