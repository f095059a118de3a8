/*
 * Static holders for the current StubFactory and EditorDesigner. ReduceMethod replaces the product
 * info, and Features keeps the instance created at startup.
 */
namespace IxdaRex {
    public static class PackageManager {
        public static StubFactory ProductInfo {
            get => productInfo;
            private set => productInfo = value;
        }

        public static EditorDesigner Features {
            get => features;
            private set => features = value;
        }

        public static void ReduceMethod(StubFactory info) => ProductInfo = info;
        private static StubFactory productInfo = new ProductInfo();
        private static EditorDesigner features = new EditorDesigner();
    }
}
