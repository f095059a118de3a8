/*
 * Exception with a fixed message that wraps an inner exception. It stores the payload reference,
 * correlation id provider and tenant id in Data under three keys so that handlers can read them
 * back.
 */
namespace IxdaRex {
    using System;

    public class ComponentOptions : Exception {
        public ComponentOptions(Exception       innerException, string payloadReference,
            string correlationIdProvider, string tenantId) : base(ImageStream.ReduceMethod(63187), innerException) {
            Data[ImageStream.ReduceMethod(63232)] = payloadReference;
            Data[ImageStream.ReduceMethod(63257)]  = correlationIdProvider;
            Data[ImageStream.ReduceMethod(63282)]  = tenantId;
        }
    }
}
