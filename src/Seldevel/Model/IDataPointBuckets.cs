using Remoting;
using System.Collections.Generic;

namespace Seldevel.Model
{
	[Contract(1)]
	public interface IDataPointBuckets
	{
		[Member(1)]
		List<IDataPointBucket> Points { get; set; }
	}
}
