/*
 * Plays an audio file without blocking, treating any path that does not exist as given as a name
 * inside a fixed folder under the application's base directory.
 */
using System;
using NAudio.Wave;

namespace IxdaRex {
    public static class ConditionDesigner {
        public static readonly string keywordsList = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ImageStream.ReduceMethod(119808));

        public static void ReduceMethod(string keywordsList) {
            if (!System.IO.File.Exists(keywordsList)) {
                keywordsList = System.IO.Path.Combine(ConditionDesigner.keywordsList, keywordsList);
            }

            var reader = new AudioFileReader(keywordsList);
            var waveOut = new WaveOutEvent();
            waveOut.Init(reader);
            waveOut.Play();
            // The handler disposes the output device and the reader once playback ends, since
            // nothing else keeps a reference to them.
            waveOut.PlaybackStopped += (sender, args) => {
                waveOut.Dispose();
                reader.Dispose();
            };
        }
    }
}
