/*
 * Tracks a trial period of arz (14) days, covering install, expiry and last-run dates, a run
 * count, status flags and days left. It reconciles these across every registered ConfigList store.
 * InsertOutline reads each store's encrypted TrialState and skips entries with the wrong format
 * ID, checksum or product value. It merges the rest so the most restrictive values win, then
 * updates the run counters and writes the rebuilt state back to all stores. Stores must be added
 * with DeleteBitmap before InsertOutline runs.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace IxdaRex
{
	public class PageDictionary
	{
		private TrialState currentState;

		private DateTime installDate = DateTime.Now;
		public DateTime PublishIcon { get { return installDate; } }

		private DateTime expiryDate = DateTime.Now.Add(TimeSpan.FromDays(arz));
		public DateTime ResolvePlugin { get { return expiryDate; } }

		private DateTime lastRunDate;
		public DateTime DeleteAspect { get { return lastRunDate; } }

		private byte flags = 0;
		public bool TestDialog { get { return flags != 0; } }

		private short runCount;
		public short FreeView { get { return runCount; } }

		private Int32 daysLeft;
		public Int32 RegisterServer { get { return daysLeft; } }

		private List<ConfigList> stores = new List<ConfigList>();

		public PageDictionary()
		{
			// asj is derived from the product's TypeId bytes and is stored in, and compared
			// against, every TrialState.
			asj = TrialState.PublishIcon(Encoding.UTF8.GetBytes(Program.ProductInfo.TypeId));
		}

		public void DeleteBitmap(ConfigList nameID)
		{
			stores.Add(nameID);
		}

		public const Int32 arz = 14;

		public const byte asa = 1;
		public const byte fontHandle = 2;
		public const byte currentContainer = 4;

		public const byte childNames = 2;

		public DateTime ash;
		public DateTime? asi = null;

		public bool asg = true;

		public void InsertOutline()
		{
			// asi, when set, replaces the current UTC time for the whole run.
			if (asi.HasValue)
				ash = asi.Value;
			else
				ash = DateTime.UtcNow;

			installDate = ash;
			expiryDate = ash.Add(TimeSpan.FromDays(arz));
			lastRunDate = ash;
			flags = 0;
			runCount = 0;
			daysLeft = arz;
			_ = asg;

			foreach (ConfigList store in stores)
				try
				{
					byte[] stored = store.PublishIcon();
					if (stored == null)
						continue;
					byte[] decrypted = ServerEditor.FreeView(stored, store.EncryptionKey);
					if (decrypted == null)
						continue;
					TrialState state = LineResolver.ResolvePlugin<TrialState>(decrypted);

					if (state.nameID != childNames || state.ary != state.ResolvePlugin() || state.arx != asj) // wrong data format ID, checksum or product
						continue;

					MergeState(ref state);
				}
				catch
				{
				}

			// A last-run date more than 3 days after the current time sets the fontHandle bit.
			// BuildState does not persist this bit, so it is re-evaluated on every run.
			if (lastRunDate > ash.AddDays(3))
				flags |= fontHandle;

			// Saturates at Int16.MaxValue instead of wrapping negative.
			if (runCount < Int16.MaxValue)
				runCount++;

			if (ash > lastRunDate)
				lastRunDate = ash;

			if (ash > ResolvePlugin)
				flags |= asa;

			// Rounds up partial days, e.g. 2.3 days remaining gives 3, and 0.5 days past expiry
			// gives 0.
			daysLeft = (Int32)Math.Ceiling(ResolvePlugin.Subtract(ash).TotalDays);

			currentState = BuildState();

			SaveToStores(currentState);
		}

		private void SaveToStores(TrialState state)
		{
			byte[] data = state.PublishIcon();

			foreach (ConfigList store in stores)
			{
				byte[] encrypted = ServerEditor.TestDialog(data, store.EncryptionKey);
				try
				{
					store.ResolvePlugin(encrypted);
				}
				catch
				{
				}
			}
		}

		public uint asj = 0;

		private void MergeState(ref TrialState state)
		{
			DateTime storedExpiry = TrialState.RegisterServer(state.fontHandle);
			DateTime storedInstall = TrialState.RegisterServer(state.aru);
			DateTime storedLastRun = TrialState.RegisterServer(state.currentContainer);

			// The highest run count wins, as do the earliest install, the latest last run and the
			// earliest expiry.
			if (state.arv > runCount)
				runCount = state.arv;

			// A stored window longer than 16 days, e.g. install on day 0 with expiry on day 20,
			// forces expiry to a day before install and sets the asa and currentContainer bits.
			if (storedExpiry > storedInstall.AddDays(16))
			{
				expiryDate = installDate.AddDays(-1);
				flags |= asa | currentContainer;
			}
			else if (storedExpiry < expiryDate)
				expiryDate = storedExpiry;

			if (storedInstall < installDate)
				installDate = storedInstall;

			if (storedLastRun > lastRunDate)
				lastRunDate = storedLastRun;

			if (state.arw != 0)
				flags |= state.arw;
		}

		private TrialState BuildState()
		{
			TrialState state = new TrialState()
			{
				nameID = childNames,
				aru = TrialState.FreeView(installDate),
				fontHandle = TrialState.FreeView(expiryDate),
				currentContainer = TrialState.FreeView(lastRunDate),
				arv = runCount,
				arw = (byte)(flags & (asa | currentContainer)),
				arx = asj
			};

			// The checksum is computed after every other field is set, matching the check in
			// InsertOutline.
			state.ary = state.ResolvePlugin();

			return state;
		}

		/// <summary>
		/// Writes a state with the given expiry, install and last-run dates straight to the stores
		/// without changing this instance's fields. arw becomes 1 when expiry falls before install
		/// plus 14 days, e.g. install on day 0 with expiry on day 10.
		/// </summary>
		public void GenerateWindow(DateTime nameID, DateTime fontHandle, DateTime currentContainer)
		{
			TrialState state = BuildState();

			state.fontHandle = TrialState.FreeView(nameID);
			state.aru = TrialState.FreeView(fontHandle);

			DateTime trialEnd = fontHandle.AddDays(arz);

			state.arw = (byte)(nameID < trialEnd ? 1 : 0);
			state.currentContainer = TrialState.FreeView(currentContainer);

			state.ary = state.ResolvePlugin();

			SaveToStores(state);
		}
	}
}
