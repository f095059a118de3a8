using System;
using System.Linq;
using System.Reactive.Linq;
using Newtonsoft.Json.Linq;
using Seldevel.Model;

namespace IxdaRex
{
	/// <summary>
	/// Token showing the latency of the current ping.
	/// </summary>
	public class AssemblyLayout : MethodStack
	{
		/// <summary>
		/// Token name
		/// </summary>
		public const string TokenName = "Current";

		/// <summary>
		/// Initializes a new instance of 'IxdaRex.AssemblyLayout'.
		/// </summary>
		public AssemblyLayout() : base()
		{
			// Name must match TokenName, because tokens are looked up by Name in the token
			// collection.
			Name = "Current";
			Caption = "Current tick";
			MenuCaption = "Current tick";
			Hint = "Like last ping, but will also be invalid once the current ping is older than the Timeout period";
			CanChangeVisible = true;
			SizeAbility = 0;
			// Only the current elapsed stat is requested, and that is all UncheckGroup reads
			// through LastLatency.
			StatsNeeded = new[] { StatNames.CurrentElapsed };
			Visible = true;
			UpdateMemory = 45;
		}

		/// <inheritdoc />
		public override string UncheckGroup(ProjectSet ctx)
		{
			// A null context gives an empty cell rather than "Timeout", so rows without data stay
			// blank.
			if (ctx == null)
				return "";

			// The timeout check runs before the negative check, so a timed-out ping shows
			// "Timeout" even if its latency value is also negative.
			if (NetworkSet.UncheckGroup(ctx.LastLatency))
				return "Timeout";

			// A negative latency that isn't a timeout means there is no reading yet, so the cell
			// stays blank instead of showing a number.
			if (ctx.LastLatency < 0)
				return "";

			return ClearTemplate(ctx.LastLatency);
		}
	}

	/// <summary>
	/// Token flagging lag spikes.
	/// </summary>
	public class PcitureCollection : MethodStack
	{
		/// <summary>
		/// Token name
		/// </summary>
		public const string TokenName = "Jitter";

		/// <summary>
		/// Initializes a new instance of 'IxdaRex.PcitureCollection'.
		/// </summary>
		public PcitureCollection() : base()
		{
			Name = "Jitter";
			Caption = "Lag spike";
			MenuCaption = "Jitter";
			Hint = "Spikes in the last 30 seconds / half of the timeout period that are at least %50 higher than average and at least 10ms higher than average";
			CanChangeVisible = true;
			SizeAbility = 0;
			// This token requests the stat by the literal "Jitter" rather than through StatNames,
			// so renaming that stat won't update this array.
			StatsNeeded = new[] { "Jitter" };
			// Hidden by default; the user can turn it on because CanChangeVisible is true.
			Visible = false;
			UpdateMemory = 45;
		}
	}

	/// <summary>
	/// Token showing the packet loss percentage.
	/// </summary>
	public class DiskConverter : MethodStack
	{
		/// <summary>
		/// Token name
		/// </summary>
		public const string TokenName = "PacketLoss";

		/// <summary>
		/// Initializes a new instance of 'IxdaRex.DiskConverter'.
		/// </summary>
		public DiskConverter() : base()
		{
			Name = "PacketLoss";
			Caption = "%PL";
			MenuCaption = "% Packet Loss";
			Hint = "percent of ICMP datagrams that responded in %PacketLossCalculationPeriod% (see preferences) minutes";
			CanChangeVisible = true;
			SizeAbility = 0;
			// Right-aligns the percentage column unlike the other tokens here, which keep the
			// default alignment.
			Align = (GroupProvider)3;
			StatsNeeded = new[] { StatNames.LostPacketCount, StatNames.AllPackets };
			Visible = true;
			UpdateMemory = 45;
		}

		/// <inheritdoc />
		public override string UncheckGroup(ProjectSet ctx)
		{
			// Loss text is shown only when at least one packet was lost, so a hop with zero loss
			// shows an empty cell instead of 0%. A missing Stats or context counts as zero losses.
			if (ctx != null && (ctx.Stats?.StatDefs.LostPacketCount[ctx.Stats, 0] ?? 0) > 0)
				return ClearTemplate(ctx.PacketLoss);

			return string.Empty;
		}

		/// <inheritdoc />
		public override int Compare(ProjectSet x, ProjectSet y)
		{
			// Nullable.Compare sorts null contexts and missing loss values before any real value.
			return Nullable.Compare(x?.PacketLoss, y?.PacketLoss);
		}
	}


	/// <summary>
	/// Token showing the hop number.
	/// </summary>
	public class ServerInvoker : MethodStack
	{
		/// <summary>
		/// Token name
		/// </summary>
		public const string TokenName = "Hop";

		/// <summary>
		/// Initializes a new instance of 'IxdaRex.ServerInvoker'.
		/// </summary>
		public ServerInvoker(ConnectionSet kind) : base()
		{
			Name = "Hop";
			// Any kind other than pathHandle labels the column "Last", and only those kinds
			// request CollectorStatus.
			Caption = kind == ConnectionSet.pathHandle ? "Hop" : "Last";
			MenuCaption = kind == ConnectionSet.pathHandle ? "Hop" : "Last";
			Hint = kind == ConnectionSet.pathHandle ? "trace route hop #" : "trace route last hop #";
			CanChangeVisible = false;
			SizeAbility = 0;
			// CollectorStatus is requested only for non-pathHandle kinds, yet Compare always reads
			// it. For pathHandle rows it may be unset, and the ordering then falls to
			// HasTimegraph.
			StatsNeeded = kind != ConnectionSet.pathHandle ? new string[] { StatNames.Hop, StatNames.CollectorStatus, StatNames.HasTimegraph } : new string[] { StatNames.Hop, StatNames.HasTimegraph};
			Visible = true;
			UpdateMemory = kind == ConnectionSet.pathHandle ? 55 : 60;
		}

		/// <inheritdoc />
		public override string UncheckGroup(ProjectSet ctx)
		{
			// A null context gives an empty string rather than null.
			return ctx?.Hop.ToString() ?? string.Empty;
		}

		/// <inheritdoc />
		public override int Compare(ProjectSet x, ProjectSet y)
		{
			// Sorting goes by collector status, then timegraph, then alert. The hop number itself
			// is never compared, so rows that tie on all three compare equal.
			var n = Nullable.Compare(x?.CollectorStatus, y?.CollectorStatus);
			if (n == 0)
				n = Nullable.Compare(x?.HasTimegraph, y?.HasTimegraph);
			if (n == 0)
				n = Nullable.Compare(x?.HasAlert, y?.HasAlert);
			return n;
		}
	}

	/// <summary>
	/// Token showing the IP address.
	/// </summary>
	public class Menu : MethodStack
	{
		/// <summary>
		/// Token name
		/// </summary>
		public const string TokenName = "IP";

		/// <summary>
		/// Initializes a new instance of 'IxdaRex.Menu'.
		/// </summary>
		public Menu() : base()
		{
			Name = "IP";
			Caption = "IP";
			MenuCaption = "IP address";
			Hint = "IPV4 or IPV6";
			CanChangeVisible = true;
			SizeAbility = 1f;
			Visible = true;
			UpdateMemory = 135;
		}

		/// <inheritdoc />
		public override string UncheckGroup(ProjectSet ctx)
		{
			// Unlike the other tokens, this returns null rather than an empty string for a null
			// context.
			return ctx?.IPString;
		}

		/// <inheritdoc />
		public override int Compare(ProjectSet x, ProjectSet y)
		{
			return Nullable.Compare(x?.IPInt, y?.IPInt);
		}
	}

	/// <summary>
	/// Token showing a graph.
	/// </summary>
	public class EmulatorAttribute : MethodStack
	{
		/// <summary>
		/// Token name
		/// </summary>
		public const string TokenName = "Graph";

		/// <summary>
		/// Initializes a new instance of 'IxdaRex.EmulatorAttribute'.
		/// </summary>
		public EmulatorAttribute() : base()
		{
			Name = "Graph";
			Caption = "Graph";
			MenuCaption = "Graph";
			Hint = "Like 'Ping Graph' but displayed as a token";
			CanChangeVisible = true;
			SizeAbility = 1.5f;
			StatsNeeded = new[] { StatNames.CurrentElapsed, StatNames.HasAlert, StatNames.HasTimegraph, StatNames.Hop, StatNames.LostPacketCount };
			Visible = true;
			UpdateMemory = 150;
		}

		/// <summary>
		/// This is a non sortable/filterable/groupable token. Don't even bother comparing.
		/// </summary>
		public override int Compare(ProjectSet x, ProjectSet y)
		{
			// Always 0, so sorting by this column keeps the existing row order.
			return 0;
		}
	}

	/// <summary>
	/// Token showing the resolved hostname.
	/// </summary>
	public class DockingPaneScope : MethodStack
	{
		/// <summary>
		/// Token name
		/// </summary>
		public const string TokenName = "DNSName";

		/// <summary>
		/// Initializes a new instance of 'IxdaRex.DockingPaneScope'.
		/// </summary>
		public DockingPaneScope() : base()
		{
			Name = "DNSName";
			Caption = "Hostname";
			MenuCaption = "Hostname";
			Hint = "Hostname resolved from IP";
			CanChangeVisible = true;
			SizeAbility = 1.5f;
			Visible = true;
			UpdateMemory = 175;
		}

		/// <inheritdoc />
		public override string UncheckGroup(ProjectSet ctx)
		{
			// The text shown is the context's Name, with an empty string when there is no context.
			return ctx?.Name ?? string.Empty;
		}
	}
}
