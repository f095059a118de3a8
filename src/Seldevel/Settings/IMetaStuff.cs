namespace Seldevel.Settings
{
	/// <summary>
	/// What a settings screen is built from: the traits and template of its layout, a reference
	/// and the current settings, each as serialized text.
	/// </summary>
	public interface IMetaStuff
	{
		string Traits { get; set; }

		string Reference { get; set; }

		string Settings { get; set; }

		string Template { get; set; }
	}
}
