/*
 * Extension methods that turn a ToolbarToken's four channel values into a Color and a
 * SolidColorBrush. Each result is cached per token in static dictionaries, so repeated calls
 * return the same instance.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Windows.Media;

namespace IxdaRex
{
	public static class GroupLoader
	{
		private static Dictionary<ToolbarToken, Brush> brushCache = new Dictionary<ToolbarToken, Brush>();
		private static Dictionary<ToolbarToken, Color> colorCache = new Dictionary<ToolbarToken, Color>();

		public static Brush ClearTextFile(this ToolbarToken token)
		{
			Brush brush;
			if (!brushCache.TryGetValue(token, out brush))
			{
				// The brush is built from the cached color, so both caches stay consistent for a
				// token.
				brush = new SolidColorBrush(CopyPciture(token));
				brushCache.Add(token, brush);
			}
			return brush;
		}

		public static Color CopyPciture(this ToolbarToken token)
		{
			Color color;
			if (!colorCache.TryGetValue(token, out color))
			{
				// Channel order is alpha, then SavePlugin as red, EditReference as green and
				// ViewResource as blue.
				color = Color.FromArgb(token.Alpha, token.SavePlugin, token.EditReference, token.ViewResource);
				colorCache.Add(token, color);
			}
			return color;
		}
	}
}
