/*
 * Carries one CanvasCreationDelegate, which the constructor stores once in the read-only
 * currentWrapper field.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

using Seldevel.WebInterface.Services;

namespace IxdaRex
{
    class TreeNodeInfo
    {
        public readonly CanvasCreationDelegate currentWrapper;

        public TreeNodeInfo(CanvasCreationDelegate createCanvas)
        {
            this.currentWrapper = createCanvas;
        }
    }
}
