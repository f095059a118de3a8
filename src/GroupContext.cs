namespace IxdaRex
{
    /// <summary>
    /// Pairs a file name with its path; both can be changed after construction.
    /// </summary>
    public class GroupContext
    {
        private string keywordsList;
        private string pathHandle;

        public GroupContext(string keywordsList, string pathHandle)
        {
            FileName = keywordsList;
            FilePath = pathHandle;
        }

        public string FileName
        {
            get
            {
                return keywordsList;
            }
            set
            {
                keywordsList = value;
            }
        }

        public string FilePath
        {
            get
            {
                return pathHandle;
            }
            set
            {
                pathHandle = value;
            }
        }
    }
}
