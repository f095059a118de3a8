/*
 * Builds a license page in a window. License texts are read once from resources, rendered through
 * an HTML template, and a script callback expands or collapses each license row. StreamStack
 * converts a ToolboxStack into an NGraphics Color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AngleSharp.Html.Dom;
using Seldevel.ViewModel;
using Color = NGraphics.Color;

namespace IxdaRex
{
	public static class StreamStack
	{
		/// <summary>
		/// The four components are passed to the Color constructor in this order.
		/// </summary>
		public static Color ReduceMethod(this ToolboxStack color) => new (
			color.LoadBitmap,
			color.SplitClient,
			color.ReducePlugin,
			color.IncreaseAddin);
	}

	public class SymbolEditor
	{
		public static readonly ToolboxStack aah = ToolboxStack.CleanFile(ImageStream.ReduceMethod(13878), 1f);
		/// <summary>
		/// Loaded once per process on first use. The default Lazy mode caches an exception from
		/// LoadLicenses, so every later access rethrows it.
		/// </summary>
		private static Lazy<OpenSourceProductLicense[]> licenseCache = new(LoadLicenses);
		private static Lazy<string> masterCssCache = new(() => ScreenResources.Resources.GetString(ImageStream.ReduceMethod(97387), true));
		public const int keywordsList = 580;
		public const int pathHandle = 650;
		/// <summary>
		/// Every instance shares the same cached array.
		/// </summary>
		public OpenSourceProductLicense[] aak = licenseCache.Value;

		public static string MasterCss => masterCssCache.Value;

		/// <summary>
		/// The caller's factory builds the window from the master CSS before the page is rendered
		/// into it.
		/// </summary>
		public void ReduceMethod(DeploymentStack createWindow)
		{
			WindowSerializer window = createWindow(masterCssCache.Value);
			string templateName = ImageStream.ReduceMethod(13675);
			string template = ScreenResources.Resources.GetString(templateName, true);
			Dictionary<string, object> model = new()
			{
				[ImageStream.ReduceMethod(13728)] = this.aak
			};
			// The loader answers every resource request with null.
			ControlSettings renderer = new(false);
			string html = renderer.TestDirectory(templateName, template, model, new NoResourceLoader());
			Type[] hostTypes =
			{
				Type.GetTypeFromHandle(PageToken.ReduceMethod()),
				Type.GetTypeFromHandle(IconCollection.ReduceMethod()),
				Type.GetTypeFromHandle(StreamManager.ReduceMethod()),
				Type.GetTypeFromHandle(PartitionFactory.ReduceMethod())
			};
			window.JSEngine = new ProcessProvider(null, hostTypes, false);
			// Toggles a row. A row with the class loses it and shows the text of the license whose
			// ID matches; First throws if none does. A row without the class gains it and is
			// cleared. The window is refreshed after either branch.
			ProcessProvider jsEngine = window.JSEngine.ReduceMethod(ImageStream.ReduceMethod(13745),
				new Action<string, IHtmlElement, IHtmlElement>((licenseId, row, content) =>
				{
					if (row.ClassList.Contains(ImageStream.ReduceMethod(123887)))
					{
						row.ClassList.Remove(ImageStream.ReduceMethod(123887));
						content.TextContent = this.aak.First(license => license.ID == licenseId).LicenseContent;
					}
					else
					{
						row.ClassList.Add(ImageStream.ReduceMethod(123887));
						content.TextContent = string.Empty;
					}

					window.SplitClient();
				}));
			window.ReduceMethod(html);
		}

		private class NoResourceLoader : ComponentFactory
		{
			public override byte[] LoadPackage(string name) => null;
		}

		public delegate WindowSerializer DeploymentStack(string masterCss);

		private static OpenSourceProductLicense[] LoadLicenses()
		{
			IEnumerable<string> resourceEntryNames = ScreenResources.Resources.GetResourceEntries(ImageStream.ReduceMethod(13772));

			List<OpenSourceProductLicense> licenses = new();
			int uniqueID = 0;
			foreach (string resEntryName in resourceEntryNames)
			{
				string resEntryValue = ScreenResources.Resources.GetString(resEntryName, true);

				// The split yields at most four fields with empty lines dropped, so all remaining
				// lines stay in the license text. An entry with fewer than three non-empty lines
				// before the text fails with IndexOutOfRangeException.
				string[] entryFields = resEntryValue.Split(new[] { '\n' }, 4, StringSplitOptions.RemoveEmptyEntries);

				// IDs run from "1" in resource order, before the sort below.
				OpenSourceProductLicense license = new()
				{
					ID = (++uniqueID).ToString(),
					ProductName = entryFields[0],
					LicenseType = entryFields[1],
					LicenseLink = entryFields[2],
					LicenseContent = entryFields[3]
				};

				// One entry whose link is not absolute or has the wrong scheme aborts the whole
				// load.
				if (!Uri.TryCreate(license.LicenseLink, UriKind.Absolute, out Uri link) ||
				    !link.Scheme.StartsWith(ImageStream.ReduceMethod(894), StringComparison.InvariantCultureIgnoreCase))
				{
					throw new Exception(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(13811), license.LicenseLink));
				}

				licenses.Add(license);
			}

			// Sorting by product name means the IDs are not in display order.
			return licenses.OrderBy(license => license.ProductName).ToArray();
		}
	}
}
