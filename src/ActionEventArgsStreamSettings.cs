namespace IxdaRex
{
	internal sealed class ActionEventArgsStreamSettings
	{
		/// <summary>
		/// Returns the array length as a native unsigned int; a null array throws
		/// NullReferenceException.
		/// </summary>
		internal static nuint ClearTextFile(TreeNodeSettings.DataGridDeviceRow[] currentWrapper)
		{
			return (nuint)currentWrapper.Length;
		}
	}
}
