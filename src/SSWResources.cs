/*
 * Defines eight sealed, generic, immutable holders, each capturing one to four values in readonly
 * fields that the constructor sets once and getter-only properties expose. Equality is by value.
 * Two instances are equal only when they have the same closed generic type and every member
 * matches under EqualityComparer<T>.Default. GetHashCode folds the member hashes in declaration
 * order, so equal instances hash alike and can serve as dictionary keys. ToString takes a template
 * from ConfigSet.PublishIcon, using a number fixed per class, and an array from
 * XmlFileContext.ClearTextFile, passing the member count. It fills that array with the members'
 * strings in declaration order and formats. The classes keep no static state of their own and need
 * no particular call order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace IxdaRex
{
    /// <summary>
    /// Holds subject, textBody and htmlBody. The constructor stores them without any check, so any
    /// of them may be null and still take part in equality, hashing and formatting.
    /// </summary>
    internal sealed class ServerFactory<TSubject, TTextBody, THtmlBody>
    {
        readonly TSubject subject;
        readonly TTextBody textBody;
        readonly THtmlBody htmlBody;
        public ServerFactory(TSubject subject, TTextBody textBody, THtmlBody htmlBody)
        {
            this.subject = subject;
            this.textBody = textBody;
            this.htmlBody = htmlBody;
        }
        public TSubject Subject
        {
            get { return subject; }
        }
        public TTextBody TextBody
        {
            get { return textBody; }
        }
        public THtmlBody HtmlBody
        {
            get { return htmlBody; }
        }
        public override bool Equals(object value)
        {
            // Returns false for null or for any object that is not this exact closed generic type;
            // since the class is sealed, no subclass can ever compare equal. Members are compared
            // in declaration order and the && chain stops at the first mismatch. Two null members
            // count as equal under the default comparer.
            return value is ServerFactory<TSubject, TTextBody, THtmlBody> other && EqualityComparer<TSubject>.Default.Equals(subject, other.subject) && EqualityComparer<TTextBody>.Default.Equals(textBody, other.textBody) && EqualityComparer<THtmlBody>.Default.Equals(htmlBody, other.htmlBody);
        }
        public override int GetHashCode()
        {
            // Starts from a class-specific constant seed, the wrapped product inside unchecked,
            // then for each member multiplies the running total by -1521134295 and adds that
            // member's hash. Because earlier hashes are multiplied again, the same values in
            // another order usually hash differently. A null member contributes 0. Equal instances
            // give equal hashes only while the members' own hashes stay stable.
            return ((unchecked(-1521134295 * 1368727663) + EqualityComparer<TSubject>.Default.GetHashCode(subject)) * -1521134295 + EqualityComparer<TTextBody>.Default.GetHashCode(textBody)) * -1521134295 + EqualityComparer<THtmlBody>.Default.GetHashCode(htmlBody);
        }
        public override string ToString()
        {
            // The format text comes from ConfigSet.PublishIcon and the array from
            // XmlFileContext.ClearTextFile. The array needs at least as many slots as are filled
            // below, and a placeholder index past the array's end makes string.Format throw.
            string format = ConfigSet.PublishIcon(1);
            object[] args = XmlFileContext.ClearTextFile(3);
            // A null member becomes a null argument, which string.Format writes as an empty
            // string.
            args[0] = subject?.ToString();
            args[1] = textBody?.ToString();
            args[2] = htmlBody?.ToString();
            // Members were already turned into strings by their parameterless ToString, in the
            // current culture. Any format specifier in the template therefore applies to a string,
            // not to the original number or date.
            return string.Format((IFormatProvider)null, format, args);
        }
    }
    /// <summary>
    /// Holds two values; the properties sentinelName and machineID return sentinelNameValue and
    /// machineIdValue unchanged.
    /// </summary>
    internal sealed class ComponentEventArgs<TSentinelName, TMachineId>
    {
        readonly TSentinelName sentinelNameValue;
        readonly TMachineId machineIdValue;
        public ComponentEventArgs(TSentinelName sentinelName, TMachineId machineId)
        {
            sentinelNameValue = sentinelName;
            machineIdValue = machineId;
        }
        public TSentinelName sentinelName
        {
            get { return sentinelNameValue; }
        }
        public TMachineId machineID
        {
            get { return machineIdValue; }
        }
        public override bool Equals(object value)
        {
            return value is ComponentEventArgs<TSentinelName, TMachineId> other && EqualityComparer<TSentinelName>.Default.Equals(sentinelNameValue, other.sentinelNameValue) && EqualityComparer<TMachineId>.Default.Equals(machineIdValue, other.machineIdValue);
        }
        /// <summary>
        /// Same scheme as ServerFactory with two members: the result is (seed + h1) * -1521134295 +
        /// h2, where h1 and h2 are the member hashes. If both members are null, h1 = h2 = 0 and the
        /// result is seed * -1521134295.
        /// </summary>
        public override int GetHashCode() => (unchecked(-1521134295 * 225348803) + EqualityComparer<TSentinelName>.Default.GetHashCode(sentinelNameValue)) * -1521134295 + EqualityComparer<TMachineId>.Default.GetHashCode(machineIdValue);
        public override string ToString()
        {
            // The template chosen by 104 receives sentinelName as argument 0 and machineID as
            // argument 1.
            string format = ConfigSet.PublishIcon(104);
            object[] args = XmlFileContext.ClearTextFile(2);
            args[0] = sentinelNameValue?.ToString();
            args[1] = machineIdValue?.ToString();
            return string.Format((IFormatProvider)null, format, args);
        }
    }
    /// <summary>
    /// Pairs a col value with an index value. Equality and hashing keep the order col then index,
    /// so (col: a, index: b) and (col: b, index: a) are unequal even when both type parameters are
    /// the same.
    /// </summary>
    internal sealed class IconHelper<TCol, TIndex>
    {
        readonly TCol colValue;
        readonly TIndex indexValue;
        public IconHelper(TCol col, TIndex index)
        {
            colValue = col;
            indexValue = index;
        }
        public TCol col
        {
            get { return colValue; }
        }
        public TIndex index
        {
            get { return indexValue; }
        }
        public override bool Equals(object value)
        {
            return value is IconHelper<TCol, TIndex> other && EqualityComparer<TCol>.Default.Equals(colValue, other.colValue) && EqualityComparer<TIndex>.Default.Equals(indexValue, other.indexValue);
        }
        public override int GetHashCode() => (unchecked(-1521134295 * -13861864) + EqualityComparer<TCol>.Default.GetHashCode(colValue)) * -1521134295 + EqualityComparer<TIndex>.Default.GetHashCode(indexValue);
        public override string ToString()
        {
            // The template chosen by 187 receives col as argument 0 and index as argument 1.
            string format = ConfigSet.PublishIcon(187);
            object[] args = XmlFileContext.ClearTextFile(2);
            args[0] = colValue?.ToString();
            args[1] = indexValue?.ToString();
            return string.Format((IFormatProvider)null, format, args);
        }
    }
    /// <summary>
    /// Holds success and message. It shares those parameter names with ProcessSite but is a
    /// separate type, so the exact-type check in Equals means a MemoryContext never equals a
    /// ProcessSite, even with matching success and message.
    /// </summary>
    internal sealed class MemoryContext<TSuccess, TMessage>
    {
        readonly TSuccess successValue;
        readonly TMessage messageValue;
        public MemoryContext(TSuccess success, TMessage message)
        {
            successValue = success;
            messageValue = message;
        }
        public TSuccess success
        {
            get { return successValue; }
        }
        public TMessage message
        {
            get { return messageValue; }
        }
        public override bool Equals(object value)
        {
            return value is MemoryContext<TSuccess, TMessage> other && EqualityComparer<TSuccess>.Default.Equals(successValue, other.successValue) && EqualityComparer<TMessage>.Default.Equals(messageValue, other.messageValue);
        }
        public override int GetHashCode() => (unchecked(-1521134295 * -1703661756) + EqualityComparer<TSuccess>.Default.GetHashCode(successValue)) * -1521134295 + EqualityComparer<TMessage>.Default.GetHashCode(messageValue);
        public override string ToString()
        {
            string format = ConfigSet.PublishIcon(251);
            object[] args = XmlFileContext.ClearTextFile(2);
            // Neither member is required to be bool or string; each is written through its own
            // ToString, and a null one stays null in the array.
            args[0] = successValue?.ToString();
            args[1] = messageValue?.ToString();
            return string.Format((IFormatProvider)null, format, args);
        }
    }
    /// <summary>
    /// Holds four values; it is the widest holder in this group, and all four take part in
    /// equality, hashing and formatting.
    /// </summary>
    internal sealed class ProcessSite<TSuccess, TMessage, TShortenedUrl, TConfigLink>
    {
        readonly TSuccess successValue;
        readonly TMessage messageValue;
        readonly TShortenedUrl shortenedUrlValue;
        readonly TConfigLink configLinkValue;
        public ProcessSite(TSuccess success, TMessage message, TShortenedUrl shortenedUrl, TConfigLink configLink)
        {
            successValue = success;
            messageValue = message;
            shortenedUrlValue = shortenedUrl;
            configLinkValue = configLink;
        }
        public TSuccess success
        {
            get { return successValue; }
        }
        public TMessage message
        {
            get { return messageValue; }
        }
        public TShortenedUrl shortenedUrl
        {
            get { return shortenedUrlValue; }
        }
        public TConfigLink configLink
        {
            get { return configLinkValue; }
        }
        public override bool Equals(object value)
        {
            return value is ProcessSite<TSuccess, TMessage, TShortenedUrl, TConfigLink> other && EqualityComparer<TSuccess>.Default.Equals(successValue, other.successValue) && EqualityComparer<TMessage>.Default.Equals(messageValue, other.messageValue) && EqualityComparer<TShortenedUrl>.Default.Equals(shortenedUrlValue, other.shortenedUrlValue) && EqualityComparer<TConfigLink>.Default.Equals(configLinkValue, other.configLinkValue);
        }
        /// <summary>
        /// With k = -1521134295 and member hashes h1 to h4, the result is (((seed + h1) * k + h2) *
        /// k + h3) * k + h4. The success hash is therefore multiplied three times and the
        /// configLink hash not at all.
        /// </summary>
        public override int GetHashCode() => ((((unchecked(-1521134295 * 259074571) + EqualityComparer<TSuccess>.Default.GetHashCode(successValue)) * -1521134295 + EqualityComparer<TMessage>.Default.GetHashCode(messageValue)) * -1521134295 + EqualityComparer<TShortenedUrl>.Default.GetHashCode(shortenedUrlValue)) * -1521134295 + EqualityComparer<TConfigLink>.Default.GetHashCode(configLinkValue));
        public override string ToString()
        {
            string format = ConfigSet.PublishIcon(320);
            // Slots 0 to 3 take success, message, shortenedUrl and configLink in that order; the
            // template from 320 decides which of them appear in the text.
            object[] args = XmlFileContext.ClearTextFile(4);
            args[0] = successValue?.ToString();
            args[1] = messageValue?.ToString();
            args[2] = shortenedUrlValue?.ToString();
            args[3] = configLinkValue?.ToString();
            return string.Format((IFormatProvider)null, format, args);
        }
    }
    /// <summary>
    /// Holds three values. The generic parameters are unconstrained despite their count-like names,
    /// so the counts need not be numbers and no arithmetic is done on them here.
    /// </summary>
    internal sealed class FunctionService<TAllSessionCount, TAssociatedSessionsCount, TInfo>
    {
        readonly TAllSessionCount allSessionCountValue;
        readonly TAssociatedSessionsCount associatedSessionsCountValue;
        readonly TInfo infoValue;
        public FunctionService(TAllSessionCount allSessionCount, TAssociatedSessionsCount associatedSessionsCount, TInfo info)
        {
            allSessionCountValue = allSessionCount;
            associatedSessionsCountValue = associatedSessionsCount;
            infoValue = info;
        }
        public TAllSessionCount allSessionCount
        {
            get { return allSessionCountValue; }
        }
        public TAssociatedSessionsCount associatedSessionsCount
        {
            get { return associatedSessionsCountValue; }
        }
        public TInfo info
        {
            get { return infoValue; }
        }
        public override bool Equals(object value)
        {
            return value is FunctionService<TAllSessionCount, TAssociatedSessionsCount, TInfo> other && EqualityComparer<TAllSessionCount>.Default.Equals(allSessionCountValue, other.allSessionCountValue) && EqualityComparer<TAssociatedSessionsCount>.Default.Equals(associatedSessionsCountValue, other.associatedSessionsCountValue) && EqualityComparer<TInfo>.Default.Equals(infoValue, other.infoValue);
        }
        /// <summary>
        /// Follows the three-member form shared with ServerFactory, folding allSessionCount, then
        /// associatedSessionsCount, then info into the seed.
        /// </summary>
        public override int GetHashCode() => (((unchecked(-1521134295 * -1691355565) + EqualityComparer<TAllSessionCount>.Default.GetHashCode(allSessionCountValue)) * -1521134295 + EqualityComparer<TAssociatedSessionsCount>.Default.GetHashCode(associatedSessionsCountValue)) * -1521134295 + EqualityComparer<TInfo>.Default.GetHashCode(infoValue));
        public override string ToString()
        {
            string format = ConfigSet.PublishIcon(466);
            object[] args = XmlFileContext.ClearTextFile(3);
            args[0] = allSessionCountValue?.ToString();
            args[1] = associatedSessionsCountValue?.ToString();
            args[2] = infoValue?.ToString();
            return string.Format((IFormatProvider)null, format, args);
        }
    }
    /// <summary>
    /// Wraps a single status value, giving it value equality and a formatted text form.
    /// </summary>
    internal sealed class PcitureSite<TStatus>
    {
        readonly TStatus statusValue;
        public PcitureSite(TStatus status)
        {
            statusValue = status;
        }
        public TStatus status
        {
            get { return statusValue; }
        }
        public override bool Equals(object value)
        {
            return value is PcitureSite<TStatus> other && EqualityComparer<TStatus>.Default.Equals(statusValue, other.statusValue);
        }
        /// <summary>
        /// With one member the hash is just seed + h. For example, a status whose hash is 7 gives
        /// unchecked(-1521134295 * -1292895667) + 7, and a null status leaves the seed alone.
        /// </summary>
        public override int GetHashCode() => (unchecked(-1521134295 * -1292895667) + EqualityComparer<TStatus>.Default.GetHashCode(statusValue));
        public override string ToString()
        {
            string format = ConfigSet.PublishIcon(608);
            // ClearTextFile is asked for one slot, the fewest of any holder here.
            object[] args = XmlFileContext.ClearTextFile(1);
            args[0] = statusValue?.ToString();
            return string.Format((IFormatProvider)null, format, args);
        }
    }
    /// <summary>
    /// Pairs a value exposed as Type with one exposed as Attribute. TType and TAttribute are
    /// unconstrained, so neither has to be a System.Type or a System.Attribute.
    /// </summary>
    internal sealed class TreeNodeResolver<TType, TAttribute>
    {
        readonly TType typeValue;
        readonly TAttribute attributeValue;
        /// <summary>
        /// The parameter nodeType is stored as typeValue and returned by the Type property.
        /// </summary>
        public TreeNodeResolver(TType nodeType, TAttribute attribute)
        {
            typeValue = nodeType;
            attributeValue = attribute;
        }
        public TType Type
        {
            get { return typeValue; }
        }
        public TAttribute Attribute
        {
            get { return attributeValue; }
        }
        public override bool Equals(object value)
        {
            return value is TreeNodeResolver<TType, TAttribute> other && EqualityComparer<TType>.Default.Equals(typeValue, other.typeValue) && EqualityComparer<TAttribute>.Default.Equals(attributeValue, other.attributeValue);
        }
        public override int GetHashCode() => (unchecked(-1521134295 * 687047826) + EqualityComparer<TType>.Default.GetHashCode(typeValue)) * -1521134295 + EqualityComparer<TAttribute>.Default.GetHashCode(attributeValue);
        public override string ToString()
        {
            // The template chosen by 645 receives Type as argument 0 and Attribute as argument 1.
            string format = ConfigSet.PublishIcon(645);
            object[] args = XmlFileContext.ClearTextFile(2);
            args[0] = typeValue?.ToString();
            args[1] = attributeValue?.ToString();
            return string.Format((IFormatProvider)null, format, args);
        }
    }
}
