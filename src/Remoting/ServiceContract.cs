using System;

namespace Remoting
{
	/// <summary>
	/// 标记接口，授权客户端远程调用
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface)]
	public class ServiceContract : Attribute
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public ServiceContract()
		{
		}
	}

	/// <summary>
	/// 标记方法（或事件），授权客户端远程调用
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Event)]
	public class ServiceMethod : Attribute
	{
	}
}
