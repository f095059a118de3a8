namespace IxdaRex
{
	/// <summary>
	/// Three members numbered from zero in order.
	/// </summary>
	public enum LineAttribute
	{
		First = 0,
		Second = 1,
		Third = 2,
		// The names a target's IP-version directive is read under (AddressTuple, XmlFileStream).
		None = First,
		keywordsList = First,
		pathHandle = Second,
		userData = Third,
	}

	/// <summary>
	/// Three members numbered from zero in order.
	/// </summary>
	public enum ConditionInfo
	{
		First = 0,
		Second = 1,
		Third = 2,
		// The names the sentinel window (AddinSerializer) reads its purpose under.
		keywordsList = First,
		pathHandle = Second,
		userData = Third,
	}

	internal sealed class IconDesigner
	{
		internal static System.Type Value;
	}

	internal sealed class IconProvider
	{
		internal static Remoting.Subscription Value;
	}

	internal sealed class IconTokenDeviceStream
	{
		internal static IconStream Value;
	}

	internal sealed class ImageDictionary
	{
		internal static FunctionCollection Value;
	}
}
