namespace MetaUI
{
    /// <summary>
    /// Represents whether the default behavior upon encountering a member of a type should be inclusive or not.
    /// </summary>
    public enum MemberInclusion
    {
        /// <summary>
        /// By default, a member should be Opted In.  This means it is NOT searchable by the GUI until it is explicitly
        /// marked as performing some kind of function such as creating a grouping heading. 
        /// Opting in requires more work, but provides you with a higher level of 
        /// control over what is and what is not encapsulated in your application's MetaUI.
        /// </summary>
        OptIn,

        /// <summary>
        /// By default, a member should be Opted Out.  This means that it is searchable by the GUI by default and must 
        /// be decorated with attributes explicitly in order to prevents the GUI from editing it.
        /// </summary>
        OptOut
    }
}
