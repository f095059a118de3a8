/*
 * Declares a callback type that receives ICollectorStatusEventArgs and returns no value.
 */
namespace IxdaRex {
    public delegate void ServerFactory(Seldevel.Controller.ICollectorStatusEventArgs args);
}
