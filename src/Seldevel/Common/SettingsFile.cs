using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using IxdaRex;

namespace Seldevel.Common
{
    /// <summary>
    /// Serializes a collection of SerializableSetting objects and writes it to a text file.
    /// </summary>
    public class SettingsFile
    {
        /// <summary>
        /// Upper bound in milliseconds on the wait for the cross-process lock before giving up.
        /// </summary>
        public const int FILE_LOCK_WAIT_TIME = 10000;    // Max millisecs allowed to wait while another app is accessing our settings file
        public const string SETTING_FILE_SEMAPHORE_NAME = "FILE_CONCURRENCY_CHECK_";    // File mutex

        // Default name for the settings file
        public static string DefaultFileName
        {
            get;
            private set;
        }

        /// <summary>
        /// Directory where the file is located at.
        /// </summary>
        public string DirectoryPath
        {
            get;
            private set;
        }

        /// <summary>
        /// Name of the file.
        /// </summary>
        public string FileName
        {
            get;
            private set;
        }

        /// <summary>
        /// Full path to the file (directory path + filename).
        /// </summary>
        public string FilePath
        {
            get
            {
                return Path.Combine(DirectoryPath, FileName);
            }
        }

        /// <summary>
        /// Event triggered when errors occur while parsing the settings being loaded.
        /// </summary>
        public event Action<ComponentOptions[]> ParsingExceptionsOccured;

        /// <summary>
        /// Load and Save iterate over this private copy, so the public SettingsGroups sequence has
        /// no effect on them.
        /// </summary>
        private SerializableSettings[] _settingsGroups;
        public IEnumerable<SerializableSettings> SettingsGroups
        {
            get;
            private set;
        }

        static SettingsFile()
        {
            SettingsFile.DefaultFileName = ImageStream.ReduceMethod(65533);
        }

        public SettingsFile(string directoryPath, string fileName, params SerializableSettings[] settingsGroups)
        {
            Init(settingsGroups, fileName, directoryPath);
        }

        /// <summary>
        /// Creates the semaphore name which is unique to this file.
        /// </summary>
        private string SemaphoreName
        {
            // A named semaphore is visible to every process on the machine, so each file path
            // needs its own name; Base64 of the UTF-8 path makes it unique per path and free of
            // backslashes.
            get
            {
                return string.Concat(ImageStream.ReduceMethod(65234), Convert.ToBase64String(Encoding.UTF8.GetBytes(FilePath)));
            }
        }

        /// <summary>
        /// Locks the file with a semaphore
        /// </summary>
        /// <param name="protectedCode">Function to be called.</param>
        private void lockFile(Action protectedCode)
        {
            // Opening an existing semaphore first lets processes share it; if two create it at the
            // same moment, the Semaphore constructor opens the one that already exists.
            Semaphore fileSemaphore;
            if (!Semaphore.TryOpenExisting(this.SemaphoreName, out fileSemaphore))
            {
                // Initial and maximum count of 1 makes the semaphore act as a mutex across
                // processes.
                fileSemaphore = new Semaphore(1, 1, this.SemaphoreName);
            }

            // On timeout the semaphore is never acquired, so the throw must happen before the try
            // block that releases it.
            if (!fileSemaphore.WaitOne(SettingsFile.FILE_LOCK_WAIT_TIME))
            {
                throw new FileManager(ConnectionConverter.ReduceMethod(ImageStream.ReduceMethod(65281), FilePath, ImageStream.ReduceMethod(65302)));
            }

            try
            {
                protectedCode();
            }
            finally
            {
                // Released even when protectedCode throws, so other processes are not blocked
                // until the timeout.
                fileSemaphore.Release();
            }
        }

        /// <summary>
        /// Initializes the instance and creates the file if it does not exist.
        /// </summary>
        /// <param name="settingsGroups">Collection of SerializableSetting objects.</param>
        /// <param name="fileName">A file name.</param>
        /// <param name="directoryPath">A directory path.</param>
        private void Init (IList<SerializableSettings> settingsGroups, string fileName, string directoryPath)
        {
            _settingsGroups = settingsGroups.ToArray();

            SettingsGroups = settingsGroups.ToArray();
            FileName = fileName;
            DirectoryPath = directoryPath;

            // Checked without the lock to skip locking in the common case, then checked again
            // inside the lock because another process may create the file in between.
            if (!File.Exists(FilePath))
            {
                this.lockFile(
                    delegate
                    {
                        if (!File.Exists(this.FilePath))
                        {
                            // Creates an empty file; Load then gets an empty string, which
                            // deserializes to null and becomes an empty dictionary.
                            File.CreateText(this.FilePath).Dispose();
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Loads the contents of the file.
        /// </summary>
        public void Load()
        {
            string serializedSettings = null;
            // Only the read is locked; parsing happens after the lock is released so other
            // processes wait less.
            this.lockFile(
                delegate
                {
                    serializedSettings = File.ReadAllText(this.FilePath);
                }
            );

            List<ComponentOptions> exceptions = new List<ComponentOptions>();

            Dictionary<string, Dictionary<string, string>> keyDict;
            try
            {
                // Empty or whitespace content yields null, replaced here by an empty dictionary.
                keyDict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(serializedSettings) ?? new Dictionary<string, Dictionary<string, string>>();
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                // Malformed JSON does not abort loading: every group keeps its current values and
                // the error goes to ParsingExceptionsOccured.
                keyDict = new Dictionary<string, Dictionary<string, string>>();
                exceptions.Add(new ComponentOptions(e, ImageStream.ReduceMethod(65484), "", ""));
            }

            for (int i = 0; i < _settingsGroups.Length; i++)
            {
                SerializableSettings groupObj = _settingsGroups[i];
                Dictionary<string, string> groupDict;
                // Groups missing from the file are left unchanged.
                if (keyDict.TryGetValue(groupObj.GroupName, out groupDict))
                {
                    ComponentOptions[] parsingExceptions;
                    SerializableSettings.DeserializeInto(groupObj, groupDict, out parsingExceptions);
                    exceptions.AddRange(parsingExceptions);
                }
            }

            // Errors are dropped silently when nothing is subscribed.
            if (exceptions.Count > 0 && ParsingExceptionsOccured != null)
                ParsingExceptionsOccured(exceptions.ToArray());
        }

        /// <summary>
        /// Saves the contents of the file.
        /// </summary>
        public void Save()
        {
            Dictionary<string, Dictionary<string, string>> serializedSettings = new Dictionary<string, Dictionary<string, string>>();

            foreach (SerializableSettings group in _settingsGroups)
            {
                // Dictionary.Add throws ArgumentException when two groups share a GroupName.
                serializedSettings.Add(group.GroupName, group.Serialize());
            }

            // Serialization runs before the lock is taken, so the lock is held only for the write,
            // which replaces the whole file.
            string settingsString = Newtonsoft.Json.JsonConvert.SerializeObject(serializedSettings, Newtonsoft.Json.Formatting.Indented);
            lockFile( () => { File.WriteAllText(FilePath, settingsString); } );
        }
    }
}
