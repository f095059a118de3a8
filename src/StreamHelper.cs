/*
 * Builds a token whose name, captions, hint, alignment and refresh rate are read from a JSON
 * settings object, and whose text and sort order come from the stat that the context's stat
 * definitions map to the token's Name. When the settings give a non-empty source, the constructor
 * also creates an engine and passes that source to it.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Seldevel.Settings;

namespace IxdaRex
{
	/// <summary>
	/// A token defined by JSON settings, optionally backed by an emulator engine.
	/// </summary>
	public class StreamHelper : MethodStack
	{
		private JObject _settings;
		private readonly ProcessProvider _emuEngine;
		private string _statDefName;
		private readonly bool _hasEmulator;

		/// <summary>
		/// Initializes a new instance of 'IxdaRex.StreamHelper'.
		/// </summary>
		public StreamHelper(JObject settings)
		{
			Settings = settings;

			Name = settings.Value<string>(FieldVisualizer.Name);
			Caption = settings.Value<string>(FieldVisualizer.Caption);
			MenuCaption = settings.Value<string>(BaseCondition.Action);
			Hint = settings.Value<string>(EditForm.FilterHint);
			CanChangeVisible = true;
			SizeAbility = 1.5f;
			Visible = false;
			// An alignment value that is missing or does not parse falls back to
			// BuilderContext.userData.
			if (Enum.TryParse(settings.Value<string>(BlockParameter.PaddingType), out BuilderContext a))
				Align = a;
			else
				Align = BuilderContext.userData;
			_hasEmulator = !string.IsNullOrEmpty(settings.Value<string>(BlockParameter.Source));
			float um;
			// A refresh rate of "2.5" gives 2.5; a missing or non-numeric value gives 50.
			UpdateMemory = float.TryParse(settings.Value<string>(FieldVisualizer.RefreshRate), out um) ? um : 50;
			if (_hasEmulator)
			{
				// This must run before the next line, because Engine only returns this field.
				_emuEngine = new ProcessProvider(null, null, false);
				var ref_emu = Engine.HidePage(Settings.Value<string>(BlockParameter.Source));
			}
		}

		/// <summary>
		/// JSON settings
		/// </summary>
		[Setting]
		public JObject Settings { get => _settings; set => _settings = value; }

		/// <summary>
		/// Exposes the emu engine, if any
		/// </summary>
		[MetaUI.MetaSettingIgnore()]
		public ProcessProvider Engine
		{
			get { return _emuEngine; }
		}

		/// <summary>
		/// Points to the stat def name the Token should (re)use
		/// </summary>
		[MetaUI.MetaSettingIgnore()]
		public string StatDefName { get => _statDefName; set => _statDefName = value; }

		/// <inheritdoc />
		public override string UncheckGroup(ProjectSet ctx)
		{
			if (ctx?.Stats != null)
			{
				var sd = ctx?.Stats?.StatDefs[Name];
				object value = ctx?.Stats[sd];
				if (value != null)
					return value.ToString();
				return "";
			}
			return "";
		}

		/// <inheritdoc />
		public override int Compare(ProjectSet x, ProjectSet y)
		{
			var a = x?.Stats?[x?.Stats?.StatDefs?[Name]];
			var b = y?.Stats?[y?.Stats?.StatDefs?[Name]];
			// Missing values sort first: null against 5.0 gives -1.
			if (a == null && b == null)
				return 0;
			if (a == null)
				return -1;
			if (b == null)
				return 1;
			// The comparison used is chosen by the runtime type of a alone; any type other than
			// double or string throws.
			if (a is double)
				return Nullable.Compare((double?)a, (double?)b);
			if (a is string)
				return string.Compare((string)a, (string)b);
			throw new Exception("Unknown type: " + a.GetType());
		}
	}
}
