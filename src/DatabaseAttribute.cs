namespace IxdaRex
{
    public class DatabaseAttribute
    {
        public DatabaseAttribute()
        {
        }

        bool _userCancelled = false;
        public bool UserCancelled
        {
            get { return _userCancelled; }
            set { _userCancelled = value; }
        }

        int _exitCode = 0;
        public int ExitCode
        {
            get { return _exitCode; }
            set { _exitCode = value; }
        }

        bool _ranSuccessfully = false;
        public bool RanSuccessfully
        {
            get { return _ranSuccessfully; }
            set { _ranSuccessfully = value; }
        }
    }
}
