namespace MetaUI
{
    /// <summary>
    /// Callback for pulling in a reference to the trait tree.
    /// </summary>
    public delegate TraitTree FetchReferenceHandler(TraitTree tree, string reference);
}
