using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Remoting
{
	/// <summary>
	/// 序列化版本信息
	/// </summary>
	public class VersionInfo
	{
		/// <summary>
		/// 版本
		/// </summary>
		public int Version;
		/// <summary>
		/// 序列化类
		/// </summary>
		public Serializer Serializer;
		/// <summary>
		/// 序列化类型列表
		/// </summary>
		public List<Type> Types = new List<Type>();
	}
}

namespace IxdaRex
{
	class TextFileProvider
	{
		public Type Type;
		public int Version;
		public TextFileProvider(Type type, int version)
		{
			this.Type = type;
			this.Version = version;
		}
	}
}

namespace Remoting
{
	/// <summary>
	/// 程序集帮助类
	/// </summary>
	public class ContractHelper
	{
		private static ContractHelper _instance;
		/// <summary>
		/// 程序集帮助类实例
		/// </summary>
		public static ContractHelper Instance { get => _instance; private set => _instance = value; }
		/// <summary>
		/// 类型名称->类型
		/// </summary>
		private Dictionary<string, Type> typeStrToType;
		/// <summary>
		/// 版本->版本信息
		/// </summary>
		private Dictionary<int, VersionInfo> versionInfos;
		/// <summary>
		/// 接口->实现类
		/// </summary>
		private Dictionary<Type, Type> faceToRealMapping;
		/// <summary>
		/// 所有构建类型助手
		/// </summary>
		public Dictionary<ConstructType, ContractHelper> Helpers = new Dictionary<ConstructType, ContractHelper>();
		/// <summary>
		/// Builds all mappings for one side and registers itself as that side's helper.
		/// </summary>
		private ContractHelper(ConstructType contractType)
		{
			Initialize(contractType);

			this.Helpers.Add(contractType, this);
		}

		/// <summary>
		/// 初始化，指定所要构造的协议类型(Client端或Server端)
		/// </summary>
		/// <param name="constructType">协议类型</param>
		public static void Init(ConstructType constructType)
		{
			// Each call replaces the shared instance and rescans every assembly; the helpers of the
			// other sides carry over, so one process can hold both client and server.
			var helper = new ContractHelper(constructType);
			if (ContractHelper._instance != null)
				foreach (var side in ContractHelper._instance.Helpers)
					if (!helper.Helpers.ContainsKey(side.Key))
						helper.Helpers.Add(side.Key, side.Value);
			ContractHelper._instance = helper;
		}

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="contractType"></param>
		/// <exception cref="Exception">异常</exception>
		private void Initialize(ConstructType contractType)
		{
			this.faceToRealMapping = new Dictionary<Type, Type>();
			this.versionInfos = new Dictionary<int, VersionInfo>();
			this.typeStrToType = new Dictionary<string, Type>();
			Dictionary<string, IxdaRex.TextFileProvider> usedTypes = new Dictionary<string, IxdaRex.TextFileProvider>();
			List<Assembly> assemblies = new List<Assembly>();
			List<Type> allTypes = new List<Type>();
			Assembly[] assemblyList = AssemblyHelper.GetAssembies();
			// Slot 0 is overwritten with the entry assembly, so whatever AssemblyHelper placed
			// there is not scanned.
			assemblyList[0] = Assembly.GetEntryAssembly();
			foreach (Assembly assembly in assemblyList)
			{
				try
				{
					// This assembly is skipped and its types are never registered.
					if (assembly.GetName().Name == UtilLocate.StrInitAddrService)
						continue;
					assemblies.Add(assembly);
					// Assemblies whose types cannot be loaded are skipped silently by the empty
					// catch below.
					allTypes.AddRange(GetExportedTypes(assembly));

				}
				catch
				{

				}
			}

			List<Type> contracts = allTypes.Where(t => t.GetTypeInfo().IsDefined(typeof(Contract), false)).ToList();
			List<Type> implots = allTypes.Where(t => t.GetTypeInfo().IsDefined(typeof(ConstructClass), false)).ToList();
			List<Type> surrogates = allTypes.Where(t => t.GetTypeInfo().IsDefined(typeof(HasSurrogateType), false)).ToList();

			foreach (var type in implots)
			{
				ConstructClass constructType = type.GetTypeInfo().GetCustomAttribute<ConstructClass>();
				if (constructType.ConstructType != contractType && constructType.ConstructType != ConstructType.All)
					continue;

				foreach (var contract in contracts)
				{
					if (contract.IsAssignableFrom(type))
					{
						// Add throws if two implementations for the current side implement the
						// same contract, so each contract may have only one.
						this.faceToRealMapping.Add(contract, type);
					}
				}
			}

			foreach (var type in contracts)
			{
				Contract contractInfo = type.GetTypeInfo().GetCustomAttribute<Contract>();
				if (contractInfo == null)
					continue;

				// The key is the version number followed by the bare type name, so two same-named
				// types in different namespaces with the same version collide and only the first
				// one is kept.
				string typeString = contractInfo.Version + type.Name;
				if (!this.typeStrToType.ContainsKey(typeString))
				{
					this.typeStrToType.Add(typeString, type);
				}

				VersionInfo versionInfo;
				if (!versionInfos.TryGetValue(contractInfo.Version, out versionInfo))
				{
					versionInfo = new VersionInfo();
					versionInfo.Version = contractInfo.Version;
					versionInfos.Add(contractInfo.Version, versionInfo);
				}
				versionInfo.Types.Add(type);

				// Keeps only the highest version of each contract name, used below to carry older
				// types forward.
				if (usedTypes.ContainsKey(type.Name))
				{
					if (usedTypes[type.Name].Version < contractInfo.Version)
					{
						usedTypes[type.Name] = new IxdaRex.TextFileProvider(type, contractInfo.Version);
					}
				}
				else
				{
					usedTypes.Add(type.Name, new IxdaRex.TextFileProvider(type, contractInfo.Version));
				}

			}

			foreach (var item in this.versionInfos)
			{
				VersionInfo versionInfo = item.Value;
				foreach (var holder in usedTypes)
				{
					IxdaRex.TextFileProvider typeInfo = holder.Value;
					// Each version also gets the latest definition of every contract name last
					// defined in an earlier version. For example, if Foo exists only at version 1
					// and Bar only at version 2, version 2 includes Foo, but version 1 does not
					// get Bar.
					if (typeInfo.Version < versionInfo.Version)
					{
						versionInfo.Types.Add(typeInfo.Type);
					}
				}

				// A contract interface with no implementation on this side cannot be rebuilt here, and
				// the Serializer refuses it; it is left out so the other contracts still work.
				versionInfo.Types.RemoveAll(t => t.IsInterface && !this.faceToRealMapping.ContainsKey(t));
				versionInfo.Serializer = new Serializer(versionInfo, this.faceToRealMapping, this.typeStrToType, surrogates);
			}
		}

		/// <summary>
		/// Mono's GetExportedTypes throws for an assembly that holds WPF types; the public types
		/// that do load are kept.
		/// </summary>
		private static IEnumerable<Type> GetExportedTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetExportedTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null && t.IsVisible);
			}
		}

		/// <summary>
		/// 获取序列化类
		/// </summary>
		/// <param name="version">版本</param>
		/// <returns>序列化类</returns>
		///<exception cref="Exception">异常</exception>
		public Serializer GetSerializer(int version)
		{
			VersionInfo versionInfo;
			if (!this.versionInfos.TryGetValue(version, out versionInfo))
			{
				// If no contracts were found at all, any version gets a throwaway serializer that
				// has no implementation mapping and no surrogates; it is not cached.
				if (this.versionInfos.Count == 0)
				{
					versionInfo = new VersionInfo();
					versionInfo.Version = version;
					versionInfo.Serializer = new Serializer(versionInfo, null, this.typeStrToType, new List<Type>());
				}
				else
				{
					throw new Exception(string.Format("没有找到{0}版本协议", version));
				}
			}
			return versionInfo.Serializer;
		}

		/// <summary>
		/// 强制添加类型
		/// </summary>
		/// <param name="type">类型</param>
		public void ForceAddType(Type type)
		{
			Contract contractInfo = type.GetTypeInfo().GetCustomAttribute<Contract>();
			if (contractInfo != null)
			{
				string typeString = contractInfo.Version + type.Name;
				if (!this.typeStrToType.ContainsKey(typeString))
				{
					this.typeStrToType.Add(typeString, type);
				}
				else
				{
					this.typeStrToType[typeString] = type;
				}
			}
		}
	}

}
