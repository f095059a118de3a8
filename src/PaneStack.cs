using System;
using System.IO;
using System.Security;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Security.Principal;

namespace IxdaRex
{
    public static class PaneStack
    {
        /// <summary>
        /// Checks the app domain's code access grant first, then the file system by an actual
        /// write attempt. Any exception in the grant check falls back to the write attempt too.
        /// </summary>
        public static bool CanWrite(string path)
        {
            try
            {
                var permSet = new PermissionSet(PermissionState.None);
                var writePermission = new FileIOPermission(FileIOPermissionAccess.Write, path);
                permSet.AddPermission(writePermission);
                // The grant alone does not show the file system rights (a full-trust domain grants
                // every path), so a write inside the grant set is still tried.
                if (permSet.IsSubsetOf(AppDomain.CurrentDomain.PermissionSet))
                    return CanWriteByRewriting(path);
                else
                    return false;
            }
            catch
            {
                return CanWriteByRewriting(path);
            }
        }

        private static bool CanWriteByRewriting(string path)
        {
            try
            {
                // A missing file is written as empty, so this check creates a zero-length file at
                // path. Existing content is written back unchanged.
                var contents = !File.Exists(path) ? new byte[0] : File.ReadAllBytes(path);

                File.WriteAllBytes(path, contents);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false for a null, empty or missing folder, and when the access rules cannot be
        /// read.
        /// </summary>
        public static bool CanModifyDirectory(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            if (!Directory.Exists(path))
                return false;

            bool result = false;

            try
            {
                System.IO.DirectoryInfo folder = new System.IO.DirectoryInfo(path);
                WindowsIdentity user = WindowsIdentity.GetCurrent();
                // Includes both explicit and inherited rules, with identities as security
                // identifiers so that they compare with the current user's and its groups'.
                foreach (FileSystemAccessRule rule in folder.GetAccessControl(AccessControlSections.Access).GetAccessRules(true, true, typeof(SecurityIdentifier)))
                {
                    // Only rules for the current user or one of its groups that grant every Modify
                    // bit count; partial grants are ignored.
                    if ((rule.IdentityReference.Equals(user.User) || user.Groups.Contains(rule.IdentityReference)) && (rule.FileSystemRights & FileSystemRights.Modify) == FileSystemRights.Modify)
                    {
                        if (rule.AccessControlType == AccessControlType.Allow)
                            result = true;
                        else
                        {
                            // A matching Deny rule wins over any Allow, whether seen before or
                            // after it.
                            result = false;
                            break;
                        }
                    }
                }
            }
            catch
            {
                // We can swallow any exception, and just assume that we don't have sufficient right to write the base file.
            }

            return result;
        }
    }
}
