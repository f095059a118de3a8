using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxdaRex
{
    /// <summary>
    /// HTTP client of the licence engine: a form post, a command with or without the credential
    /// field, and a message whose answer is not read.
    /// </summary>
    public interface BitmapEditor
    {
        Task<string> Post(Dictionary<string, string> values);

        Task<string> GetLicensePath(string command, bool includeCred);

        void UpdateLicensePath(string message);
    }
}
