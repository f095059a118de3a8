// Stand-in for ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting (Actipro SyntaxEditor, served by no
// registry): the process-wide registry of classification types and the colours they are drawn in.
using System.Collections.Generic;
using System.Windows.Media;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting
{
    public interface IHighlightingStyle
    {
        Brush Foreground { get; }

        Brush Background { get; }
    }

    public class AmbientHighlightingStyleRegistry : IClassificationTypeRegistry
    {
        readonly Dictionary<string, IClassificationType> types = new Dictionary<string, IClassificationType>();
        readonly Dictionary<string, IHighlightingStyle> styles = new Dictionary<string, IHighlightingStyle>();

        public static AmbientHighlightingStyleRegistry Instance { get; } = new AmbientHighlightingStyleRegistry();

        public IClassificationType this[string key]
        {
            get
            {
                IClassificationType type;
                return types.TryGetValue(key, out type) ? type : null;
            }
        }

        public IEnumerable<IClassificationType> ClassificationTypes
        {
            get { return types.Values; }
        }

        public void Register(IClassificationType classificationType, IHighlightingStyle style)
        {
            types[classificationType.Key] = classificationType;
            styles[classificationType.Key] = style;
        }

        public IHighlightingStyle GetStyle(IClassificationType classificationType)
        {
            IHighlightingStyle style;
            return styles.TryGetValue(classificationType.Key, out style) ? style : null;
        }
    }
}

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation
{
    public class HighlightingStyle : IHighlightingStyle
    {
        public HighlightingStyle(Brush foreground, Brush background)
        {
            Foreground = foreground;
            Background = background;
        }

        public Brush Foreground { get; }

        public Brush Background { get; }
    }
}
