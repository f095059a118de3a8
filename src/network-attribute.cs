namespace IxdaRex
{
    /// <summary>
    /// Callback receiving an HTML window (MenuContext) that has closed.
    /// </summary>
    public delegate void NetworkAttribute(MenuContext window);
}
