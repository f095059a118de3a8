/*
 * Declares a delegate that creates an NGraphics image canvas of a given size.
 */
namespace Seldevel.WebInterface.Services
{
    public delegate NGraphics.IImageCanvas CanvasCreationDelegate(NGraphics.Size size);
}
