/*
 * Holds the canvas-creation delegate so it can be registered as a singleton service for the web
 * host.
 */
using Seldevel.WebInterface.Services;

namespace IxdaRex {
    class CanvasCreationService {
        public readonly CanvasCreationDelegate createCanvas;
        public CanvasCreationService(CanvasCreationDelegate createCanvas) {
            this.createCanvas = createCanvas;
        }
    }
}
