namespace IxdaRex
{
	public class ConfigResolver
	{
		private bool enabled;

		public ConfigResolver()
		{
			
		}
		/// <summary>
		/// Plain flag backed by the field enabled.
		/// </summary>
		public bool Frozen
		{
			get { return enabled; }
			set { enabled = value; }
		}
	}
}
