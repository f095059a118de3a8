/*
 * Immutable holder for three values of independent types, compared by value: two instances are
 * equal when all three members are equal under their default comparers. GetHashCode combines the
 * same three members, so equal instances hash alike.
 */
using System;
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class NodeCollection<T, U, V>
    {
        private readonly T subject;
        private readonly U textBody;
        private readonly V htmlBody;

        public NodeCollection(T subject, U textBody, V htmlBody)
        {
            this.subject = subject;
            this.textBody = textBody;
            this.htmlBody = htmlBody;
        }

        public T Subject { get { return subject; } }
        public U TextBody { get { return textBody; } }
        public V HtmlBody { get { return htmlBody; } }

        public override bool Equals(object obj)
        {
            var collection = obj as NodeCollection<T, U, V>;
            return collection != null &&
                   EqualityComparer<T>.Default.Equals(subject, collection.subject) &&
                   EqualityComparer<U>.Default.Equals(textBody, collection.textBody) &&
                   EqualityComparer<V>.Default.Equals(htmlBody, collection.htmlBody);
        }

        public override int GetHashCode()
        {
            // Each step multiplies the running hash by a fixed constant and adds the next member's
            // hash, so member order changes the result; the arithmetic wraps on overflow in the
            // default unchecked context.
            var hashCode = 1368727663;
            hashCode = hashCode * -1521134295 + EqualityComparer<T>.Default.GetHashCode(subject);
            hashCode = hashCode * -1521134295 + EqualityComparer<U>.Default.GetHashCode(textBody);
            hashCode = hashCode * -1521134295 + EqualityComparer<V>.Default.GetHashCode(htmlBody);
            return hashCode;
        }

        public override string ToString()
        {
            return $"{{{subject}}}, {{{textBody}}}, {{{htmlBody}}}";
        }
    }
}
