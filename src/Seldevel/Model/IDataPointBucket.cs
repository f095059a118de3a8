using Remoting;

namespace Seldevel.Model
{
	/// <summary>
	/// One point of a time graph: the samples of a host within one period.
	/// </summary>
	[Contract(1)]
	public interface IDataPointBucket
	{
		[Member(1)]
		long Period { get; set; }
		[Member(2)]
		bool IsStartTrace { get; set; }
		[Member(3)]
		int UnitNumber { get; set; }
		[Member(4)]
		float FirstLatency { get; set; }
		[Member(5)]
		float LatencyMinimum { get; set; }
		[Member(6)]
		float LatencyMaximum { get; set; }
		[Member(7)]
		float Jitter { get; set; }
		bool FirstIsNotParticipating { get; }
		[Member(8)]
		float AverageLatency { get; set; }
		[Member(9)]
		short LatencyCount { get; set; }
		[Member(10)]
		bool HasNotParticipating { get; set; }
		float LostPacketPc { get; }
		[Member(11)]
		short LostPacketCount { get; set; }
		bool HasData { get; }
		[Member(12)]
		int SampleSetIndexStart { get; set; }
		[Member(13)]
		int SampleSetIndexEnd { get; set; }
		void UpdateMemory(float latency);
	}
}
