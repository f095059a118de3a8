/*
 * A message carrying a summary ID together with a new name for it.
 */
using GalaSoft.MvvmLight.Messaging;

namespace IxdaRex
{
	public class QueueSite : MessageBase
	{
		public string SummaryId { get; set; }
		public string NewName { get; set; }
	}
}
