using MetaUI;
using ScreenService;
using System.Dynamic;

namespace IxdaRex
{
    /// <summary>
    /// Carries a screen request across the remoting boundary; the dynamic and settings members
    /// travel as JSON strings and are rebuilt on arrival.
    /// </summary>
    [Remoting.ConstructClass(Remoting.ConstructType.All)]
    public class ContextConverter : IScreenRequest
    {
        string _page;
        string _serializedEditableSettings;
        MetaSettings _editableSettings;
        string _serializedWorkingStateData;
        ExpandoObject _workingStateData = new ExpandoObject();
        string _serializedRequestParams;
        ExpandoObject _requestParams;

        public ContextConverter() { }

        public string Page { get => _page; set => _page = value; }

        public string SerializedEditableSettings { get => _serializedEditableSettings; set => _serializedEditableSettings = value; }
        public MetaSettings EditableSettings { get => _editableSettings; set => _editableSettings = value; }
        public string SerializedWorkingStateData { get => _serializedWorkingStateData; set => _serializedWorkingStateData = value; }
        public ExpandoObject WorkingStateData { get => _workingStateData; set => _workingStateData = value; }
        public string SerializedRequestParams { get => _serializedRequestParams; set => _serializedRequestParams = value; }
        public ExpandoObject RequestParams { get => _requestParams; set => _requestParams = value; }

        /// <summary>
        /// Call before sending: each serialized field is refreshed from its live object, and a null
        /// object becomes an empty string so the receiver treats it as absent.
        /// </summary>
        public void BeforeSerialize()
        {
            if (WorkingStateData != null)
            {
                // ExpandoObjectConverter keeps nested dynamic members as plain JSON objects rather
                // than typed values.
                SerializedWorkingStateData = Newtonsoft.Json.JsonConvert.SerializeObject(WorkingStateData,
                    new Newtonsoft.Json.Converters.ExpandoObjectConverter());
            }
            else
            {
                SerializedWorkingStateData = string.Empty;
            }
            if (RequestParams != null)
            {
                SerializedRequestParams = Newtonsoft.Json.JsonConvert.SerializeObject(RequestParams,
                    new Newtonsoft.Json.Converters.ExpandoObjectConverter());
            }
            else
            {
                SerializedRequestParams = string.Empty;
            }
            if (EditableSettings != null)
            {
                SerializedEditableSettings = EditableSettings.Serialize();
            }
            else
            {
                SerializedEditableSettings = string.Empty;
            }
        }

        /// <summary>
        /// Call after receiving. An empty string leaves the working state or request params as they
        /// were, while empty settings always become MetaSettings.Empty(), so scripts never see null
        /// settings.
        /// </summary>
        public void AfterDeserialize()
        {
            if (!string.IsNullOrEmpty(SerializedWorkingStateData))
            {
                WorkingStateData = Newtonsoft.Json.JsonConvert.DeserializeObject<ExpandoObject>(SerializedWorkingStateData,
                    new Newtonsoft.Json.Converters.ExpandoObjectConverter());
            }
            if (!string.IsNullOrEmpty(SerializedRequestParams))
            {
                RequestParams = Newtonsoft.Json.JsonConvert.DeserializeObject<ExpandoObject>(SerializedRequestParams,
                    new Newtonsoft.Json.Converters.ExpandoObjectConverter());
            }
            if (!string.IsNullOrEmpty(SerializedEditableSettings))
            {
                EditableSettings = MetaUI.MetaSettings.Deserialize(SerializedEditableSettings);
            }
            else
            {
                EditableSettings = MetaSettings.Empty();
            }
        }
    }
}
