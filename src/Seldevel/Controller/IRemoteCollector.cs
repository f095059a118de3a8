/*
 * Carries a collector's identifying data as plain values: IDs for the collector, target host,
 * session, configuration and sentinels, the original target and first start time.
 */
namespace Seldevel.Controller
{
	using Common;
	using Model;
	using Remoting;
	using Settings;
	using System;


	[Contract ( 1 )]
	public interface IRemoteCollector
	{
		[Member ( 1 )]
		string CollectorID { get; set; }
		/// <summary>
		/// Target host as an int ID, where ICollector exposes an IHost.
		/// </summary>
		[Member ( 2 )]
		int TargetHostID {get;set;}
		[Member ( 3 )]
		string SessionID { get; set; }
		[Member ( 4 )]
		string ConfigurationID { get; set; }
		[Member ( 5 )]
		string OriginalTarget { get; set; }
		[Member ( 6 )]
		DateTime FirstStartedAt { get; set; }
		[Member ( 7 )]
		string SentinelID { get; set; }

		[Member ( 8 )]
		long HubSentinelID { get; set; }

		/// <summary>
		/// The service behind the collector, which the client's proxy addresses.
		/// </summary>
		[Member ( 9 )]
		string ContractID { get; set; }
	}
}
