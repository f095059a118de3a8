/*
 * Holds command messages that are serialized with Newtonsoft.Json: a base command with a command
 * code, result code and message, and a start command that adds a target IP and target name. Each
 * FromJson deserializes its own type and throws when Newtonsoft returns null, as it does for the
 * JSON text null. Each ToJson serializes the instance.
 */
using System;
using Newtonsoft.Json;
using IxdaRex;

namespace Seldevel.Controller
{
    [Serializable]
    public class CollectorCommand : DockingPaneToken
    {
        /// <summary>
        /// CommandCode defaults to StoreManager.fontSet. ResultCode starts at NetworkSet.fontSet
        /// and Message at an empty string rather than null.
        /// </summary>
        public CollectorCommand(StoreManager pStoreManager = StoreManager.fontSet)
        {
            CommandCode = pStoreManager;
            ResultCode = NetworkSet.fontSet;
            Message = string.Empty;
        }

        public StoreManager CommandCode { get; set; }
        public NetworkSet ResultCode { get; set; }
        public string Message { get; set; }
        public static CollectorCommand FromJson(string pJson)
        {
            var cmd = JsonConvert.DeserializeObject<CollectorCommand>(pJson);
            if (cmd == null) {
                // The exception text comes from LineSerializer.AttachAspect with a fixed code.
                throw new Exception(LineSerializer.AttachAspect(60045));
            }

            return cmd;
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    [Serializable]
    public class CollectorStartCommand : CollectorCommand
    {
        /// <summary>
        /// The JsonProperty names on these parameters tie the JSON keys TargetIP and TargetName to
        /// this constructor. It is the type's only constructor, so deserialization passes through
        /// the check below.
        /// </summary>
        public CollectorStartCommand(StoreManager pStoreManager, [JsonProperty("TargetIP")] string pTargetIP,
            [JsonProperty("TargetName")] string pTargetName)
            : base(StoreManager.fontSet)
        {
            // A missing, empty or whitespace-only IP or name throws, both when the object is built
            // directly and when it is built by FromJson.
            if (string.IsNullOrWhiteSpace(pTargetIP) || string.IsNullOrWhiteSpace(pTargetName)) {
                throw new Exception(LineSerializer.AttachAspect(67011));
            }

            CommandCode = pStoreManager;
            ResultCode = NetworkSet.fontSet;
            Message = string.Empty;
            TargetIP = pTargetIP;
            TargetName = pTargetName;
        }

        public string TargetIP { get; set; }
        public string TargetName { get; set; }

        /// <summary>
        /// These members hide the base ones rather than override them, so the version that runs
        /// depends on the static type of the reference. SerializeObject still writes the runtime
        /// type of this.
        /// </summary>
        public static new CollectorStartCommand FromJson(string pJson)
        {
            var cmd = JsonConvert.DeserializeObject<CollectorStartCommand>(pJson);
            if (cmd == null) {
                throw new Exception(LineSerializer.AttachAspect(60045));
            }

            return cmd;
        }

        public new string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
