/*
 * Holds three values of generic types that are set once in the constructor and exposed read-only.
 * Two instances are equal, and hash alike, when all three fields match under each type's default
 * equality comparer.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace IxdaRex
{
    internal sealed class EditorList<T0, cancelSet, idHeader>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly T0 firstId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly cancelSet ij;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly idHeader ik;

        [DebuggerHidden]
        public EditorList(T0 firstId, cancelSet a, idHeader b)
        {
            this.firstId = firstId;
            this.ij = a;
            this.ik = b;
        }

        public T0 Subject
        {
            get
            {
                return this.firstId;
            }
        }

        public cancelSet TextBody
        {
            get
            {
                return this.ij;
            }
        }

        public idHeader HtmlBody
        {
            get
            {
                return this.ik;
            }
        }

        [DebuggerHidden]
        public override bool Equals(object value)
        {
            // The as cast yields null for null input or for any other type, including another
            // combination of type arguments, so Equals then returns false.
            EditorList<T0, cancelSet, idHeader> anon = value as EditorList<T0, cancelSet, idHeader>;
            return ((anon != null) && (System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.firstId, anon.firstId) && System.Collections.Generic.EqualityComparer<cancelSet>.Default.Equals(this.ij, anon.ij))) && System.Collections.Generic.EqualityComparer<idHeader>.Default.Equals(this.ik, anon.ik);
        }

        [DebuggerHidden]
        public override int GetHashCode()
        {
            // Combines the three field hashes in field order, multiplying the running value by a
            // fixed factor before adding the next hash, so instances that Equals treats as equal
            // get equal hashes.
            return ((((unchecked(1368727663 * -1521134295) + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.firstId)) * -1521134295) + System.Collections.Generic.EqualityComparer<cancelSet>.Default.GetHashCode(this.ij)) * -1521134295) + System.Collections.Generic.EqualityComparer<idHeader>.Default.GetHashCode(this.ik);
        }

        [DebuggerHidden]
        public override string ToString()
        {
            // The three fields are passed as format arguments in constructor order, and the null
            // provider means the current culture formats them.
            return string.Format(null, DialogConverter.DetachControl(1), new object[] { this.firstId, this.ij, this.ik });
        }
    }
}
