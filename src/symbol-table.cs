/*
 * Callback given a summary's unique id and its new name.
 */
namespace IxdaRex
{
    public delegate void SymbolTable(string summaryUniqueID, string newName);
}
