namespace Seldevel.Settings
{
	using Remoting;

	/// <summary>
	/// What a settings screen is built from: the traits and template of its layout, a reference
	/// and the current settings, each as serialized text.
	/// </summary>
	[Contract ( 1 )]
	public interface IMetaStuff
	{
		[Member ( 1 )]
		string Traits { get; set; }

		[Member ( 2 )]
		string Reference { get; set; }

		[Member ( 3 )]
		string Settings { get; set; }

		[Member ( 4 )]
		string Template { get; set; }
	}
}
