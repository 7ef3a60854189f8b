namespace Evritra.Voice.Common
{
    /// <summary>
    /// TODO(008): folders shared by the service and the users.
    /// </summary>
    public static class DirPrivilege
    {
        public static void CreateUsersFolder(string path) { }
        public static void SetDirEveryonePermission(string path) { }
    }
}
