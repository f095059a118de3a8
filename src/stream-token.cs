/*
 * Callback signature for a connection change, given its changed-arguments object.
 */
namespace IxdaRex
{
    public delegate void StreamToken(Seldevel.Controller.IMagnetoConnectionChangedArgs args);
}
