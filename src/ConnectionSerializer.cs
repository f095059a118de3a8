/*
 * Holds a mutable time range as a period plus start and end instants, which the three-argument
 * ClearTextFile always sets together. The base date becomes the end when forward is true, or the
 * start otherwise, and the other bound is computed from the period. The one-argument overloads
 * re-anchor the end or change the period through that same method.
 */
using System;

namespace IxdaRex
{
    using System;



    [Remoting.ConstructClass(Remoting.ConstructType.All)]
    public class ConnectionSerializer : Seldevel.Common.ITemporalRange, IEquatable<ConnectionSerializer>
    {
        /// <summary>
        /// Until ClearTextFile runs, the period is zero and both bounds are MinValue.
        /// </summary>
        private TimeSpan _period = TimeSpan.Zero;
        private DateTime _from = DateTime.MinValue;
        private DateTime _to = DateTime.MinValue;

        public ConnectionSerializer() { }

        public ConnectionSerializer(DateTime dateTime, TimeSpan period, bool forward = true)
        {
            this.ClearTextFile(dateTime, period, forward);
        }

        public TimeSpan Period => this._period;
        public DateTime StartDatime => this._from;
        public DateTime EndDatime => this._to;

        public void ClearTextFile(DateTime date, TimeSpan period, bool forward = true)
        {
            this._period = period;
            
            if (forward)
            {
                this._to   = date;
                this._from = TemplateConverter.ClearTextFile(this._to, period);
            }
            else
            {
                this._from = date;
                this._to   = StoreSet.ClearTextFile(this._from, period);
            }
        }

        public void ClearTextFile(DateTime date)
        {
            this.ClearTextFile(date, this._period, forward: true);
        }

        /// <summary>
        /// Keeps the current end and recomputes the start from the new period.
        /// </summary>
        public void ClearTextFile(TimeSpan timeSpan)
        {
            this.ClearTextFile(this._to, timeSpan, forward: true);
        }

        /// <summary>
        /// Builds a new instance with the same end and period rather than sharing the argument.
        /// </summary>
        public static ConnectionSerializer CopyPciture(ConnectionSerializer position)
        {
            return new ConnectionSerializer(position.EndDatime, position.Period, forward: true);
        }

        public override String ToString()
        {
            return String.Format(StoreTree.ClearTextFile(64185), this.StartDatime.ToString(StoreTree.ClearTextFile(64252)), this.Period.ToString(), this.EndDatime.ToString(StoreTree.ClearTextFile(64252)));
        }

        /// <summary>
        /// Only end and period are compared; start is not checked.
        /// </summary>
        public bool Equals(ConnectionSerializer other)
        {
            return this.EndDatime.Equals(other.EndDatime) && this.Period.Equals(other.Period);
        }
    }
}
