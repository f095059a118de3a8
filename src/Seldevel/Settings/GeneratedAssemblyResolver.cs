namespace Seldevel.Settings
{
	/// <summary>
	/// File extensions of the settings screens' resources: "{name}.reference.{extension}".
	/// </summary>
	public static class GeneratedAssemblyResolver
	{
		public const string JAVASCRIPT_EXTENSION = "js";
		public const string JSON_EXTENSION = "json";
		public const string TEMPLATE_EXTENSION = "html";
	}
}
