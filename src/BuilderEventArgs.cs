/*
 * Hosts a LiteHtml-rendered page in a WPF ScrollViewer and stands a native WPF control in for each
 * HTML form control on the page. The constructor builds the container, the WindowSerializer page
 * and the panel. It then hooks page events, so each ControlHtmlElement the page reports goes to
 * OnControlCreated. That method picks a factory, and the factory builds the matching WPF control
 * and calls AttachControl, which keeps position, size, focus, enabled state, tooltip and value in
 * sync both ways. ReduceMethod runs script through the page and, when a setting is on, reports
 * output and failures to one static debug window. The nested PlaceholderTextBox shows gray
 * placeholder text while its value is empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ActiproSoftware.Windows.Themes;
using Jint.Runtime.Debugger;
using LiteHtmlSharp.Wpf;
using Newtonsoft.Json.Linq;
using IxdaRex.WPF;
using Seldevel.ScriptedDOMPage;


namespace IxdaRex
{
	/// <summary>
	///     A class that wraps around an <see cref="WindowSerializer"/> and gives you Windows-specific support (e.g. it knows what a WPF <see cref="FrameworkElement"/> is).
	/// </summary>
	public class BuilderEventArgs : NetworkLoader
	{
		#region Private Fields

		/// <summary>
		/// Panel that renders the document and hosts the child controls; CreatePanel replaces it,
		/// and InvokeOnUiThread uses its Dispatcher.
		/// </summary>
		LiteHtmlPanel htmlPanel;
		WindowSerializer page;
		/// <summary>
		/// Used by ReduceMethod as the page's script source, but only while the page has none.
		/// </summary>
		public LineLayout bnm;
		System.Windows.Controls.ScrollViewer scrollViewer;
		string masterCss;
		IResourceLoader resourceLoader;
		WpfContainer container;
		/// <summary>
		/// Static, so one debug window is shared by every instance in the process and is created at
		/// most once.
		/// </summary>
		static MemoryLoader debugWindow;
		/// <summary>
		/// Attached controls keyed by LiteHtmlTagIdent; AttachControl adds entries and
		/// RemovedFromDom removes them, and Dictionary.Add throws if the same ident is attached
		/// twice.
		/// </summary>
		Dictionary<int, FrameworkElement> controls = new Dictionary<int, FrameworkElement>();

		#endregion

		#region Public Constructors

		public BuilderEventArgs(System.Windows.Controls.ScrollViewer scrollViewer, string masterCss, IResourceLoader resourceLoader)
		{
			this.scrollViewer = scrollViewer;
			this.masterCss = masterCss;
			this.resourceLoader = resourceLoader;
			container = new WpfContainer(masterCss, resourceLoader);
			// The page gets InvokeOnUiThread so it can run its work on the panel's dispatcher
			// thread.
			page = new WindowSerializer(container,InvokeOnUiThread);

			// Scripts are loaded through the resource loader when one is given; otherwise
			// VectorLoader.keywordsList is the source.
			if(resourceLoader != null)
			{
				page.GetScriptSource = url => resourceLoader.GetResourceString(url);
			}
			else
			{
				page.GetScriptSource = VectorLoader.keywordsList;
			}

			// Every control element the page reports is turned into a WPF control by
			// OnControlCreated.
			page.UpdateMemory += OnControlCreated;
			page.LiteHtmlContainer.AnchorClicked += OnAnchorClicked;

			CreatePanel();
		}

		#endregion

		#region Public Properties

		public WindowSerializer CleanGroup
		{
			get { return page; }
		}

		public ProcessProvider JSEngine
		{
			get { return page.JSEngine; }
			set { page.JSEngine = value; }
		}

		public LiteHtmlSharp.Container LiteHtmlContainer
		{
			get { return page.LiteHtmlContainer; }
		}

		/// <summary>
		/// Reads and writes the panel container's default font name, so the panel must exist; the
		/// constructor creates it.
		/// </summary>
		public string RegisterOutline
		{
			get
			{
				return htmlPanel.Container.DefaultFontName;
			}
			set
			{
				htmlPanel.Container.DefaultFontName = value;
			}
		}

		/// <summary>
		/// Same as RegisterOutline, but for the default font size.
		/// </summary>
		public int FindTemplate
		{
			get
			{
				return htmlPanel.Container.DefaultFontSize;
			}
			set
			{
				htmlPanel.Container.DefaultFontSize = value;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Disposes any previous panel before making a new one over the same scroll viewer and
		/// container, then hooks the new document's layout requests.
		/// </summary>
		void CreatePanel()
		{
			if(htmlPanel != null)
			{
				htmlPanel.Dispose();
			}
			htmlPanel = new LiteHtmlPanel(scrollViewer, container, false);

			htmlPanel.Container.Document.ViewElementsNeedLayout += OnViewElementsNeedLayout;
		}

		void OnViewElementsNeedLayout()
		{
			// Layout requests from the document are forwarded to the page.
			page.LoadBitmap();
		}

		void OnAnchorClicked(string url)
		{
			// The URL is lowercased before the prefix test; only matching links are handed to
			// Process.Start, and any other anchor is ignored here.
			if(url.ToLower().StartsWith(ImageStream.ReduceMethod(894)))
			{
				System.Diagnostics.Process.Start(url);
			}
		}

		/// <summary>
		/// Runs the action synchronously: directly on the panel's thread, or through
		/// Dispatcher.Invoke, which blocks the caller until it finishes.
		/// </summary>
		void InvokeOnUiThread(Action action)
		{
			if(htmlPanel.Dispatcher.CheckAccess())
			{
				action();
			}
			else
			{
				htmlPanel.Dispatcher.Invoke(action);
			}
		}

		#endregion

		public void ReduceMethod(string source)
		{
			// The bnm fallback applies only when bnm is set and GetScriptSource is null at this
			// point.
			if(bnm != null)
			{
				if(page.GetScriptSource == null)
				{
					page.GetScriptSource = bnm;
				}
			}
			try
			{
				// The debug path runs only when FileService.BackdoorEnabled is true and the
				// boolean setting read by key is also true.
				if(FileService.BackdoorEnabled && FileService.ReduceMethod.Value<bool>(ImageStream.ReduceMethod(94034)))
				{
					if(debugWindow == null)
					{
						// Created only on the first debug run and kept afterwards in the static
						// field.
						debugWindow = MemoryLoader.SplitClient(ContextResolver.Value);

						var mainWindow = MainWindow.Instance;
						if(mainWindow != null)
						{
							// Closed must be subscribed on the main window's dispatcher thread, so
							// calls from other threads are marshalled; closing the main window
							// then shuts down the debug window's dispatcher.
							if(mainWindow.Dispatcher.Thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
							{
								mainWindow.Dispatcher.Invoke(() =>
								{
									mainWindow.Closed += (sender, e) => debugWindow.Dispatcher.InvokeShutdown();
								});
							}
							else
							{
								mainWindow.Closed += (sender, e) => debugWindow.Dispatcher.InvokeShutdown();
							}
						}
					}

					// Set on every run so the debug window follows this instance's current engine.
					debugWindow.JSEngine = JSEngine.JintEngine;
					// Removing before adding keeps exactly one OnScriptOutput subscription,
					// however many times ReduceMethod is called.
					page.ClearOutline -= OnScriptOutput;
					page.ClearOutline += OnScriptOutput;
				}

				page.ReduceMethod(source);
			}
			catch(Exception exception)
			{
				// When a debug window exists, the failure is shown there as a statement whose
				// start and end line are both JSEngine.LoadPackage, together with the exception
				// message, on the window's own thread.
				if(debugWindow != null)
				{
					var debugInformation = new DebugInformation();
					debugInformation.CurrentStatement = new Jint.Parser.Ast.Statement();
					debugInformation.CurrentStatement.Location = new Jint.Parser.Location();
					debugInformation.CurrentStatement.Location.Start.Line = JSEngine.LoadPackage;
					debugInformation.CurrentStatement.Location.End.Line = JSEngine.LoadPackage;

					debugWindow.Dispatcher.Invoke(() =>
					{
						debugWindow.LoadBitmap(debugInformation);
						debugWindow.DisconnectLine(exception.Message);
					});
				}
				// Rethrows the original exception with its stack, so callers still see the
				// failure.
				throw;
			}
		}

		void OnScriptOutput(string text)
		{
			if(debugWindow != null)
			{
				// Sends each script output line to the debug window with the engine and a fixed
				// label.
				debugWindow.ClearTemplate(JSEngine.JintEngine, ImageStream.ReduceMethod(94075), text);
			}
		}

		void OnControlCreated(ControlHtmlElement element)
		{
			// Probes run in order: text box, radio, checkbox, button, combo box, slider. The first
			// non-null result picks the factory and ends the search; an element that matches none
			// gets no control.
			if(MenuType.ReduceMethod(element) != null)
			{
				CreateTextBox(MenuType.ReduceMethod(element));
				return;
			}
			if(SelectionToken.ReduceMethod(element) != null)
			{
				CreateRadioButton(SelectionToken.ReduceMethod(element));
				return;
			}
			if(ConnectionLoader.ReduceMethod(element) != null)
			{
				CreateCheckBox(ConnectionLoader.ReduceMethod(element));
				return;
			}
			if(ViewLoader.ReduceMethod(element) != null)
			{
				CreateButton(ViewLoader.ReduceMethod(element));
				return;
			}
			if(RegistryManager.ReduceMethod(element) != null)
			{
				CreateComboBox(RegistryManager.ReduceMethod(element));
				return;
			}
			if(DeviceProvider.ReduceMethod(element) != null)
			{
				CreateSlider(DeviceProvider.ReduceMethod(element));
			}
		}

		void AttachControl(FrameworkElement control, ControlHtmlElement element)
		{
			control.Tag = element;

			// Position is applied as a render transform, so the control moves without a new WPF
			// layout pass.
			element.RenderedPositionChanged += (_, position) => control.RenderTransform = new TranslateTransform(position.X, position.Y);
			element.SizeChanged += (_, size) =>
			{
				// A width of zero or less keeps the previous width, but the height is always
				// taken; for example, size (0, 20) keeps the old width and sets the height to 20.
				control.Width = size.Width > 0 ? size.Width : control.Width;
				control.Height = size.Height;
			};
			// While control.GotFocus calls element.Focus this flag is true, so the GainedFocus
			// that follows does not call control.Focus again and focus does not bounce back and
			// forth.
			var settingFocus = false;
			element.GainedFocus += _ => {
				if(!settingFocus)
				{
					control.Focus();
				}
			};
			element.IsDisabledStateChanged += sender => control.IsEnabled = !sender.IsDisabled;
			// On removal from the DOM the control leaves both the panel and the dictionary.
			element.RemovedFromDom += _ =>
			{
				htmlPanel.RemoveChildControl(control);
				controls.Remove(element.LiteHtmlTagIdent);
			};
			control.GotFocus += (_, __) =>
			{
				settingFocus = true;
				try
				{
					element.Focus();
				}
				finally
				{
					settingFocus = false;
				}
			};
			control.LostFocus += (_, __) => element.Blur();

			// The starting size, enabled state and tooltip are copied only after the change
			// handlers above are attached.
			control.Width = element.Size.Width;
			control.Height = element.Size.Height;
			control.IsEnabled = !element.IsDisabled;
			// An empty or null title falls back to ToolbarAttribute.keywordsList.
			control.ToolTip = !string.IsNullOrEmpty(element.HtmlElement.Title) ? element.HtmlElement.Title : ToolbarAttribute.keywordsList;

			controls.Add(element.LiteHtmlTagIdent, control);
			htmlPanel.AddChildControl(control);

			// The tooltip is refreshed only when the changed attribute matches the key tested by
			// AspectTable.ReduceMethod.
			element.AttributeChanged += (_, htmlElement, attributeName) =>
			{
				if(AspectTable.ReduceMethod(attributeName, ImageStream.ReduceMethod(101692)))
				{
					control.ToolTip = string.IsNullOrEmpty(htmlElement.Title) ? ToolbarAttribute.keywordsList : htmlElement.Title;
				}
			};
		}

		void CreateTextBox(TextBoxControlHtmlElement element)
		{
			// One input type is shown as a PasswordBox; every other input type gets a
			// PlaceholderTextBox.
			if(AspectTable.ReduceMethod(element.InputType, ImageStream.ReduceMethod(85256)))
			{
				var passwordBox = new PasswordBox();
				AttachControl(passwordBox, element);
				element.TextChanged += (_, text) =>
				{
					if(ContextTree.ReduceMethod(passwordBox.Password, text))
					{
						passwordBox.Password = text;
					}
				};
				// Typing in the password box writes back to the element, which with the
				// TextChanged handler above gives two-way binding.
				passwordBox.PasswordChanged += (_, __) => element.Text = passwordBox.Password;
			}
			else
			{
				var textBox = new PlaceholderTextBox();
				AttachControl(textBox, element);
				element.TextChanged += (_, text) => textBox.Value = text;
				element.PlaceHolderChanged += (_, placeholder) => textBox.Placeholder = placeholder;
				// ValueChanged is subscribed before the first Value assignment below, because the
				// Value setter raises it directly.
				textBox.ValueChanged += () => element.Text = textBox.Value;
				textBox.Value = element.Text;
				textBox.Placeholder = element.Placeholder;

				// A text area accepts Enter, wraps lines and shows a vertical scrollbar only when
				// needed.
				if(element.IsTextArea)
				{
					textBox.AcceptsReturn = true;
					textBox.TextWrapping = System.Windows.TextWrapping.Wrap;
					textBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
				}
			}
		}

		void CreateButton(ButtonControlHtmlElement element)
		{
			var button = new System.Windows.Controls.Button();
			AttachControl(button, element);
			element.ValueChanged += (_, value) =>
			{
				button.Content = value;
			};
			// A WPF click is forwarded to the element's Click; the label follows the element's
			// ValueChanged.
			button.Click += (_, __) => element.Click();
			button.Content = element.Value;
		}

		void CreateComboBox(SelectControlHtmlElement element)
		{
			var control = new ComboBox();
			AttachControl(control, element);

			// True while the items are rebuilt, so the SelectionChanged events raised by Clear and
			// Add are not written back to the element's selected index.
			var updatingOptions = false;
			Action updateOptions = delegate
			{
				updatingOptions = true;
				control.Items.Clear();
				foreach(var option in element.GetOptions())
				{
					control.Items.Add(new System.Windows.Controls.ComboBoxItem
					{
						Content = option.Text,
						IsEnabled = !option.Disabled,
						Tag = option.Value,
						IsSelected = option.Selected
					});
				}

				// After a rebuild the selection and editability are taken from the element again.
				control.SelectedIndex = element.SelectedOptionIndex;
				control.IsEditable = element.IsEditable;
				updatingOptions = false;
			};

			element.OptionsChanged += (_) =>
			{
				updateOptions();
			};

			element.SelectedIndexChanged += (_) => control.SelectedIndex = element.SelectedOptionIndex;

			// Items are built at once only if the element already has options; later changes come
			// through OptionsChanged.
			if(element.OptionCount > 0)
			{
				updateOptions();
			}

			control.SelectionChanged += (_, __) =>
			{
				if(!updatingOptions)
				{
					element.SelectedOptionIndex = control.SelectedIndex;
				}
			};

			// TextBoxBase.TextChangedEvent bubbles up from the editable combo box's inner text
			// box, so typed text reaches element.Text.
			control.AddHandler(System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent, new System.Windows.Controls.TextChangedEventHandler((_, __) => element.Text = control.Text));

			element.TextChanged += (_, text) => control.Text = text;

			// The starting state is applied after all handlers are in place.
			control.SelectedIndex = element.SelectedOptionIndex;
			control.IsEditable = element.IsEditable;
			control.Text = element.Text;
		}

		void CreateRadioButton(RadioControlHtmlElement element)
		{
			var control = new System.Windows.Controls.RadioButton();
			AttachControl(control, element);
			element.IsCheckedStateChanged += sender => control.IsChecked = sender.IsChecked;
			control.Checked += (_, __) => element.IsChecked = control.IsChecked.Value;
			control.Unchecked += (_, __) => element.IsChecked = control.IsChecked.Value;
			// Sharing the element's GroupName lets WPF uncheck the other radio buttons in the
			// group, and those Unchecked events update their elements.
			control.GroupName = element.GroupName;
			control.IsChecked = element.IsChecked;
			// The label comes from an attribute and is read again when the matching attribute
			// changes.
			control.Content = element.HtmlElement.GetAttribute(ImageStream.ReduceMethod(94126));
			element.AttributeChanged += (sender, htmlElement, attributeName) =>
			{
				if(AspectTable.ReduceMethod(attributeName, ImageStream.ReduceMethod(165721)))
				{
					control.Content = htmlElement.GetAttribute(ImageStream.ReduceMethod(94126));
				}

				if(AspectTable.ReduceMethod(attributeName, ImageStream.ReduceMethod(84749)))
				{
					// When the second watched attribute changes, the sender's checked state is
					// copied from the changed element's state.
					SelectionEditorDeviceStream.ReduceMethod(sender).IsChecked = DirectoryDesigner.ReduceMethod(htmlElement).IsChecked;
				}
			};
		}

		void CreateCheckBox(CheckableControlHtmlElement element)
		{
			var checkbox = new System.Windows.Controls.CheckBox();
			var label = new System.Windows.Controls.TextBlock();
			label.Text = element.HtmlElement.GetAttribute(ImageStream.ReduceMethod(94126));
			// A TextBlock is the content so the label text can be replaced later without
			// rebuilding the checkbox.
			checkbox.Content = label;
			AttachControl(checkbox, element);
			element.IsCheckedStateChanged += sender => checkbox.IsChecked = sender.IsChecked;
			// Both Checked and Unchecked push IsChecked.Value, so the element follows either
			// change.
			checkbox.Checked += (_, __) => element.IsChecked = checkbox.IsChecked.Value;
			checkbox.Unchecked += (_, __) => element.IsChecked = checkbox.IsChecked.Value;
			checkbox.IsChecked = element.IsChecked;
			element.AttributeChanged += (_, htmlElement, attributeName) =>
			{
				if(AspectTable.ReduceMethod(attributeName, ImageStream.ReduceMethod(165721)))
				{
					label.Text = htmlElement.GetAttribute(ImageStream.ReduceMethod(94126));
				}
			};
		}

		void CreateSlider(RangeControlHtmlElement element)
		{
			// Snapping to ticks makes the value move in Step increments; for example, Min 0, Max
			// 10 and Step 2 allow 0, 2, 4, 6, 8 and 10.
			var slider = new System.Windows.Controls.Slider { IsSnapToTickEnabled = true };
			AttachControl(slider, element);
			element.ValueChanged += (_, value) => slider.Value = value;
			element.MinChanged += (_, value) => slider.Minimum = value;
			element.MaxChanged += (_, value) => slider.Maximum = value;
			element.StepChanged += (_, value) => slider.TickFrequency = value;
			slider.Minimum = element.Min;
			slider.Maximum = element.Max;
			slider.TickFrequency = element.Step;
			slider.Value = element.Value;
			// Subscribed last so the starting assignments above do not write back; the double
			// value is cast to float for the element.
			slider.ValueChanged += (_, __) => element.Value = (float) slider.Value;
		}

		#region Public Methods

		/// <summary>
		/// Forwards to the page through its NetworkLoader type.
		/// </summary>
		public void UncheckGroup()
		{
			((NetworkLoader) page).UncheckGroup();
		}

		#endregion

		/// <summary>
		///     A custom <see cref="TextBox" /> with support for placeholders.
		/// </summary>
		class PlaceholderTextBox : TextBox
		{
			#region Private Fields

			string placeholder;

			/// <summary>
			/// The real content. Text can differ, because it shows the placeholder while
			/// showingPlaceholder is true.
			/// </summary>
			string currentValue;

			Brush defaultForeground;
			bool showingPlaceholder;

			#endregion

			#region Static Constructors

			static PlaceholderTextBox()
			{
				// Points the default style key at the shared TextBox base style, so this subclass
				// is themed like a plain TextBox.
				DefaultStyleKeyProperty.OverrideMetadata(typeof(PlaceholderTextBox),
					new FrameworkPropertyMetadata(SharedResourceKeys.TextBoxBaseStyleKey));
			}

			#endregion

			#region Public Constructors

			public PlaceholderTextBox()
			{
				//set the brush
				defaultForeground = Foreground;

				TextChanged += PlaceholderTextBox_TextChanged;

				GotFocus += PlaceholderTextBox_GotFocus;
				LostFocus += PlaceholderTextBox_LostFocus;
			}

			#endregion

			#region Public Properties

			/// <summary>
			///     Gets or sets the text to display when this text entry is empty.
			/// </summary>
			public string Placeholder
			{
				get { return placeholder; }
				set
				{
					// The new placeholder is displayed at once only while the placeholder is being
					// shown.
					if(ContextTree.ReduceMethod(placeholder, value))
					{
						placeholder = value;
						if(showingPlaceholder)
						{
							Text = placeholder;
						}
					}
				}
			}

			public string Value
			{
				get { return currentValue; }
				set
				{
					// Empty values are always accepted, so clearing switches the box back to the
					// placeholder; for example, Value "" with placeholder "Name" shows gray "Name"
					// and sets showingPlaceholder.
					if(ContextTree.ReduceMethod(currentValue, value) || string.IsNullOrEmpty(value))
					{
						currentValue = value;
						if(!string.IsNullOrEmpty(Value) || ContextTree.ReduceMethod(Value, Placeholder))
						{
							showingPlaceholder = false;
							Text = Value;
							Foreground = defaultForeground;
						}
						else
						{
							showingPlaceholder = true;
							Foreground = Brushes.Gray;
							Text = placeholder;
						}

						// Raised in both branches, whether the value or the placeholder ends up
						// displayed.
						ValueChanged();
					}
				}
			}

			public event Action ValueChanged;

			#endregion

			#region Private Methods

			void PlaceholderTextBox_TextChanged(object sender, TextChangedEventArgs e)
			{
				// While the placeholder is shown, changes to Text are placeholder text, not user
				// input, and are not copied into Value.
				if(!showingPlaceholder)
				{
					Value = Text;
				}
			}

			void PlaceholderTextBox_LostFocus(object sender, RoutedEventArgs e)
			{
				//if we're empty, put placeholder text in and style
				if(string.IsNullOrEmpty(Value))
				{
					showingPlaceholder = true;
					Foreground = Brushes.Gray;
					Text = Placeholder;
				}
				else
				{
					showingPlaceholder = false;
					Foreground = defaultForeground;
				}
			}

			void PlaceholderTextBox_GotFocus(object sender, RoutedEventArgs e)
			{
				//since empty with placeholder text isn't actually empty, switch it out and black it up
				showingPlaceholder = false;
				Foreground = defaultForeground;
				Text = Value;
			}

			#endregion
		}
	}
}
