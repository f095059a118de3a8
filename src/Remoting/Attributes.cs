using System;

namespace Remoting
{
	/// <summary>
	/// 指定一个类型是用来替代的类型 
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class HasSurrogateType : Attribute
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="surrogateType">所要替代的类型</param>
		public HasSurrogateType(Type surrogateType)
		{
			// Read by ContractHelper, which collects every exported class carrying this attribute
			// and passes the list to each Serializer.
			this.SurrogateType = surrogateType;
		}

		/// <summary>
		/// 所用利用的类型
		/// </summary>
		public Type SurrogateType { get; set; }
	}
	/// <summary>
	/// 指定构造哪种类型的类
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ConstructClass : Attribute
	{
		/// <summary>
		/// 构造类型
		/// </summary>
		public ConstructType ConstructType;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="type">构造类型</param>
		public ConstructClass(ConstructType type)
		{
			// ContractHelper maps a contract to this class only when this value equals the side
			// given to Init or is ConstructType.All.
			this.ConstructType = type;
		}
	}

	/// <summary>
	/// 标记协议版本
	/// </summary>
	[AttributeUsage(AttributeTargets.Enum | AttributeTargets.Interface)]
	public class Contract : Attribute
	{
		/// <summary>
		/// 版本号
		/// </summary>
		public int Version;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="version">版本号</param>
		public Contract(int version)
		{
			// The version picks the VersionInfo the contract belongs to, and together with the
			// type name forms the lookup key, e.g. version 3 on Foo gives "3Foo".
			Version = version;
		}
	}

	/// <summary>
	/// 序列化之前调用，可以用于同步数据
	/// </summary>
	[AttributeUsageAttribute(AttributeTargets.Method)]
	public class BeforeSerialize : Attribute
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public BeforeSerialize()
		{
		}
	}

	/// <summary>
	/// 反序列化之后调用，可以用于释放前面使用过的资源等
	/// </summary>
	[AttributeUsageAttribute(AttributeTargets.Method)]
	public class AfterDeserialize : Attribute
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public AfterDeserialize()
		{
		}
	}

	/// <summary>
	/// 指定属性的编号
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class Member : Attribute
	{
		/// <summary>
		/// 成员编号
		/// </summary>
		public int MemberID;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="ID">成员ID</param>
		public Member(int ID)
		{
			// Marks a property by numeric ID rather than by name.
			MemberID = ID;
		}
	}
}
