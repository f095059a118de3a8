/*
 * Runs an external tool on a stream's content by way of temporary files. The source is copied into
 * a fresh temp file, and the tool is started with the level and both file paths. After the tool
 * exits, a stream opened on its output file is returned to the caller, who owns it. Deletion of
 * the input file is attempted in every case, with errors ignored.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace IxdaRex
{
    public static class ReferenceSerializer
    {
        public static async Task<FileStream> ConvertWithToolAsync(string toolPath, Stream source, int level = 7)
        {
            var inputFile = Path.GetTempFileName();
            try
            {
                using (FileStream inputStream = new FileStream(inputFile, FileMode.Open))
                {
                    // Rewinds first, so the whole source is copied even if it was read before;
                    // this requires a seekable stream.
                    source.Seek(0, SeekOrigin.Begin);
                    await source.CopyToAsync(inputStream);
                    await inputStream.FlushAsync();
                }

                var outputFile = Path.GetTempFileName();
                var arguments = string.Format(ImageStream.ReduceMethod(122351), level, inputFile, outputFile);
                var psi = new ProcessStartInfo(toolPath, arguments)
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };

                using (var process = new System.Diagnostics.Process())
                {
                    process.StartInfo = psi;
                    if (!process.Start())
                        throw new Exception(ImageStream.ReduceMethod(122388));

                    // Both pipes are drained together before WaitForExit; otherwise a tool filling
                    // one buffer could block and never exit.
                    await Task.WhenAll(
                        process.StandardError.ReadToEndAsync(),
                        process.StandardOutput.ReadToEndAsync()
                    );
                    process.WaitForExit();
                }

                return new FileStream(outputFile, FileMode.Open);
            }
            finally
            {
                try
                {
                    File.Delete(inputFile);
                }
                catch
                {
                }
            }
        }
    }
}
