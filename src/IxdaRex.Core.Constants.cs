/*
 * Supplies fixed product values as a StubFactory: ProductOS is NotSpecified, PP2Platform is
 * OptionsCollection.keywordsList, and the four string properties all return the string
 * ImageStream.ReduceMethod gives for 63025.
 */
#pragma warning disable CS0067
namespace IxdaRex {
    using System;

    public class ControlSet : StubFactory {
        public Plugin AboutInfo {
            get => aboutInfo;
            set => aboutInfo = value;
        }

        public string AppDataFolder => ImageStream.ReduceMethod(63025);
        public string UncheckGroup => ImageStream.ReduceMethod(63025);

        public Seldevel.Common.ProductOS ProductOS => Seldevel.Common.ProductOS.NotSpecified;

        public string UpdateMemory => ImageStream.ReduceMethod(63025);

        public string ReduceMethod => ImageStream.ReduceMethod(63025);

        public OptionsCollection PP2Platform => OptionsCollection.keywordsList;

        /// <summary>
        /// Built once for each ControlSet instance, so the time it records is the moment of
        /// construction, not the moment of each read.
        /// </summary>
        private Plugin aboutInfo = new Plugin(ImageStream.ReduceMethod(63025), ImageStream.ReduceMethod(63052), DateTime.UtcNow);
    }
}
