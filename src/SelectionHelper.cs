/*
 * Declares a callback type that takes one ILicense and returns no value.
 */
namespace IxdaRex {
    public delegate void SelectionHelper(Seldevel.Licensing.ILicense license);
}
