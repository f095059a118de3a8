/*
 * Carries one device notification: a type value, the ProjectContext it concerns, an index and a
 * sentinel ID. PcitureSettings reads only Item, turning each device-added event into a record it
 * can send.
 */
namespace IxdaRex
{
	public class ContextEventArgs
	{
		private EmulatorTree type;

		private ProjectContext item;

		private int index;

		private long sentinelId;

		public EmulatorTree Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public ProjectContext Item
		{
			get
			{
				return item;
			}
			set
			{
				item = value;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}

		public long SentinelID
		{
			get
			{
				return sentinelId;
			}
			set
			{
				sentinelId = value;
			}
		}
	}
}
