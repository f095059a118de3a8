/*
 * Holds three values of generic types that are fixed at construction, compares and hashes them
 * field by field, and formats them as text using a format string and an argument array taken from
 * other classes. The fields never change, so equality and hash stay stable when instances are used
 * as keys.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace IxdaRex
{
    internal sealed class ActivatorQueue<T0, T1, T2>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T0 subject;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T1 textBody;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T2 htmlBody;

        [DebuggerHidden]
        public ActivatorQueue(T0 a, T1 b, T2 c)
        {
            subject = a;
            textBody = b;
            htmlBody = c;
        }

        public T0 Subject => subject;

        public T1 TextBody => textBody;

        public T2 HtmlBody => htmlBody;

        [DebuggerHidden]
        public override bool Equals(object i)
        {
            // A null argument or another type makes the cast yield null, so the result is false;
            // two null fields count as equal.
            var activatorQueue = i as ActivatorQueue<T0, T1, T2>;
            return activatorQueue != null &&
                   EqualityComparer<T0>.Default.Equals(subject, activatorQueue.subject) &&
                   EqualityComparer<T1>.Default.Equals(textBody, activatorQueue.textBody) &&
                   EqualityComparer<T2>.Default.Equals(htmlBody, activatorQueue.htmlBody);
        }

        [DebuggerHidden]
        public override int GetHashCode()
        {
            // Folds each field's hash in field order, so instances that Equals matches get the
            // same hash.
            return (((unchecked(1368727663 * -1521134295) + EqualityComparer<T0>.Default.GetHashCode(subject)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(textBody)) *
                    -1521134295) + EqualityComparer<T2>.Default.GetHashCode(htmlBody);
        }

        [DebuggerHidden]
        public override string ToString()
        {
            string format = MenuProvider.PublishProject(1);
            // The array needs at least three slots; a null field leaves its slot null, which
            // string.Format renders as empty text.
            object[] args = ProcessOptions.PublishProject(3);
            args[0] = subject?.ToString();
            args[1] = textBody?.ToString();
            args[2] = htmlBody?.ToString();
            return string.Format(null, format, args);
        }
    }
}
