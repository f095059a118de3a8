/*
 * Extension methods on WebSocket that each receive one whole message, joining its frames. Every
 * frame lands in one reused buffer of lockDisposed bytes. A message that fits in a single frame is
 * returned straight from that buffer. Longer messages are copied frame by frame into a
 * MemoryStream until EndOfMessage. A frame of any type other than the one a method expects ends
 * the read, returning the receive result with a null or default payload. The generic overload
 * hands the assembled stream to AddinStream for deserialization.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace IxdaRex
{
    public static class QueueFactory
    {
        private const int DefaultBufferSize = 10240;

        /// <summary>
        /// A null stream means the first frame was not binary, so default(T0) is returned without
        /// calling the serializer; otherwise the stream is disposed once LoadConnection&lt;T0&gt;
        /// has read it.
        /// </summary>
        public static async Task<(WebSocketReceiveResult receive, T0 result)> LoadConnection<T0>(this WebSocket input, AddinStream serializer, CancellationToken addressAvailable = default, int lockDisposed = DefaultBufferSize)
        {
            (WebSocketReceiveResult receive, MemoryStream result) = await LoadConnection(input, addressAvailable, lockDisposed);
            if (result == null)
                return (receive, default);
            using (result)
                return (receive, serializer.LoadConnection<T0>(result));
        }

        public static async Task<(WebSocketReceiveResult receive, MemoryStream result)> LoadConnection(this WebSocket wrapperCount, CancellationToken addressAvailable = default, int lockDisposed = 10240)
        {
            MemoryStream stream = null;
            // The same buffer is filled by every ReceiveAsync, so each chunk is written out before
            // the next call overwrites it.
            ArraySegment<byte> buffer = new ArraySegment<byte>(new byte[lockDisposed]);
            WebSocketReceiveResult receive;
            do
            {
                receive = await wrapperCount.ReceiveAsync(buffer, addressAvailable);
                switch (receive.MessageType)
                {
                    default:
                        return (receive, null);
                    case WebSocketMessageType.Binary:
                        // Single-frame fast path: a 300-byte message with the default 10240-byte
                        // buffer returns a stream over buffer bytes 0 to 299, with no copy.
                        if (stream == null && receive.EndOfMessage)
                            return (receive, new MemoryStream(buffer.Array, buffer.Offset, receive.Count));
                        (stream ?? (stream = new MemoryStream())).Write(buffer.Array, buffer.Offset, receive.Count);
                        break;
                }
            }
            while (!receive.EndOfMessage);
            // Writing left the position at the end, so without this rewind a reader would see an
            // empty stream.
            stream.Seek(0, SeekOrigin.Begin);
            return (receive, stream);
        }

        /// <summary>
        /// Same receive loop, but the bytes are returned as an ArraySegment and the stream is
        /// always disposed, because ToArray has already copied its contents.
        /// </summary>
        public static async Task<(WebSocketReceiveResult receive, ArraySegment<byte> result)> RegisterIcon(this WebSocket wrapperCount, CancellationToken addressAvailable = default, int lockDisposed = 10240)
        {
            MemoryStream stream = null;
            try
            {
                ArraySegment<byte> buffer = new ArraySegment<byte>(new byte[lockDisposed]);
                WebSocketReceiveResult receive;
                do
                {
                    receive = await wrapperCount.ReceiveAsync(buffer, addressAvailable);
                    switch (receive.MessageType)
                    {
                        default:
                            return (receive, default);
                        case WebSocketMessageType.Binary:
                            if (stream == null && receive.EndOfMessage)
                                return (receive, new ArraySegment<byte>(buffer.Array, buffer.Offset, receive.Count));
                            (stream ?? (stream = new MemoryStream())).Write(buffer.Array, buffer.Offset, receive.Count);
                            break;
                    }
                }
                while (!receive.EndOfMessage);
                stream.Seek(0, SeekOrigin.Begin);
                // ToArray copies the whole stream whatever its position, so the preceding Seek
                // does not change the result.
                return (receive, new ArraySegment<byte>(stream.ToArray()));
            }
            finally
            {
                stream?.Dispose();
            }
        }

        /// <summary>
        /// Text-message variant of the same loop; the encoding defaults to UTF-8 when null is
        /// passed.
        /// </summary>
        public static async Task<(WebSocketReceiveResult receive, string result)> SelectVector(this WebSocket wrapperCount, Encoding addressAvailable = null, CancellationToken lockDisposed = default, int containerList = 10240)
        {
            MemoryStream stream = null;
            addressAvailable = addressAvailable ?? Encoding.UTF8;
            try
            {
                ArraySegment<byte> buffer = new ArraySegment<byte>(new byte[containerList]);
                WebSocketReceiveResult receive;
                do
                {
                    receive = await wrapperCount.ReceiveAsync(buffer, lockDisposed);
                    switch (receive.MessageType)
                    {
                        default:
                            return (receive, null);
                        case WebSocketMessageType.Text:
                            // Decoding waits until the whole message is assembled, so a multi-byte
                            // character split across two frames still decodes correctly.
                            if (stream == null && receive.EndOfMessage)
                                return (receive, addressAvailable.GetString(buffer.Array, buffer.Offset, receive.Count));
                            (stream ?? (stream = new MemoryStream())).Write(buffer.Array, buffer.Offset, receive.Count);
                            break;
                    }
                }
                while (!receive.EndOfMessage);
                stream.Seek(0, SeekOrigin.Begin);
                return (receive, addressAvailable.GetString(stream.ToArray()));
            }
            finally
            {
                stream?.Dispose();
            }
        }
    }
}
