/*
 * File helpers around reading and writing text or bytes. ReduceMethod and UpdateMemory throw on a
 * missing or unreadable file, while IncreaseActivity and UnregisterView wrap them to return false
 * with a null value, and ClearOutline and ClearTemplate keep only that result. UncheckGroup falls
 * back to ConditionStream.keywordsList instead. The last two methods walk up a directory tree,
 * either a fixed number of levels or until a named subdirectory turns up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace IxdaRex
{
    public static class PcitureScope
    {
        /// <remarks>
        /// 读取文件内容读取简单.txt文件
        /// </remarks>
        public static string ReduceMethod(string path)
        {
            // FileShare.ReadWrite lets the open succeed while other handles hold the file for
            // reading or writing.
            using (FileStream stream = new FileStream(path, FileMode.Open,
                                                 FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
        /// <summary>
        /// 获取文件字符串
        /// </summary>
        public static string UncheckGroup(string path)
        {
            try
            {
                // An empty or whitespace path, a missing file and any read error all return
                // ConditionStream.keywordsList, so this method does not throw.
                if (string.IsNullOrWhiteSpace(path))
                {
                    return ConditionStream.keywordsList;
                }
                if (!File.Exists(path))
                {
                    return ConditionStream.keywordsList;
                }
                return File.ReadAllText(path);
            }
            catch
            {
                return ConditionStream.keywordsList;
            }
        }
        /// <remarks>
        /// 将文件内容读取到Byte字节流中
        /// </remarks>
        public static byte[] UpdateMemory(string path)
        {
            using(var fileStream=new FileStream(path,FileMode.Open,FileAccess.Read,FileShare.ReadWrite))
            {
                // The buffer is sized to the file length at the moment of opening; a zero-length
                // file gives an empty array.
                var bufferBytes = new Byte[fileStream.Length];
                fileStream.Read(bufferBytes, 0, bufferBytes.Length);
                return bufferBytes;
            }
            
        }
        public static void LoadPackage (string path, IEnumerable<string> lines)
        {
            // Append mode creates a missing file and writes after any existing content, so each
            // call adds its lines at the end.
            using(var fileStream=new FileStream(path,FileMode.Append,FileAccess.Write,FileShare.ReadWrite))
            {
                using(var writer=new StreamWriter(fileStream,Encoding.UTF8))
                {
                    foreach(var line in lines)
                    {
                        writer.WriteLine(line);
                    }
                }
            }
        }
        /// <remarks>
        /// 判断文本文件是否存在
        /// </remarks>
        public static bool ClearOutline(string path)
        {
            string text = null;
            return IncreaseActivity(path, out text);
        }
        /// <remarks>
        /// 判断字节类型文件的判断
        /// </remarks>
        public static bool ClearTemplate(string path)
        {
            byte[] content;
            return UnregisterView(path, out content);
        }
        /// <remarks>
        /// 读取简单文本文件，存在返回
        /// </remarks>
        [DebuggerStepThrough]
        public static bool IncreaseActivity(string path, out string text)
        {
            // Checking existence first gives false without an exception for a missing file; a file
            // that exists but cannot be opened still lands in the catch.
            if(!File.Exists(path))
            {
                text = null;
                return false;
            }
            try
            {
                text = ReduceMethod(path);
                return true;
            }
            catch
            {
                text = null;
                return false;
            }
        }
        /// <remarks>
        /// 按字节读取文件 判断是否存在
        /// 存在返回true，文件内容在Byte[]类型的值数据回传
        /// 其他返回false,byte返回null
        /// </remarks>
        [DebuggerStepThrough]
        public static bool UnregisterView(string path, out byte[] content)
        {
            if(!File.Exists(path))
            {
                content = null;
                return false;
            }
            try
            {
                content = UpdateMemory(path);
                return true;
            } catch
            {
                content = null;
                return false;
            }
        }
        /// <remarks>
        /// 向上获取父级目录
        /// </remarks>
        public static string HidePage(string path,int levels=1)
        {
            // Each pass moves one directory up, so levels 0 returns path unchanged. At a root
            // GetParent returns null, and reading FullName then throws.
            var current = path;
            for(var level = 0; level < levels; level++)
            {
                current = Directory.GetParent(current).FullName;
            }
            return current;
        }
        /// <remarks>
        /// 向上查找父级文件夹的目录
        /// </remarks>
        public static string TestDirectory(string path, string directoryName ,int levels = 1)
        {
            var current = path;
            // The bound is inclusive, so levels + 1 directories are searched: with levels 1, first
            // the subdirectories of path, then those of its parent. The first subdirectory whose
            // name AspectTable.ReduceMethod accepts is returned as a full path, and null if none
            // matches.
            for(var level = 0; level <= levels; level++)
            {
                var found = Directory.GetDirectories(current).FirstOrDefault(directory => AspectTable.ReduceMethod(new System.IO.DirectoryInfo(directory).Name, directoryName));
                if (found != null)
                {
                    return found;
                }
                current = Directory.GetParent(current).FullName;
            }
            return null;
        }
    }
}
