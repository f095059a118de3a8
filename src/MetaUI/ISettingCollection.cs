using System.Collections;

namespace MetaUI
{
    public interface ISettingCollection
    {
        /// <summary>
        /// This is the name the collection element should use in its XML name when Serialized.
        /// </summary>
        string ElementName { get; }

        void Clear();
        /// <summary>
        /// Takes object, so the implementation must check the element type itself.
        /// </summary>
        void Insert(object item);

        /// <summary>
        /// This should call new on the inner element type and return it.
        /// </summary>
        /// <returns>object.</returns>
        object CreateElement();

        /// <summary>
        /// Generally, it is enough to return the return value of the underlying collection's own GetEnumerator.
        /// </summary>
        /// <returns>An IEnumerator.</returns>
        IEnumerator GetEnumerator();
    }

}
