/*
 * Reads exactly a requested number of bytes from a network stream into the start of a buffer, in
 * async and blocking forms that share one loop. Each returns the count on success, or -1 when the
 * stream ends early or is disposed or unusable.
 */
using System;
using System.Threading.Tasks;

namespace Remoting
{
    public static class TransportHelper
    {
        public static async Task<int> ReadBytesAsync(this System.Net.Sockets.NetworkStream stream, byte[] buffer, int count)
        {
            try
            {
                int readed = 0;
                int toRead = count;
                while (toRead > 0)
                {
                    // One read may return fewer bytes than asked, so the loop keeps filling from
                    // offset readed; e.g. count 8 read as 5 then 3 returns 8.
                    int bytes = await stream.ReadAsync(buffer, readed, toRead).ConfigureAwait(false);
                    // Zero bytes means the stream has ended; any bytes already read stay in the
                    // buffer.
                    if (bytes <= 0)
                        return -1;
                    toRead -= bytes;
                    readed += bytes;
                }

                return count;
            }
            catch (ObjectDisposedException)
            {
                return -1;
            }
            catch (InvalidOperationException)
            {
                return -1;
            }
        }

        public static int ReadBytes(System.Net.Sockets.NetworkStream stream, byte[] buffer, int count)
        {
            try
            {
                int readed = 0;
                // A count of zero skips the loop and returns 0 without touching the stream.
                int toRead = count;
                while (toRead > 0)
                {
                    int bytes = stream.Read(buffer, readed, toRead);
                    if (bytes <= 0)
                        return -1;
                    toRead -= bytes;
                    readed += bytes;
                }

                return count;
            }
            catch (ObjectDisposedException)
            {
                return -1;
            }
            catch (InvalidOperationException)
            {
                return -1;
            }
        }
    }
}
