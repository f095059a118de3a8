/*
 * Holds a record's metadata (version, platform, OS, build, target, time zone and save time) as a
 * Newtonsoft.Json object whose JSON keys come from the JsonProperty attributes. ReduceMethod and
 * UncheckGroup move the whole object through a binary stream as one JSON text, using
 * ToolboxScope's Int32-length-prefixed UTF-8 string helpers, so the two must be used as a matching
 * pair at the same stream position.
 */
using Newtonsoft.Json;
using System;

namespace IxdaRex
{
    public class ActionList
    {
        public const decimal keywordsList = 1.00m;

        /// <summary>
        /// Serialized under "version"; the const keywordsList is static, so it is not part of the
        /// JSON.
        /// </summary>
        private decimal version;

        [JsonProperty("version")]
        public decimal Version
        {
            get { return version; }
            set { version = value; }
        }
        private OptionsCollection platform;

        /// <summary>
        /// 平台标识
        /// </summary>
        [JsonProperty("platform")]
        public OptionsCollection Platform
        {
            get { return platform; }
            set { platform = value; }
        }
        private string os;

        /// <summary>
        /// 操作系统信息与版本
        /// </summary>
        [JsonProperty("os")]
        public string OS
        {
            get { return os; }
            set { os = value; }
        }
        private string build;

        /// <summary>
        /// 软件版本
        /// </summary>
        [JsonProperty("build")]
        public string Build
        {
            get { return build; }
            set { build = value; }
        }
        private string originalTarget;

        /// <summary>
        /// 源目的地输入
        /// </summary>
        [JsonProperty("original_target")]
        public string OriginalTarget
        {
            get { return originalTarget; }
            set { originalTarget = value; }
        }
        private string targetIp;

        /// <summary>
        /// 目的IP地址
        /// </summary>
        [JsonProperty("target_ip")]
        public string TargetIP
        {
            get { return targetIp; }
            set { targetIp = value; }
        }
        private string targetName;

        /// <summary>
        /// 目的主机名
        /// </summary>
        [JsonProperty("target_name")]
        public string TargetName
        {
            get { return targetName; }
            set { targetName = value; }
        }
        private string timeZone;

        /// <summary>
        /// 时区名称
        /// </summary>
        [JsonProperty("time_zone")]
        public string TimeZone
        {
            get { return timeZone; }
            set { timeZone = value; }
        }
        private int timeOffset;

        /// <summary>
        /// 时差量获取，单位按分钟计数
        /// </summary>
        [JsonProperty("time_offset")]
        public int TimeOffset
        {
            get { return timeOffset; }
            set { timeOffset = value; }
        }
        /// <summary>
        /// A plain double; ToolboxScope.ReduceMethod(double, int) takes the same
        /// double-plus-minutes pair and counts days from 1899-12-30.
        /// </summary>
        private double timeOfSave;

        /// <summary>
        /// 保存时间，UTC时差时间
        /// </summary>
        [JsonProperty("time_of_save")]
        public double TimeOfSave
        {
            get { return timeOfSave; }
            set { timeOfSave = value; }
        }
        /// <summary>
        /// 使用BinaryReader读取JSON 串； 自适配读取长度前缀；
        /// </summary>
        public static ActionList ReduceMethod(System.IO.BinaryReader reader)
        {
            // Reads an Int32 byte count and then that many UTF-8 bytes; a count of zero or less
            // reads nothing further and hands an empty string to the deserializer, and malformed
            // JSON makes JsonConvert throw.
            return JsonConvert.DeserializeObject<ActionList>(ToolboxScope.UpdateMemory(reader));
        }
        /// <summary>
        /// 使用BinaryWriter输出JSON 串；并确保自适配长度；
        /// </summary>
        public void UncheckGroup(System.IO.BinaryWriter writer)
        {
            // LoadPackage writes the UTF-8 byte count before the bytes, which is what ReduceMethod
            // reads back; for example, a 120-byte JSON text becomes the Int32 120 followed by 120
            // bytes.
            string json = JsonConvert.SerializeObject(this);
            ToolboxScope.LoadPackage(writer, json);
        }
    }
}
