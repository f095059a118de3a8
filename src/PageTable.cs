using System;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Controller;
using Seldevel.Licensing;

namespace IxdaRex
{
    /// <summary>
    /// The PingServer's background controller: every 30 s it drops from memory the stored sample
    /// sets of running collectors that nobody reads any more (older than 10 minutes; in Free mode
    /// all but the last 1000).
    /// </summary>
    internal class PageTable
    {
        private readonly CancellationTokenSource _stopTokenSource;
        private readonly AutoResetEvent _stopEvent;
        private readonly Action<Exception> _exceptionHandler;
        private readonly Func<LicenseStatusMode> _licenseStatusProvider;
        private readonly Func<ConditionAttribute[]> _collectorProvider;
        private readonly Task _cleaningTask;

        private const double _cleaningPeriodSec = 30.0;
        private const double _pendingActivationTimeSec = 600.0;

        public PageTable(CancellationTokenSource stopTokenSource, AutoResetEvent stopEvent, Action<Exception> exceptionHandler, Func<LicenseStatusMode> licenseStatusProvider, Func<ConditionAttribute[]> collectorProvider)
        {
            _stopTokenSource = stopTokenSource;
            _stopEvent = stopEvent;
            _exceptionHandler = exceptionHandler;
            _licenseStatusProvider = licenseStatusProvider;
            _collectorProvider = collectorProvider;
            _cleaningTask = Task.Factory.StartNew(Clean, TaskCreationOptions.LongRunning);
        }

        private void Clean()
        {
            while (!_stopTokenSource.IsCancellationRequested)
            {
                _stopEvent.WaitOne(TimeSpan.FromSeconds(_cleaningPeriodSec));
                try
                {
                    if (_stopTokenSource.IsCancellationRequested)
                        return;
                    foreach (var collector in _collectorProvider())
                        CleanupCollector(collector);
                }
                catch (Exception ex)
                {
                    _exceptionHandler(ex);
                }
            }
        }

        private void CleanupCollector(ConditionAttribute collector)
        {
            if (collector.Status != CollectorStatus.Running)
                return;
            // A busy collector is left for the next pass.
            if (!Monitor.TryEnter(collector.Entities))
                return;
            try
            {
                var sampleSets = collector.Entities.SampleSets;
                var fromTime = DateTime.UtcNow.Subtract(TimeSpan.FromSeconds(_pendingActivationTimeSec));
                if (_licenseStatusProvider() == LicenseStatusMode.Free && sampleSets.Count > 1000)
                {
                    // The kept range starts on a trace boundary.
                    sampleSets.QuoteLine[sampleSets.Count - 1000].IsStartTrace = true;
                    fromTime = sampleSets.SaveStore[sampleSets.Count - 1000];
                }

                var idx = sampleSets.TestActivity(fromTime);
                if (idx < 0)
                    idx = ~idx - 1;
                // Only sample sets before a stored complete one go; unsaved ones stay.
                while (idx > 0)
                {
                    var item = sampleSets.QuoteLine[idx];
                    if (item.DbID != 0 && item.IsComplete)
                        break;
                    idx--;
                }
                if (idx > 0)
                    sampleSets.Remove(0, idx);
            }
            catch (Exception ex)
            {
                _exceptionHandler(ex);
            }
            finally
            {
                Monitor.Exit(collector.Entities);
            }
        }
    }
}
