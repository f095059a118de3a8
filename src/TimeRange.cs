/*
 * Describes a time window by one endpoint and a period, deriving the other endpoint through the
 * ReduceMethod helpers. Every setter goes through Set, so start, end and period are written
 * together.
 */
namespace IxdaRex {
    using System;
    
    [Remoting.ConstructClass(Remoting.ConstructType.All)]
    public class TimeRange : Seldevel.Common.ITemporalRange, IEquatable<TimeRange> {
        
        private TimeSpan period = TimeSpan.Zero;
        
        private DateTime startTime = DateTime.MinValue;
        
        private DateTime endTime = DateTime.MinValue;
        
        /// <summary>
        /// Leaves start and end at DateTime.MinValue and the period at zero.
        /// </summary>
        public TimeRange() {
        }
        
        public TimeRange(DateTime time, TimeSpan period, bool timeIsEnd=true) {
            this.Set(time, period, timeIsEnd);
        }
        
        public TimeSpan Period {
            get {
                return this.period;
            }
        }
        
        public DateTime StartDatime {
            get {
                return this.startTime;
            }
        }
        
        public DateTime EndDatime {
            get {
                return this.endTime;
            }
        }
        
        public void Set(DateTime time, TimeSpan period, bool timeIsEnd=true) {
            this.period = period;
            if (timeIsEnd) {
                this.endTime = time;
                this.startTime = MenuItemManager.ReduceMethod(this.endTime, period);
            }
            else {
                this.startTime = time;
                this.endTime = PathCollection.ReduceMethod(this.startTime, period);
            }
        }
        
        /// <summary>
        /// Keeps the period and moves the window so that it ends at endTime. SetPeriod instead
        /// keeps the end and recomputes the start.
        /// </summary>
        public void SetEndTime(DateTime endTime) {
            this.Set(endTime, this.period, true);
        }
        
        public void SetPeriod(TimeSpan period) {
            this.Set(this.endTime, period, true);
        }
        
        /// <summary>
        /// Rebuilds the range from end and period, so the copy's start is recomputed rather than
        /// copied.
        /// </summary>
        public static TimeRange Copy(TimeRange range) {
            return new TimeRange(range.EndDatime, range.Period, true);
        }
        
        public override string ToString() {
            return string.Format("[{0} + {1}] -> {2}", this.StartDatime.ToString("yyyy-MM-dd HH:mm:ss"), this.Period.ToString(), this.EndDatime.ToString("yyyy-MM-dd HH:mm:ss"));
        }
        
        /// <summary>
        /// Compares only end and period, since Set derives the start from them.
        /// </summary>
        public bool Equals(TimeRange other) {
            return (Registry.ReduceMethod(this.EndDatime, other.EndDatime) 
                        && DockingPaneCollection.ReduceMethod(this.Period, other.Period));
        }
    }
}
