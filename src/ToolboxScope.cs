/*
 * Static helpers for the file format: converting between DateTime and a double day count from
 * 1899-12-30, reading and writing Int32-length-prefixed UTF-8 strings, and packing floats into
 * shorts in which the lowest short values are reserved codes for NetworkSet sentinel floats.
 * ClearOutline and ClearTemplate form a pair, so each sentinel written by one comes back as the
 * same NetworkSet value from the other.
 */
using System;
using System.IO;
using System.Text;

namespace IxdaRex
{
    public static class ToolboxScope
    {
       
        /// <summary>
        /// BCL方式定义的基准日期; 
        /// </summary>
        public static readonly DateTime keywordsList = new DateTime(1899, 12, 30,0,0,0);

        #region DateTime相关
        /// <summary>
        /// 以BCL方式定义的基准日期为准，将浮点类型的Double绝对值为0.***转换为DateTime
        /// </summary>
        /// <param name="value"></param>
        /// <param name="minuteOffset"></param>
        /// <returns></returns>
        public static DateTime ReduceMethod(double value, int minuteOffset)
        {
            // Adds the days, then subtracts the offset: value 1.5 with minuteOffset 60 gives
            // 1899-12-31 12:00 minus 60 minutes, so 11:00.
            return ToolboxScope.keywordsList.AddDays(value).AddMinutes(-minuteOffset);
        }
        /// <summary>
        /// 以BCL方式定义的基准日期为准，将DateTime换算为浮点类型的Double
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double UncheckGroup(DateTime value)
        {
            // Converts to local time first and applies no minute offset, so it does not exactly
            // invert ReduceMethod when that offset is non-zero.
            return DirectoryLoader.ReduceMethod(value.ToLocalTime(), ToolboxScope.keywordsList).TotalDays;
        }
      
        #endregion
       
        /// <summary>
        /// 读取UTF-8字符串，长度不大于0时返回空字符串;目标字符串由一个Int32长度值作为前缀;
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static string UpdateMemory(System.IO.BinaryReader reader)
        {
            int length = reader.ReadInt32();
            if (length > 0)
            {
                return Encoding.UTF8.GetString(reader.ReadBytes(length));
            }
            return string.Empty;
        }
        /// <summary>
        /// 将文本源编码为Unicode字节序列，并写入BinaryWriter，写入的序列前会有一个Int32的长度值作为
        /// 前缀，用以记载源文本编码成字节序列的长度;
        /// </summary>
        /// <param name="writer">源文本将要写入的BinaryWriter</param>
        /// <param name="source">源文本</param>
        public static void LoadPackage(System.IO.BinaryWriter writer, string source)
        {
            
            byte[] bytes = Encoding.UTF8.GetBytes(source);
            // The prefix counts bytes, not characters: "é" writes 2 and then two bytes.
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }


        #region float和short的转换

        /// <summary>
        /// 将float转换为short;按照文件格式规范中的定义;
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static short ClearOutline(float value)
        {
            // Exact float equality, so only the four NetworkSet values themselves get codes.
            if (value == NetworkSet.bal)
            {
                return ToolboxScope.StreamFactory.keywordsList;
            }
            else if (value == NetworkSet.userData)
            {
                return ToolboxScope.StreamFactory.versionLength;
            }
            else if (value == NetworkSet.pathHandle)
            {
                return ToolboxScope.StreamFactory.pathHandle;
            }
            else if (value == NetworkSet.versionLength)
            {
                return ToolboxScope.StreamFactory.userData;
            }
            else if (value < -4194304f)
            {
                throw new Exception(ImageInvoker.ReduceMethod(ImageStream.ReduceMethod(54814), value, ImageStream.ReduceMethod(54861)));
            }
            else
            {
                // Other negatives become 0, so they never collide with the reserved codes.
                if (value < 0)
                {
                    return 0;
                }
                // Math.Round rounds halves to even: 2.5 becomes 2 and 3.5 becomes 4.
                return (short)Math.Round(value);
            }
        }
        /// <summary>
        /// 将short转换为float，按照文件格式规范中的定义;
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static float ClearTemplate(short value)
        {
            if (value >= 0)
            {
                return Convert.ToSingle(value);
            }
            else
            {
                // The compound addition wraps in an unchecked context: -32768 gives 0, -32767
                // gives 1, -32764 gives 4, and -1 wraps to 32767, which falls to default.
                value += short.MinValue;
                switch (value)
                {
                    case 0:
                    case 1:
                        return NetworkSet.bal;

                    case 2:
                        return NetworkSet.pathHandle;

                    case 3:
                        return NetworkSet.versionLength;

                    case 4:
                        return NetworkSet.userData;

                    default:
                        return NetworkSet.nodeMap;
                }
            }
        }
        #endregion

        /// <summary>
        /// Codes -32768 to -32763; ClearOutline emits four, and nodeMap's -32763 becomes 5 in
        /// ClearTemplate, which falls to default.
        /// </summary>
        public class StreamFactory
        {
            public static readonly short keywordsList = -32768;
            public static readonly short pathHandle = -32766;
            public static readonly short userData = -32765;
            public static readonly short versionLength = -32764;
            public static readonly short nodeMap = -32763;
        }
    }
}
