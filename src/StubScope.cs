/*
 * Carries a screen request's page, editable settings, working state and request parameters, and
 * moves the last three between live objects and string fields around serialization.
 * BeforeSerialize must run before the object is written so the string fields match the live
 * objects, and AfterDeserialize must run after reading to rebuild them. Null objects are written
 * as empty strings, and empty strings leave the live objects as they were, except editable
 * settings, which fall back to a fixed default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Remoting;
using IxdaRex;
using ScreenService;
using System.Dynamic;
using MetaUI;

namespace IxdaRex
{
    [ConstructClass(ConstructType.All)]
    public class StubScope : IScreenRequest
    {
        private string page;
        private string serializedEditableSettings;
        private MetaSettings editableSettings;
        private string serializedWorkingStateData;
        private string serializedRequestParams;
        private ExpandoObject requestParams;
        /// <summary>
        /// Starts as an empty object, so a request read back with an empty working-state string
        /// still has one; request parameters have no such default and stay null.
        /// </summary>
        private ExpandoObject workingStateData = new ExpandoObject();

        public StubScope()
        {
        }

        public string Page
        {
            get { return page; }
            set { page = value; }
        }

        public string SerializedEditableSettings
        {
            get { return serializedEditableSettings; }
            set { serializedEditableSettings = value; }
        }

        public MetaSettings EditableSettings
        {
            get { return editableSettings; }
            set { editableSettings = value; }
        }

        public string SerializedWorkingStateData
        {
            get { return serializedWorkingStateData; }
            set { serializedWorkingStateData = value; }
        }

        public ExpandoObject WorkingStateData
        {
            get { return workingStateData; }
            set { workingStateData = value; }
        }

        public string SerializedRequestParams
        {
            get { return serializedRequestParams; }
            set { serializedRequestParams = value; }
        }

        public ExpandoObject RequestParams
        {
            get { return requestParams; }
            set { requestParams = value; }
        }

        public void BeforeSerialize()
        {
            // Each value uses Json.NET's ExpandoObjectConverter so nested objects read back as
            // ExpandoObjects rather than JObjects.
            if (WorkingStateData != null)
                SerializedWorkingStateData = JsonConvert.SerializeObject(WorkingStateData, new ExpandoObjectConverter());
            else
                SerializedWorkingStateData = string.Empty;
            if (RequestParams != null)
                SerializedRequestParams = JsonConvert.SerializeObject(RequestParams, new ExpandoObjectConverter());
            else
                SerializedRequestParams = string.Empty;
            if (EditableSettings != null)
                SerializedEditableSettings = EditableSettings.Serialize(humanReadable: false);
            else
                SerializedEditableSettings = string.Empty;
        }

        public void AfterDeserialize()
        {
            if (!string.IsNullOrEmpty(SerializedWorkingStateData))
                WorkingStateData = JsonConvert.DeserializeObject<ExpandoObject>(SerializedWorkingStateData, new ExpandoObjectConverter());
            if (!string.IsNullOrEmpty(SerializedRequestParams))
                RequestParams = JsonConvert.DeserializeObject<ExpandoObject>(SerializedRequestParams, new ExpandoObjectConverter());
            if (!string.IsNullOrEmpty(SerializedEditableSettings))
                EditableSettings = MetaSettings.Deserialize(SerializedEditableSettings);
            else
                EditableSettings = ConfigQueue.nameID;
        }
    }
}
