// Stand-in for ActiproSoftware.Windows.Controls.SyntaxEditor.Indicators (Actipro SyntaxEditor, served by no
// registry): breakpoints and the current-statement marker laid on ranges of a document.
using System.Collections.Generic;
using System.Linq;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Tagging;
using ActiproSoftware.Text.Tagging.Implementation;

namespace ActiproSoftware.Text.Tagging.Implementation
{
    // The program finds the indicator tags and taggers through this namespace (the files that use them import
    // only it and ActiproSoftware.Text).
    public class BreakpointIndicatorTag : ITag
    {
        public BreakpointIndicatorTag()
        {
            IsEnabled = true;
        }

        public bool IsEnabled { get; set; }
    }

    public class CurrentStatementIndicatorTag : ITag
    {
    }

    public class BreakpointIndicatorTagger
    {
    }

    public class CurrentStatementIndicatorTagger
    {
    }
}

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Indicators
{

    public interface ITextRangeIndicatorManager<TTagger, TTag> where TTag : ITag
    {
        IEnumerable<TagVersionRange<TTag>> GetInstances(TextSnapshotRange range);

        TagVersionRange<TTag> FindNext(TextSnapshotOffset offset, TagSearchOptions<TTag> options);

        TagVersionRange<TTag> Toggle(TextSnapshotRange range, TTag tag);
    }

    public interface ISingleTextRangeIndicatorManager<TTagger, TTag> where TTag : ITag
    {
        TagVersionRange<TTag> SetInstance(TextSnapshotRange range);

        void Clear();
    }

    public class IndicatorManager
    {
        public IndicatorManager()
        {
            Breakpoints = new BreakpointManager();
            CurrentStatement = new CurrentStatementManager();
        }

        public BreakpointManager Breakpoints { get; }

        public CurrentStatementManager CurrentStatement { get; }
    }

    public class BreakpointManager : ITextRangeIndicatorManager<BreakpointIndicatorTagger, BreakpointIndicatorTag>
    {
        readonly List<TagVersionRange<BreakpointIndicatorTag>> instances = new List<TagVersionRange<BreakpointIndicatorTag>>();
        readonly List<TextSnapshotRange> ranges = new List<TextSnapshotRange>();

        public IEnumerable<TagVersionRange<BreakpointIndicatorTag>> GetInstances(TextSnapshotRange range)
        {
            for (int i = 0; i < instances.Count; i++)
            {
                if (ranges[i].StartOffset <= range.EndOffset && range.StartOffset <= ranges[i].EndOffset)
                {
                    yield return instances[i];
                }
            }
        }

        public TagVersionRange<BreakpointIndicatorTag> FindNext(TextSnapshotOffset offset, TagSearchOptions<BreakpointIndicatorTag> options)
        {
            return Enumerable.Range(0, instances.Count)
                .Where(i => ranges[i].StartOffset >= offset.Offset && (options?.Filter == null || options.Filter(instances[i])))
                .OrderBy(i => ranges[i].StartOffset)
                .Select(i => instances[i])
                .FirstOrDefault();
        }

        public TagVersionRange<BreakpointIndicatorTag> Toggle(TextSnapshotRange range, BreakpointIndicatorTag tag)
        {
            int index = ranges.FindIndex(r => r.StartOffset == range.StartOffset);
            if (index >= 0)
            {
                ranges.RemoveAt(index);
                instances.RemoveAt(index);
                return null;
            }
            var instance = new TagVersionRange<BreakpointIndicatorTag>(range, tag);
            ranges.Add(range);
            instances.Add(instance);
            return instance;
        }
    }

    public class CurrentStatementManager : ISingleTextRangeIndicatorManager<CurrentStatementIndicatorTagger, CurrentStatementIndicatorTag>
    {
        public TagVersionRange<CurrentStatementIndicatorTag> Instance { get; private set; }

        public TagVersionRange<CurrentStatementIndicatorTag> SetInstance(TextSnapshotRange range)
        {
            Instance = new TagVersionRange<CurrentStatementIndicatorTag>(range, new CurrentStatementIndicatorTag());
            return Instance;
        }

        public void Clear()
        {
            Instance = null;
        }
    }
}
