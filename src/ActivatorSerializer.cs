namespace IxdaRex {
    /// <summary>
    /// Syntax of a script editor tab: none yet, the language loaded from the definition file next to
    /// the program, or JavaScript.
    /// </summary>
    public enum ActivatorSerializer {
        keywordsList,
        pathHandle,
        userData
    }
}
