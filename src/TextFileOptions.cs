/*
 * Declares a callback type taking an ICollector, an IHost and a new name string.
 */
namespace IxdaRex {
    public delegate void TextFileOptions(Seldevel.Controller.ICollector collector, Seldevel.Model.IHost host, string newName);
}
