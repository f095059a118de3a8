using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Jint;
using Jint.Native;
using IxdaRex;
using Seldevel.Settings;

namespace Seldevel.PacketGenerator
{
	/// <summary>
	/// A packet type defined by a script run on Jint. For each packet the script's function
	/// probe(target, hop, packetSize, timeoutMs) answers: an object { ip, latency } (the replying
	/// address and milliseconds) or null for a timeout. The script's globals traits, settings and
	/// template describe the type's settings for the settings screens.
	/// </summary>
	public class JavascriptPacketGen : IPacketGenerator
	{
		private readonly string script;
		private AspectAttribute contextException;
		private EventHandler<PacketInformation> packetResponse;
		private BlockingCollection<PacketInformation> packetRequests;
		private bool isRunning;

		public JavascriptPacketGen(string script)
		{
			this.script = script;
		}

		/// <summary>
		/// The packet type of a script, as DiskDictionary.aib and GetPacketTypeMeta take it.
		/// </summary>
		public static PacketGenInfo CreateInfo(string id, string name, string script)
		{
			return new PacketGenInfo
			{
				ID = id,
				Name = name,
				GenericPacketType = GenericPacketType.ICMP,
				CreateGenerator = info => new JavascriptPacketGen(script),
				CreateSettings = info => new IxdaRex.WindowToken(),
				CreateSettingMeta = (info, settings) => GetSettingMeta(info, script)
			};
		}

		private static IMetaStuff GetSettingMeta(PacketGenInfo info, string script)
		{
			var engine = new Engine().Execute(script);
			return new MetaStuff { Reference = info.ID, Traits = AsText(engine, "traits"), Settings = AsText(engine, "settings"), Template = AsText(engine, "template") };
		}

		private static string AsText(Engine engine, string name)
		{
			JsValue value = engine.GetValue(name);
			if (value.IsUndefined() || value.IsNull())
				return null;
			return value.IsString() ? value.AsString() : engine.Json.Stringify(JsValue.Undefined, new[] { value }).AsString();
		}

		public decimal PacketsSent { get; set; }

		public Action ThreadPrioritySetter { get; set; }

		public bool IsOverScheduled => packetRequests.Count > 20;

		public event AspectAttribute ContextException
		{
			add { contextException += value; }
			remove { contextException -= value; }
		}

		public event EventHandler<PacketInformation> OnPacketResponse
		{
			add { packetResponse += value; }
			remove { packetResponse -= value; }
		}

		public void EnsureStarted()
		{
			if (!isRunning)
				Start();
		}

		public void Start()
		{
			if (isRunning)
				return;
			isRunning = true;
			packetRequests = new BlockingCollection<PacketInformation>();
			Task.Factory.StartNew(RunScript, TaskCreationOptions.LongRunning);
		}

		public void Stop()
		{
			if (!isRunning)
				return;
			isRunning = false;
			packetRequests.CompleteAdding();
		}

		public void SendPackets(params PacketInformation[] packets)
		{
			foreach (PacketInformation packet in packets)
				packetRequests.TryAdd(packet);
		}

		/// <summary>
		/// One engine runs the script for every packet, on this one thread, as Jint engines are not
		/// shared between threads.
		/// </summary>
		private void RunScript()
		{
			ThreadPrioritySetter?.Invoke();
			Engine engine;
			try
			{
				engine = new Engine().Execute(script);
			}
			catch (Exception ex)
			{
				contextException?.Invoke(ex, null);
				return;
			}
			foreach (PacketInformation packet in packetRequests.GetConsumingEnumerable())
			{
				try
				{
					packet.SetSentNow();
					var reply = engine.Invoke("probe", packet.TargetAddress.ToString(), (int)packet.Hop, packet.PacketSize, packet.Timeout.TotalMilliseconds).ToObject() as IDictionary<string, object>;
					if (reply == null)
					{
						packet.SetDidTimeout();
					}
					else
					{
						packet.SetLatency(Convert.ToSingle(reply["latency"]));
						packet.SetReplyAddress(IPAddress.Parse((string)reply["ip"]));
					}
					PacketsSent++;
				}
				catch (Exception ex)
				{
					packet.SetDidTimeout(ex.Message);
					contextException?.Invoke(ex, packet.CollectorID);
				}
				packetResponse?.Invoke(this, packet);
			}
		}
	}
}
