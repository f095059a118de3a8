namespace Seldevel.Model
{
	/// <summary>
	/// One point of a time graph: the samples of a host within one period.
	/// </summary>
	public interface IDataPointBucket
	{
		long Period { get; set; }
		bool IsStartTrace { get; set; }
		int UnitNumber { get; set; }
		float FirstLatency { get; set; }
		float LatencyMinimum { get; set; }
		float LatencyMaximum { get; set; }
		float Jitter { get; set; }
		bool FirstIsNotParticipating { get; }
		float AverageLatency { get; set; }
		short LatencyCount { get; set; }
		bool HasNotParticipating { get; set; }
		float LostPacketPc { get; }
		short LostPacketCount { get; set; }
		bool HasData { get; }
		int SampleSetIndexStart { get; set; }
		int SampleSetIndexEnd { get; set; }
		void UpdateMemory(float latency);
	}
}
