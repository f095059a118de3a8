/*
 * Callback that receives only a sender object, with no event arguments.
 */
namespace IxdaRex
{
    public delegate void StubContext(object sender);
}
