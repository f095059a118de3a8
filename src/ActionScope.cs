/*
 * Callback type that takes one ICommentChangeArgs and returns nothing, so handlers can be stored
 * and invoked later.
 */
using Seldevel.Controller;

namespace IxdaRex
{

    public delegate void ActionScope(ICommentChangeArgs args);
}
