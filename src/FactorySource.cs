/*
 * Defines an async image renderer whose type constraint guarantees the result implements
 * ISaveableImage, so it can be written to a stream, plus static slots for a brush and a canvas.
 */
namespace IxdaRex
{
	public interface IImageRenderer<TImage> : ConnectionDesigner where TImage : ISaveableImage
	{
		System.Threading.Tasks.Task<TImage> RenderAsync(MenuItemToken request);
	}

	public interface ISaveableImage : NGraphics.IImage
	{
		void EnableInterlacing(bool enable);
		void Save(System.IO.Stream target);
	}

	internal sealed class AspectDictionary
	{
		internal static NGraphics.Brush Value;
	}

	internal sealed class IconList
	{
		internal static NGraphics.IImageCanvas Value;
	}
}
