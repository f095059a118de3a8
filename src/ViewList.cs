/*
 * Extension methods that read one complete WebSocket message, whatever number of frames it arrives
 * in, and return it as a MemoryStream, a byte segment or a decoded string. Each method receives
 * into one reused buffer until EndOfMessage. It returns early when the frame type is not the one
 * expected. A single-frame message is returned over the buffer itself, while longer ones are
 * collected in a MemoryStream.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace IxdaRex
{
    public static class ViewList
    {
        /// <summary>
        /// This is 10240 bytes. A 25000-byte message needs at least three receives, for example
        /// 10240, 10240, then 4520 with EndOfMessage set.
        /// </summary>
        private const int DefaultBufferSize = 1024 * 10;

        /// <summary>
        /// The caller owns the returned stream, which is positioned at 0. On the single-frame path
        /// it wraps the receive buffer rather than a copy. A non-binary frame, such as Text or
        /// Close, yields a null stream.
        /// </summary>
        public static async Task<(WebSocketReceiveResult webSocketReceiveResult, MemoryStream payloadStream)> UncheckGroup(this WebSocket webSocket, CancellationToken cancellationToken = default(CancellationToken), int bufferSize = DefaultBufferSize)
        {
            // A null value means nothing has been collected yet. The stream is only created once a
            // frame arrives without EndOfMessage.
            MemoryStream payloadStream = ProcessLayoutDeviceStream.keywordsList;
            ArraySegment<byte> buffer = new ArraySegment<byte>(ToolbarProvider.ReduceMethod(bufferSize));
            while (true)
            {
                WebSocketReceiveResult result = await webSocket.ReceiveAsync(buffer, cancellationToken);
                if (result.MessageType != WebSocketMessageType.Binary)
                {
                    return (result, null);
                }
                if (payloadStream == null && result.EndOfMessage)
                {
                    return (result, new MemoryStream(buffer.Array, buffer.Offset, result.Count));
                }
                if (payloadStream == null)
                {
                    payloadStream = new MemoryStream();
                }
                // The frame's bytes are copied out before the next ReceiveAsync overwrites the
                // shared buffer.
                payloadStream.Write(buffer.Array, buffer.Offset, result.Count);
                if (result.EndOfMessage)
                {
                    // Rewinding lets the caller read from the first byte instead of the end, where
                    // writing stopped.
                    payloadStream.Seek(0L, SeekOrigin.Begin);
                    return (result, payloadStream);
                }
            }
        }

        /// <summary>
        /// Unlike UncheckGroup, the multi-frame path returns a copy made by ToArray, so the segment
        /// stays valid after the finally block disposes the stream. The single-frame segment points
        /// into the receive buffer.
        /// </summary>
        public static async Task<(WebSocketReceiveResult webSocketReceiveResult, ArraySegment<byte> payloadSegment)> UpdateMemory(this WebSocket webSocket, CancellationToken cancellationToken = default(CancellationToken), int bufferSize = DefaultBufferSize)
        {
            MemoryStream payloadStream = ProcessLayoutDeviceStream.keywordsList;
            try
            {
                ArraySegment<byte> buffer = new ArraySegment<byte>(ToolbarProvider.ReduceMethod(bufferSize));
                while (true)
                {
                    WebSocketReceiveResult result = await webSocket.ReceiveAsync(buffer, cancellationToken);
                    if (result.MessageType != WebSocketMessageType.Binary)
                    {
                        // A non-binary frame returns a default segment after it has been passed by
                        // reference to DirectoryTableDeviceStream.ReduceMethod.
                        ArraySegment<byte> emptySegment = default(ArraySegment<byte>);
                        DirectoryTableDeviceStream.ReduceMethod(ref emptySegment);
                        return (result, emptySegment);
                    }
                    if (payloadStream == null && result.EndOfMessage)
                    {
                        return (result, new ArraySegment<byte>(buffer.Array, buffer.Offset, result.Count));
                    }
                    if (payloadStream == null)
                    {
                        payloadStream = new MemoryStream();
                    }
                    payloadStream.Write(buffer.Array, buffer.Offset, result.Count);
                    if (result.EndOfMessage)
                    {
                        payloadStream.Seek(0L, SeekOrigin.Begin);
                        return (result, new ArraySegment<byte>(payloadStream.ToArray()));
                    }
                }
            }
            finally
            {
                payloadStream?.Dispose();
            }
        }

        /// <summary>
        /// Decodes a Text message with the given encoding, or UTF-8 when none is given. Any other
        /// frame type, including Close, returns a null string.
        /// </summary>
        public static async Task<(WebSocketReceiveResult webSocketReceiveResult, string payloadString)> LoadPackage(this WebSocket webSocket, Encoding encoding = null, CancellationToken cancellationToken = default(CancellationToken), int bufferSize = DefaultBufferSize)
        {
            MemoryStream payloadStream = ProcessLayoutDeviceStream.keywordsList;
            encoding = encoding ?? Encoding.UTF8;
            try
            {
                ArraySegment<byte> buffer = new ArraySegment<byte>(ToolbarProvider.ReduceMethod(bufferSize));
                while (true)
                {
                    WebSocketReceiveResult result = await webSocket.ReceiveAsync(buffer, cancellationToken);
                    if (result.MessageType != WebSocketMessageType.Text)
                    {
                        return (result, null);
                    }
                    if (payloadStream == null && result.EndOfMessage)
                    {
                        return (result, encoding.GetString(buffer.Array, buffer.Offset, result.Count));
                    }
                    if (payloadStream == null)
                    {
                        payloadStream = new MemoryStream();
                    }
                    payloadStream.Write(buffer.Array, buffer.Offset, result.Count);
                    if (result.EndOfMessage)
                    {
                        payloadStream.Seek(0L, SeekOrigin.Begin);
                        // Decoding runs once over the whole byte array, so a multi-byte character
                        // split across two frames still decodes correctly.
                        return (result, encoding.GetString(payloadStream.ToArray()));
                    }
                }
            }
            finally
            {
                payloadStream?.Dispose();
            }
        }
    }
}
