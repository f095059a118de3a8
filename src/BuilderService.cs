namespace IxdaRex
{
	internal sealed class BuilderService
	{
		internal static TemplateOptions ClearTextFile(SelectionAttribute currentWrapper)
		{
			return (TemplateOptions)currentWrapper;
		}
	}
}
