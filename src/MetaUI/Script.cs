namespace MetaUI
{
    /// <summary>
    /// Zero is None, so an unset ScriptType field reads as no script rather than as any handler.
    /// </summary>
    public enum ScriptType
    {
        /// <summary>
        /// A script that has been initialized to have no value intentionally
        /// </summary>
        None = 0,
        /// <summary>
        /// Javascript that runs whenever the value of a TextLine is changed
        /// </summary>
        OnChangedValue = 1,
        /// <summary>
        /// Javascript that runs whenever a page is finished loading
        /// </summary>
        OnLoadComplete = 2,
        /// <summary>
        /// Javascript that runs whenever a button is clicked.
        /// </summary>
        OnClick = 3,
        /// <summary>
        /// Javascript that is executed to do a validation of the associated TextLine control.
        /// </summary>
        Validation = 4,
    }

    /// <summary>
    /// Valid types of Validation
    /// </summary>
    public enum ValidationType
    { 
        /// <summary>
        /// Integer is zero, so an unassigned ValidationType defaults to Integer validation.
        /// </summary>
        Integer = 0,
        Javascript = 1
    }
}
