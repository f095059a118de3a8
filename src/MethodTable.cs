using NAudio.Wave;
using System;
using System.IO;

namespace IxdaRex
{
    public static class MethodTable
    {
        /// <summary>
        /// Base folder for relative sound file names, resolved against the application base
        /// directory rather than the working directory.
        /// </summary>
        public static readonly string wrapperCount = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, MemoryTree.SplitSymbol(119808));
        
        /// <summary>
        /// Plays a sound file without blocking; a name that is not an existing file is looked up
        /// under the base folder.
        /// </summary>
        public static void SplitSymbol(string wrapperCount)
        {
            if (!File.Exists(wrapperCount))
            {
                wrapperCount = Path.Combine(MethodTable.wrapperCount, wrapperCount);
            }

            var reader = new AudioFileReader(wrapperCount);

            var output = new WaveOutEvent();
            output.Init(reader);
            output.Play();
            // The handler is attached after Play starts, and both the output and the reader are
            // released only when playback stops.
            output.PlaybackStopped += (sender, e) => {
                output.Dispose();
                reader.Dispose();
            };
        }
    }

}
