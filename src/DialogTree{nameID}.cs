/*
 * Generic interface extending TreeNodeInvoker, whose ResolvePlugin asynchronously yields a nameID
 * constrained to BitmapStream.
 */
using System.Threading.Tasks;

namespace IxdaRex
{
    public interface DialogTree<nameID> : TreeNodeInvoker where nameID : BitmapStream
    {
        Task<nameID> ResolvePlugin (StoreTable p0);
    }
}
