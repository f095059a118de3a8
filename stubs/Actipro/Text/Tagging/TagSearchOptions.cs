// Stand-in for ActiproSoftware.Text.Tagging (Actipro text model, served by no registry): tags laid on ranges of text,
// and the options of a search for them.
using System;

namespace ActiproSoftware.Text.Tagging
{
    public interface ITag
    {
    }

    public class TagVersionRange<T> where T : ITag
    {
        public TagVersionRange(TextSnapshotRange range, T tag)
        {
            VersionRange = new TextVersionRange(range);
            Tag = tag;
        }

        public TextVersionRange VersionRange { get; }

        public T Tag { get; }
    }
}

namespace ActiproSoftware.Text.Tagging.Implementation
{
    public class TagSearchOptions<T> where T : ActiproSoftware.Text.Tagging.ITag
    {
        public Func<ActiproSoftware.Text.Tagging.TagVersionRange<T>, bool> Filter { get; set; }
    }
}
