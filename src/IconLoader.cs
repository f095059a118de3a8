using Seldevel.Model;

namespace IxdaRex
{
    public class IconLoader
    {
        private string name_;
        private string id_;
        public IconLoader(string name, string id)
        {
            ID = id;
            Name = name;
        }
        public string Name { get { return name_; } set { name_ = value; } }
        public string ID { get { return id_; } set { id_ = value; } }
        /// <summary>
        /// Lists and combo boxes show the Name through this override.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
