/*
 * Holds a named, identified settings set and its shared settings. Shared never returns null: a new
 * SharedConfiguration is created on the first read, or when the value being set reduces to null.
 */
using IxdaRex;
using Seldevel.Common;
using Remoting;

namespace Seldevel.Settings
{
	[ConstructClass(ConstructType.Client)]
	public class BaseConfiguration : SettingsBase, IBaseConfiguration
	{
		protected SharedConfiguration _shared;

		[Setting("Default Settings", ProductOS.NotSpecified, true)]
		public string Name { get; set; }

		[Setting]
		public string ID { get; set; }

		public virtual ISharedSettings Shared
		{
			get
			{
				SharedConfiguration sharedConfiguration = _shared;
				SharedConfiguration result = sharedConfiguration ?? (_shared = new SharedConfiguration());
				return result;
			}
			set
			{
				// The incoming value passes through MethodFactory.ReduceMethod first, so the field
				// holds that result, not necessarily the object the caller passed.
				_shared = MethodFactory.ReduceMethod(value);
				if (_shared == null)
				{
					_shared = new SharedConfiguration();
				}
			}
		}

		public BaseConfiguration()
		{
		}
	}
}
