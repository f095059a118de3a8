/*
 * Two wire contracts and a service. Each contract pairs string properties tagged with Member
 * numbers with untagged object views and hook methods marked BeforeSerialize and AfterDeserialize.
 * IScreenService turns a request into a response for page loads and actions, and serves named
 * resources as bytes or text.
 */
using MetaUI;
using Remoting;
using System.Dynamic;

namespace ScreenService
{
    [Contract(1)]
    public interface IScreenRequest
    {
        [Member(1)]
        string Page
        {
            get; set;
        }

        [Member(2)]
        string SerializedEditableSettings
        {
            get; set;
        }

        /// <summary>
        /// Untagged object counterpart of SerializedEditableSettings; unlike the ExpandoObject
        /// views, it is settable.
        /// </summary>
        MetaSettings EditableSettings
        {
            get; set;
        }

        [Member(3)]
        string SerializedWorkingStateData
        {
            get; set;
        }

        /// <summary>
        /// Getter only, so callers fill the ExpandoObject in place instead of replacing it.
        /// </summary>
        ExpandoObject WorkingStateData
        {
            get;
        }

        [Member(4)]
        string SerializedRequestParams
        {
            get; set;
        }

        ExpandoObject RequestParams
        {
            get;
        }

        [BeforeSerialize]
        void BeforeSerialize();

        [AfterDeserialize]
        void AfterDeserialize();
    }

    [Contract(1)]
    public interface IScreenResponse
    {
        [Member(1)]
        string HTML
        {
            get; set;
        }

        [Member(2)]
        string SerializedTraits
        {
            get; set;
        }

        /// <summary>
        /// The response's Member numbers are 1, 2, 4 and 5; no member here takes 3.
        /// </summary>
        [Member(4)]
        string SerializedEditableSettings
        {
            get; set;
        }

        [Member(5)]
        string SerializedWorkingStateData
        {
            get; set;
        }

        MetaSettings EditableSettings
        {
            get; set;
        }

        ExpandoObject WorkingStateData
        {
            get;
        }

        [BeforeSerialize]
        void BeforeSerialize();

        [AfterDeserialize]
        void AfterDeserialize();
    }

    public interface IScreenService
    {
        IScreenResponse GetPage(IScreenRequest request);

        IScreenResponse DoAction(IScreenRequest request);

        byte[] GetBinaryResource(string resourceName);

        string GetStringResource(string resourceName);
    }
}
