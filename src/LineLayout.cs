namespace IxdaRex
{
    /// <summary>
    /// Gives the text of a page script from its source address.
    /// </summary>
    public delegate string LineLayout(string url);
}
