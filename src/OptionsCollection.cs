namespace IxdaRex
{
    /// <summary>
    /// Members are numbered implicitly from zero in declaration order. Insert new ones at the end
    /// to keep existing values stable.
    /// </summary>
    public enum OptionsCollection
    {
        keywordsList,
        pathHandle,
        userData,
        versionLength,
        nodeMap,
        variableList,
        firstCancel
    }
}
