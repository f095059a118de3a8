namespace IxdaRex
{
	public partial class AspectFactory
	{
		/// <summary>
		/// True once the database is open (BatchBuildDirectory hands the instance its connection
		/// group); an instance made without one stores nothing and its reads throw.
		/// </summary>
		public bool ExtractAssembly => Connections != null;
	}
}
