/*
 * Asynchronously yields bytes from a string, a license and an int defaulting to -1.
 */
using System.Threading.Tasks;
using Seldevel.Licensing;

namespace IxdaRex;

public interface AddinHelper
{
  Task<byte[]> ClearTextFile(string currentWrapper, ILicense handlerInitialized, int userDataInitialized = -1);
}
