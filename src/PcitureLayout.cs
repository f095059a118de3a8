/*
 * A messenger payload that carries a license object set at construction.
 */
using GalaSoft.MvvmLight.Messaging;
using Seldevel.Licensing;

namespace IxdaRex
{
	public class PcitureLayout : MessageBase
	{
		public PcitureLayout(ILicense license)
		{
			License = license;
		}

		public ILicense License { get; set; }
	}
}
