using System;
using System.Threading.Tasks;

namespace IxdaRex
{
    /// <summary>
    /// Delay stream of actions for a given time
    /// </summary>
    public class DialogScope
    {
        private readonly TimeSpan _delayTime;
        private Action _nextAction;
        private readonly Action<Exception> _OnError;
        private object _lock = new object();
        private bool _isRunning;

        public DialogScope(TimeSpan delayTime, Action<Exception> OnError)
        {
            _delayTime = delayTime;
            _OnError = OnError;
        }

        public void ClearTextFile(Action action)
        {
            lock (_lock)
            {
                if (_isRunning)
                {
                    _nextAction = action;
                    return;
                }

                _isRunning = true;
                var task = Task.Run(async () =>
                {
                    try
                    {
                        // The error callback receives exceptions and then the delay still happens,
                        // so a failure still throttles.
                        action();
                    }
                    catch (Exception ex)
                    {
                        _OnError?.Invoke(ex);
                    }

                    await Task.Delay(_delayTime);

                    Action nextAction = null;
                    lock (_lock)
                    {
                        // The flag is cleared before the pending action is run again, so the
                        // recursive call can take the running slot.
                        _isRunning = false;
                        if (_nextAction != null)
                        {
                            nextAction = _nextAction;
                            _nextAction = null;
                        }
                    }

                    if (nextAction != null)
                    {
                        // Runs on the pool thread outside the lock; a new action posted meanwhile
                        // may race for the slot, and the loser is stored as pending.
                        ClearTextFile(nextAction);
                    }
                });
            }
        }
    }
}
