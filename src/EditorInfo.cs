/*
 * Carries an editor screen's response: its HTML, a traits string, the meta-mode settings and a
 * dynamic working state, the last two held both as objects and as strings. BeforeSerialize writes
 * the string forms from the objects, and AfterDeserialize rebuilds the objects from the strings. A
 * sender therefore calls the first before transfer and a receiver the second after it, since the
 * property setters do not keep the two forms in step. HTML and SerializedTraits pass through
 * unchanged.
 */
namespace IxdaRex
{
    using MetaUI;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Dynamic;

    [Remoting.ConstructClass(Remoting.ConstructType.All)]
    public class EditorInfo : ScreenService.IScreenResponse
    {
        private string html;
        private string serializedTraits;
        private string serializedEditableSettings;
        private MetaSettings editableSettings;
        private string serializedWorkingStateData;
        private ExpandoObject workingStateData;

        /// <summary>
        ///     The HTML to be rendered as screen.
        /// </summary>
        public string HTML
        {
            get { return html; }
            set { html = value; }
        }

        /// <summary>
        ///     The serialized traits.
        /// </summary>
        public string SerializedTraits
        {
            get { return serializedTraits; }
            set { serializedTraits = value; }
        }

        /// <summary>
        ///     The serialized content of the <see cref="EditableSettings" />.
        /// </summary>
        public string SerializedEditableSettings
        {
            get { return serializedEditableSettings; }
            set { serializedEditableSettings = value; }
        }

        /// <summary>
        ///     The settings editable in meta mode.
        /// </summary>
        public MetaSettings EditableSettings
        {
            get { return editableSettings; }
            set { editableSettings = value; }
        }

        /// <summary>
        ///     The serialized content of the <see cref="WorkingStateData" />.
        /// </summary>
        public string SerializedWorkingStateData
        {
            get { return serializedWorkingStateData; }
            set { serializedWorkingStateData = value; }
        }

        /// <summary>
        ///     The working state of the editor.
        /// </summary>
        public ExpandoObject WorkingStateData
        {
            get { return workingStateData; }
            set { workingStateData = value; }
        }

        /// <summary>
        /// Overwrites both string forms from the current objects; a null object becomes an empty
        /// string, so no stale serialized text from an earlier call survives.
        /// </summary>
        public void BeforeSerialize()
        {
            if (WorkingStateData != null)
                SerializedWorkingStateData = JsonConvert.SerializeObject(WorkingStateData, new ExpandoObjectConverter());
            else
                SerializedWorkingStateData = string.Empty;

            if (EditableSettings != null)
                SerializedEditableSettings = EditableSettings.Serialize(false);
            else
                SerializedEditableSettings = string.Empty;
        }

        /// <summary>
        /// Mirrors BeforeSerialize: null and empty strings both yield a null object, so a null
        /// WorkingStateData sent as an empty string arrives as null again.
        /// </summary>
        public void AfterDeserialize()
        {
            // With ExpandoObjectConverter, nested JSON objects are read back as ExpandoObject and
            // arrays as lists rather than as Json.NET token types, so the dynamic data keeps its
            // shape.
            if (!string.IsNullOrEmpty(SerializedWorkingStateData))
                WorkingStateData = JsonConvert.DeserializeObject<ExpandoObject>(SerializedWorkingStateData, new ExpandoObjectConverter());
            else
                WorkingStateData = null;

            if (!string.IsNullOrEmpty(SerializedEditableSettings))
                EditableSettings = MetaSettings.Deserialize(SerializedEditableSettings);
            else
                EditableSettings = null;
        }
    }
}
