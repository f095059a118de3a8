using System.Collections.Generic;

namespace Seldevel.Model
{
	public interface IDataPointBuckets
	{
		List<IDataPointBucket> Points { get; set; }
	}
}
