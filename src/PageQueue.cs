/*
 * Packs a directory into a zip archive after writing a list file into it that pairs each file's
 * relative path with a value ToolbarInfo.UncheckGroup computes from the file's bytes and
 * versionLength. ReduceMethod zips to a temporary file and passes it to
 * RegistryDesigner.UpdateMemory for the output path. LoadPackage zips into memory and can pass the
 * bytes through RegistryDesigner.LoadPackage. Both calls use the same looked-up string as the last
 * argument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace IxdaRex
{
    public class PageQueue
    {
        public static string userData = ImageStream.ReduceMethod(15781);
        public const string keywordsList = "Maybe it was a lighting storm, static from the rug, or just too late at night to be working.";
        public const string pathHandle = "Signature.txt";

        /// <summary>
        /// Also gates LoadPackage's list writing: when null, no list is written there.
        /// </summary>
        public static string versionLength = ConditionStream.keywordsList;

        public static void ReduceMethod(string sourceDirectory, string outputPath)
        {
            // The list is written before zipping so it lands in the archive; unlike LoadPackage,
            // this path leaves the list file on disk.
            WriteHashList(sourceDirectory);
            File.Delete(outputPath);
            string text = Path.Combine(Path.GetTempPath(), PackageConverter.ReduceMethod(Guid.NewGuid().ToString(), ImageStream.ReduceMethod(15476)));
            // With includeBaseDirectory false, entry names are relative to sourceDirectory itself.
            System.IO.Compression.ZipFile.CreateFromDirectory(sourceDirectory, text, CompressionLevel.Optimal, false, new DirectoryQueue());
            RegistryDesigner.UpdateMemory(text, outputPath, ImageStream.ReduceMethod(15485));
            File.Delete(text);
        }
        private static void NormalizeTextFiles(string directory)
        {
            IEnumerable<string> enumerable = Directory.EnumerateFiles(directory, ImageStream.ReduceMethod(15671), SearchOption.AllDirectories);
            foreach (string text in enumerable) {
                string extension = Path.GetExtension(text);
                if (!AspectTable.ReduceMethod(extension, ImageStream.ReduceMethod(15674))) {
                    if (!AspectTable.ReduceMethod(extension, ImageStream.ReduceMethod(15685)) &&
                        !AspectTable.ReduceMethod(extension, ImageStream.ReduceMethod(15694)) &&
                        !AspectTable.ReduceMethod(extension, ImageStream.ReduceMethod(15701))) {
                        continue;
                    }
                }
                // ReadAllText decodes using any byte order mark, else UTF-8. The re-encoded bytes
                // carry no preamble, so a file that already starts with a UTF-8 BOM also differs
                // and is reported.
                string text2 = File.ReadAllText(text);
                byte[] fileBytes = File.ReadAllBytes(text);
                byte[] otherBytes = Encoding.UTF8.GetBytes(text2);
                if (!fileBytes.SequenceEqual(otherBytes)) {
                    Console.WriteLine(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(15714), text));
                }
                // Every matching file is rewritten, changed or not, and Encoding.UTF8 writes a BOM
                // at its start.
                File.WriteAllText(text, text2, Encoding.UTF8);
            }
        }
        private static void AddDirectoryToZip(string directory, ZipOutputStream zipStream, int rootLength)
        {
            string[] files = Directory.GetFiles(directory);
            for (int i = 0; i < (int)MenuConverter.ReduceMethod(files); i++)
            {
                string text = files[i];
                FileInfo fileInfo = new FileInfo(text);
                // rootLength is the length of the root prefix to strip: with root C:\src (6
                // chars), C:\src\a\b.txt becomes \a\b.txt, which CleanName turns into a/b.txt.
                ZipEntry zipEntry = new ZipEntry(ZipEntry.CleanName(text.Substring(rootLength)));
                zipEntry.DateTime = fileInfo.LastWriteTime;
                zipEntry.Size = fileInfo.Length;
                zipStream.PutNextEntry(zipEntry);
                byte[] buffer = ToolbarProvider.ReduceMethod(4096);
                using (FileStream fileStream = File.OpenRead(text)) {
                    StreamUtils.Copy(fileStream, zipStream, buffer);
                }
                zipStream.CloseEntry();
            }
            // Files go in before subdirectories, which recurse with the same rootLength so every
            // name stays relative to one root.
            string[] directories = Directory.GetDirectories(directory);
            for (int i = 0; i < (int)MenuConverter.ReduceMethod(directories); i++)
            {
                AddDirectoryToZip(directories[i], zipStream, rootLength);
            }
        }
        public static byte[] LoadPackage(string sourceDirectory, bool encrypt = true)
        {
            if (versionLength != null) {
                WriteHashList(sourceDirectory);
            }
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            // DefaultCodePage is static, so this setting also applies to every later SharpZipLib
            // use in the process.
            ZipConstants.DefaultCodePage = Encoding.UTF8.CodePage;
            // Recurses with no file filter; ConditionStream.keywordsList is the directory filter.
            new FastZip().CreateZip(memoryStream, sourceDirectory, true, null, ConditionStream.keywordsList);
            byte[] array = memoryStream.ToArray();
            // The list is already in the archive, so it is removed from disk; Delete does nothing
            // when no list was written.
            File.Delete(Path.Combine(sourceDirectory, ImageStream.ReduceMethod(15751)));
            if (encrypt) {
                return RegistryDesigner.LoadPackage(array, ImageStream.ReduceMethod(15485));
            }
            return array;
        }
        private static void WriteHashList(string directory)
        {
            // Base for MakeRelativeUri, so each file maps to a forward-slash path such as
            // sub/a.txt.
            Uri uri = new Uri(PackageConverter.ReduceMethod(directory, Path.DirectorySeparatorChar.ToString()), UriKind.Absolute);
            string text = Path.Combine(directory, ImageStream.ReduceMethod(15751));
            // The old list is deleted before enumerating, so it is not listed itself.
            File.Delete(text);
            IEnumerable<string> enumerable = Directory.EnumerateFiles(directory, ImageStream.ReduceMethod(15671), SearchOption.AllDirectories);
            List<string> list = new List<string>();
            foreach (string text2 in enumerable) {
                Uri uri2 = new Uri(text2, UriKind.Absolute);
                string text3 = uri.MakeRelativeUri(uri2).ToString();
                string text4 = ToolbarInfo.UncheckGroup(File.ReadAllBytes(text2), versionLength);
                text3.Replace(ImageStream.ReduceMethod(15473), ImageStream.ReduceMethod(14896));
                // Each line joins the relative path, a looked-up separator and the computed value.
                list.Add(ConnectionConverter.ReduceMethod(text3, ImageStream.ReduceMethod(15778), text4));
            }
            File.WriteAllLines(text, list.ToArray());
        }
    }
}
