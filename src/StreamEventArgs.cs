/*
 * Reads and writes the fixed header at the start of a sample file: an id byte, a signature text,
 * one skipped byte, a version stored as a double, two length-prefixed strings for versions before
 * 4.10, and a compression flag. ReduceMethod validates each part, throws on a mismatch and returns
 * the extension strings through out parameters; UncheckGroup writes the same fields in the same
 * order, without the extension strings.
 */
using System;

namespace IxdaRex
{
    /// <summary>
    /// IxdaRex 5.5 Sample File 文件表头信息； 每个分区都需要解析该文件的文件基本信息表头
    /// </summary>
    public class StreamEventArgs
    {
        public const string keywordsList = "IxdaRex Sample File";

        /// <summary>
        /// Matches the 0xFF the reader requires in FileId, though the check uses the literal rather
        /// than this constant.
        /// </summary>
        public const byte atk = 255; //文件标ID
        public const decimal atl = 2.10m;
        public const decimal pathHandle = 2.30m; //文件版本，初始化为2.30
        public const decimal userData = 2.31m;//文件版本，初始化为2.31
        public const decimal versionLength = 2.32m; //文件版本，初始化为2.32

        public const decimal nodeMap = 4.00m;//文件版本
        public const decimal variableList = 4.01m; //文件版本
        /// <summary>
        /// Before this version, two length-prefixed extension strings follow the version field.
        /// </summary>
        public const decimal firstCancel = 4.10m; //文件版本，该版本中增加了扩展信息

        private byte fileId;
        public byte FileId
        {
            get { return fileId; }
            internal set { fileId = value; }
        }
        private string headerString;

        public string HeaderString
        {
            get { return headerString; }
            internal set { headerString = value; }
        }
        private decimal fileVersion;

        public decimal FileVersion
        {
            get { return fileVersion; }
            internal set { fileVersion = value; }
        }
        private bool isCompressed;

        public bool IsCompressed
        {
            get { return isCompressed; }
            set { isCompressed = value; }
        }

        public static StreamEventArgs ReduceMethod(System.IO.BinaryReader reader, out string firstExtension, out string secondExtension)
        {
            StreamEventArgs header = new StreamEventArgs { HeaderString = string.Empty, FileId = reader.ReadByte() };
            // Reads exactly as many chars as ImageStream.ReduceMethod(54567) has, using the
            // reader's own encoding, so that string's length fixes how far the stream advances.
            header.HeaderString = new string(reader.ReadChars(ImageStream.ReduceMethod(54567).Length));
            if (!("IxdaRex Sample File".Equals(header.HeaderString)))
            {
                throw new Exception(ImageStream.ReduceMethod(54950));
            }
            // The byte between the signature and the version is read and discarded; UncheckGroup
            // writes ToolbarProvider.ReduceMethod(1) in this slot.
            reader.ReadByte();
            // OptionsQueue.ReduceMethod yields a decimal here, and rounding to four places means
            // the version comparisons below see a four-place value.
            header.FileVersion = Math.Round(OptionsQueue.ReduceMethod(reader.ReadDouble()), 4);
            // Compares against literal decimals, not the atl and firstCancel constants, so editing
            // those constants does not change these checks.
            if (header.FileVersion < new decimal(2.10))
            {
                throw new Exception(ImageStream.ReduceMethod(55051));
            }
            if (!string.Equals(header.HeaderString, ImageStream.ReduceMethod(54567)))
            {
                throw new Exception(ImageStream.ReduceMethod(55142));
            }
            if (header.FileId != 0xFF)
            {
                throw new Exception(ImageStream.ReduceMethod(55142));
            }
            // Files from 4.10 on have no extension strings, so both outputs are set to empty there.
            if (header.FileVersion < new decimal(4.10))
            {
                firstExtension = ToolboxScope.UpdateMemory(reader);
                secondExtension = ToolboxScope.UpdateMemory(reader);
            }
            else
            {
                firstExtension = string.Empty;
                secondExtension = string.Empty;
            }

            // Read last, after any extension strings, so its position depends on the version
            // threshold above.
            header.IsCompressed = reader.ReadBoolean();
            return header;
        }

        public void UncheckGroup(System.IO.BinaryWriter writer)
        {
            writer.Write(FileId);
            writer.Write(System.Text.Encoding.ASCII.GetBytes(HeaderString));
            writer.Write(ToolbarProvider.ReduceMethod(1));
            // Written as an 8-byte double, the width ReduceMethod reads with ReadDouble.
            writer.Write((double)ToolbarEditor.ReduceMethod(FileVersion));
            // Extension strings are not written here, so the output follows the 4.10 layout
            // whatever FileVersion says.
            writer.Write(IsCompressed);
        }
    }
}
