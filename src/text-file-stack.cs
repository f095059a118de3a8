/*
 * Progress-change callback; XmlFileOptions types its ReduceMethod event with it.
 */
namespace IxdaRex
{
    public delegate void TextFileStack(Seldevel.Model.IProgressChangedEventArgs args);
}
