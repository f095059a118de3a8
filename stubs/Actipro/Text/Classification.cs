// Stand-in for the classification types of ActiproSoftware.Text (Actipro text model, served by no registry): the
// named kinds of text a lexer gives its tokens, and a registry of them by key.
using System.Collections.Generic;

namespace ActiproSoftware.Text
{
    public interface IClassificationType
    {
        string Key { get; }

        string Description { get; }
    }

    public interface IClassificationTypeRegistry
    {
        IClassificationType this[string key] { get; }

        IEnumerable<IClassificationType> ClassificationTypes { get; }
    }
}

namespace ActiproSoftware.Text.Implementation
{
    public class ClassificationType : IClassificationType
    {
        public ClassificationType(string key, string description)
        {
            Key = key;
            Description = description;
        }

        public string Key { get; }

        public string Description { get; }
    }
}
