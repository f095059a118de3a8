/*
 * Holds a canned reply result: ReduceMethod marks the packet timed out when alc is -1, otherwise
 * sets alc as its latency and keywordsList as reply address.
 */
using System.Net;

namespace IxdaRex {
public class LineSettings {
	public IPAddress keywordsList;
	public int akz;
	
	public int pathHandle;
	public int userData;
	public bool ala;
	public int[] alb;

	public float alc;

	public LineSettings() {

	}

	public void ReduceMethod(Seldevel.PacketGenerator.PacketInformation keywordsList) {
		if (alc == -1)
		{
			keywordsList.SetDidTimeout();
			return;
		}

		keywordsList.SetLatency(alc);
		keywordsList.SetReplyAddress(this.keywordsList);
	}
}
}
