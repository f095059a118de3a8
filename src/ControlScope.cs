/*
 * Holds a fixed palette of shared colors as static readonly ToolboxStack fields, each built once,
 * in textual order, when the type initializes. Most come from hex text through CleanFile. Others
 * come from byte or fractional RGBA through the GenerateFile overloads, from AddOptions with zero
 * hue and saturation (which yields grays), or from ToolboxStack's named static properties. The
 * class keeps no instance state.
 */
namespace IxdaRex
{
    public class ControlScope
    {
        public ControlScope()
        {
        }

        /// <summary>
        /// CleanFile parses the text as hex with int.Parse and defaults to alpha 255; a parse
        /// failure stops type initialization, so every later access to ControlScope throws
        /// TypeInitializationException.
        /// </summary>
        public static readonly ToolboxStack keywordsList = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65568));
        public static readonly ToolboxStack pathHandle = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65581));
        public static readonly ToolboxStack userData = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65594));
        public static readonly ToolboxStack versionLength = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65607));
        public static readonly ToolboxStack nodeMap = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65620));
        public static readonly ToolboxStack variableList = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65633));
        public static readonly ToolboxStack firstCancel = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65646));
        public static readonly ToolboxStack managerEnabled = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65659));
        public static readonly ToolboxStack nextVariable = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65672));
        public static readonly ToolboxStack previousAddress = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65685));
        /// <summary>
        /// The float overload scales each part by 255 and truncates: red 1 becomes 255 and alpha
        /// 0.8 becomes 204.
        /// </summary>
        public static readonly ToolboxStack dataID = ToolboxStack.GenerateFile(1f, 0f, 0f, 0.8f);
        public static readonly ToolboxStack fontList = ToolboxStack.GenerateFile(0f, 0f, 1f, 0.8f);
        public static readonly ToolboxStack options = ToolboxStack.GenerateFile(0.2f, 0.2f, 0.2f, 0.8f);
        public static readonly ToolboxStack nextUserData = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65698));
        public static readonly ToolboxStack logLength = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65711));
        /// <summary>
        /// With saturation 0, AddOptions ignores hue and sets all three channels to brightness
        /// times 255, rounded: 0.96 gives 245, 245, 245.
        /// </summary>
        public static readonly ToolboxStack nameInstance = ToolboxStack.AddOptions(0f, 0f, 0.96f, 1f);
        /// <summary>
        /// Integer literals in byte range pick the byte overload, so these are raw channel values
        /// with alpha 180.
        /// </summary>
        public static readonly ToolboxStack outputInstance = ToolboxStack.GenerateFile(28, 58, 14, 180);
        /// <summary>
        /// The ToolboxStack property builds a new instance on each read; this field keeps the one
        /// read at initialization.
        /// </summary>
        public static readonly ToolboxStack wrapperHeader = ToolboxStack.ReduceMethod;
        public static readonly ToolboxStack lastId = ToolboxStack.GenerateFile(112, 112, 117);
        public static readonly ToolboxStack nodeDisposed = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65724));
        public static readonly ToolboxStack propStoreToken = ToolboxStack.GenerateFile(110, 0, 1);
        /// <summary>
        /// This gives gray 8 (0.03 × 255 = 7.65, plus 0.5, truncated) at alpha 20 (0.08 × 255 =
        /// 20.4, truncated).
        /// </summary>
        public static readonly ToolboxStack fontCollection = ToolboxStack.AddOptions(0f, 0f, 0.03f, 0.08f);
        public static readonly ToolboxStack queryCache = ToolboxStack.AddOptions(0f, 0f, 0.03f, 0.21f);
        public static readonly ToolboxStack keywordsLength = ToolboxStack.AddOptions(0f, 0f, 0.7f, 0.6f);
        public static readonly ToolboxStack cancelHeader = ToolboxStack.LoadPackage;
        public static readonly ToolboxStack parentUri = ToolboxStack.AddOptions(0f, 0f, 0.1f, 1f);
        /// <summary>
        /// These five fields hold equal values (64 = 0.25 × 255 + 0.5, truncated) but separate
        /// instances, so == between them compares references and gives false.
        /// </summary>
        public static readonly ToolboxStack fontLength = ToolboxStack.AddOptions(0f, 0f, 0.25f, 1f);
        public static readonly ToolboxStack previousOutput = ToolboxStack.AddOptions(0f, 0f, 0.25f, 1f);
        public static readonly ToolboxStack lockMap = ToolboxStack.AddOptions(0f, 0f, 0.25f, 1f);
        public static readonly ToolboxStack valuesCollection = ToolboxStack.AddOptions(0f, 0f, 0.25f, 1f);
        public static readonly ToolboxStack logSet = ToolboxStack.AddOptions(0f, 0f, 0.25f, 1f);
        public static readonly ToolboxStack previousCaption = ToolboxStack.GenerateFile(195, 0, 0);
        public static readonly ToolboxStack rootAddress = ToolboxStack.GenerateFile(195, 0, 0);
        public static readonly ToolboxStack lastPath = ToolboxStack.AddOptions(0f, 0f, 0.35f, 1f);
        public static readonly ToolboxStack keywordsInstance = ToolboxStack.AddOptions(0f, 0f, 0.65f, 1f);
        /// <summary>
        /// Alpha 0.3 becomes (byte)76.5, that is 76, on top of the parsed hex color.
        /// </summary>
        public static readonly ToolboxStack categoryLength = ToolboxStack.CleanFile(ImageStream.ReduceMethod(13571), 0.3f);
        public static readonly ToolboxStack nameAvailable = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65737));
        public static readonly ToolboxStack queryLength = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65750));
        public static readonly ToolboxStack reasonInitialized = ToolboxStack.CleanFile(ImageStream.ReduceMethod(65763));
        public static readonly ToolboxStack querySet = ToolboxStack.GenerateFile(254, 210, 206);
        public static readonly ToolboxStack cancelPosition = ToolboxStack.GenerateFile(255, 236, 207);
        public static readonly ToolboxStack sessionToken = ToolboxStack.GenerateFile(224, 240, 215);
        public static readonly ToolboxStack nextContainer = ToolboxStack.GenerateFile(255, 185, 185);
    }
}
