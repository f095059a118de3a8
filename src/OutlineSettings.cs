/*
 * Writes a fixed set of string values into the registry that point keys at a path made from a
 * StoreTree string and at a value formatted with the application's base directory. Every key name,
 * value name and format string comes from StoreTree.ClearTextFile lookups, joined by StoreStack or
 * EditorStream. Three writes run every time. Four more run only on Windows NT reporting version
 * 6.2.9200 or later. Registry.SetValue creates missing keys, so calling this again overwrites the
 * same values in place.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Interop;

namespace IxdaRex
{
    public static class OutlineSettings
    {
        public static void ClearTextFile()
        {
            string idsLocale = StoreTree.ClearTextFile(1032);
            string obj = StoreTree.ClearTextFile(96389);

            string executablePath = StoreStack.ClearTextFile(idsLocale, StoreTree.ClearTextFile(96442));
            // The format string gets the base directory as its first argument and another
            // looked-up string as its second; the result becomes the default value of a subkey
            // below.
            string entryAssemblyPath = string.Format(StoreTree.ClearTextFile(96491), AppDomain.CurrentDomain.BaseDirectory, StoreTree.ClearTextFile(96518));

            // The next two writes hit the same key: this one sets its unnamed default value, and
            // the next adds a named value holding an empty string.
            Registry.SetValue(StoreStack.ClearTextFile(StoreTree.ClearTextFile(96549), idsLocale), string.Empty, executablePath, RegistryValueKind.String);
            Registry.SetValue(StoreStack.ClearTextFile(StoreTree.ClearTextFile(96549), idsLocale), StoreTree.ClearTextFile(96586), string.Empty, RegistryValueKind.String);
            Registry.SetValue(EditorStream.ClearTextFile(StoreTree.ClearTextFile(96549), idsLocale, StoreTree.ClearTextFile(96611)), string.Empty, entryAssemblyPath, RegistryValueKind.String);

            // Without a compatibility manifest, later Windows releases also report 6.2.9200
            // through Environment.OSVersion, so this test still passes on them.
            Version win8 = new Version(6, 2, 9200, 0);
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                if (Environment.OSVersion.Version >= win8)
                {
                    //Windows 8
                    Registry.SetValue(StoreStack.ClearTextFile(StoreTree.ClearTextFile(96650), obj), string.Empty, executablePath,
                        RegistryValueKind.String);
                    Registry.SetValue(EditorStream.ClearTextFile(StoreTree.ClearTextFile(96650), obj, StoreTree.ClearTextFile(96611)), string.Empty, entryAssemblyPath,
                        RegistryValueKind.String);
                    Registry.SetValue(EditorStream.ClearTextFile(StoreTree.ClearTextFile(96723), obj, StoreTree.ClearTextFile(96780)),
                        StoreTree.ClearTextFile(96839), StoreTree.ClearTextFile(96846), RegistryValueKind.String);
                    // Unlike the calls above, the key name is used directly, and obj is the value
                    // name rather than part of the path.
                    Registry.SetValue(StoreTree.ClearTextFile(96883), obj,
                        EditorStream.ClearTextFile(StoreTree.ClearTextFile(96984), obj, StoreTree.ClearTextFile(97003)), RegistryValueKind.String);
                }
            }

        }
    }
}
