using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// Folders that the service and the users share: everyone gets full control of the folder and
    /// of what it comes to hold.
    /// </summary>
    public static class DirPrivilege
    {
        private static readonly string ClassName = "DirPrivilege";

        public static void CreateUsersFolder(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "CreateUsersFolder", "Failed for {0}", ex.Message);
                return;
            }
            SetDirEveryonePermission(path);
        }

        /// <summary>
        /// Adds a full-control entry for Everyone that folders and files below inherit.
        /// </summary>
        public static void SetDirEveryonePermission(string path)
        {
            try
            {
                var directory = new DirectoryInfo(path);
                DirectorySecurity security = directory.GetAccessControl();
                var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                security.AddAccessRule(new FileSystemAccessRule(everyone, FileSystemRights.FullControl,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
                directory.SetAccessControl(security);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "SetDirEveryonePermission", "Failed for {0}", ex.Message);
            }
        }
    }
}
