/*
 * Holds a file name and a file path as a mutable pair. The constructor sets both through the
 * properties, which store and return values unchecked, so null or empty strings are kept as given.
 */
namespace IxdaRex
{
    public class GroupContext
    {
        private string fileName;
        private string filePath;

        public GroupContext(string fileName, string filePath)
        {
            FileName = fileName;
            FilePath = filePath;
        }

        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }
    }
}
