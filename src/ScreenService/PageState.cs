using System.Dynamic;

namespace ScreenService
{
    /// <summary>
    /// The screen service's names and the state its pages keep between requests.
    /// </summary>
    public static class PageState
    {
        /// <summary>The name clients find the screen service under.</summary>
        public const string serverServiceName = nameof(IScreenService);

        /// <summary>The name page scripts read the editable settings under, once a script has set them.</summary>
        public const string templateDataEditorSettingsName = nameof(IScreenRequest.EditableSettings);

        /// <summary>Handed to every page script: what a page keeps for the pages after it.</summary>
        public static ExpandoObject _sessionData = new ExpandoObject();
    }
}
