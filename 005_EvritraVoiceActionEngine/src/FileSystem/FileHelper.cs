/*
 * Finds the most recently used document of a given kind by reading the user's Recent-folder
 * shortcuts through the Windows Shell COM object. FindRecentFile first turns the requested kind
 * into the Shell's display type name. GetFileTypeName gets that name by creating and then deleting
 * a throwaway file in Documents, named by GetNewFilePath. GetMostRecentFiles then walks the *.lnk
 * files newest first, resolving each through GetShell32Folder, until it finds a target of that
 * type that still exists on disk. The Shell-using methods log their failures and return null, an
 * empty string or a partly filled item instead of throwing.
 */
using Evritra.Voice.ActionEngine.Applications;
using Evritra.Voice.Common;
using Evritra.Voice.DataModels;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Evritra.Voice.ActionEngine.FileSystem
{
    /// <summary>
    /// Helper class for file operation
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// Type name passed as the source of every log entry in this class.
        /// </summary>
        private static string ClassName = typeof(FileHelper).Name;
        /// <summary>
        /// Find recent file by file type
        /// </summary>
        /// <param name="type">file type: ppt, word, excel et.</param>
        /// <returns>LocalAppItem</returns>
        public static LocalAppItem FindRecentFile(FileType type)
        {
            Logger.Instance.Info(ClassName, MethodInfo.GetCurrentMethod().Name, "Begin, type is {0}", type.ToString());
            try
            {
                // This initial item is replaced by the value of GetMostRecentFiles before it is
                // read.
                LocalAppItem result = new LocalAppItem(AppType.Unknown);
                string filetype = "";
                // Only four kinds are mapped. For any other value filetype stays empty,
                // GetMostRecentFiles returns null at once, and this method logs a miss and returns
                // null.
                switch (type)
                {
                    case FileType.PowerPoint:
                        filetype = GetFileTypeName(".pptx");
                        break;
                    case FileType.Word:
                        filetype = GetFileTypeName(".docx");
                        break;
                    case FileType.Excel:
                        filetype = GetFileTypeName(".xlsx");
                        break;
                    case FileType.Txt:
                        filetype = GetFileTypeName(".txt");
                        break;
                    default:
                        break;
                }
                result = GetMostRecentFiles(filetype);
                // A non-null result with an empty Name means the scan ended without a match, since
                // the scan sets Name only when a matching shortcut is found.
                if (result != null && !string.IsNullOrEmpty(result.Name))
                {
                    Logger.Instance.Info(ClassName, MethodInfo.GetCurrentMethod().Name, "End");
                    return result;
                }
                Logger.Instance.Error(ClassName, MethodInfo.GetCurrentMethod().Name, "Not find recent {0} file", type.ToString());
                return null;
            }
            catch (Exception error)
            {
                // Exceptions are logged and reported as null, so callers see the same value as for
                // no match.
                Logger.Instance.Error(ClassName, MethodInfo.GetCurrentMethod().Name, "Failed for {0}", error.Message);
                return null;
            }
        }

        /// <summary>
        /// Get file type name
        /// </summary>
        /// <param name="extension">extension</param>
        /// <returns>file type name</returns>
        public static string GetFileTypeName(string @extension)
        {
            Logger.Instance.Info(ClassName, MethodInfo.GetCurrentMethod().Name, "Begin");
            // Stays empty if any step below throws, so callers get an empty string rather than an
            // exception.
            string fileType = "";
            try
            {
                // This creates a new "temp" file with the extension in the Documents folder, using
                // a numbered name such as "temp (2)" when that name is already taken.
                string tempPath = GetNewFilePath(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "temp", @extension.TrimStart('.'));
                // CreateNew refuses to overwrite, so an existing file is never touched;
                // GetNewFilePath picks a name that was free when it was checked.
                using (FileStream fs = new FileStream(tempPath, FileMode.CreateNew))
                {
                    fs.Close();
                }
                // The Shell's Type for the file is the display type name registered for the
                // extension. The Shell reports the same kind of string for shortcut targets, which
                // is why the recent-file scans compare against this value rather than the raw
                // extension.
                fileType = GetShell32Folder(Environment.GetFolderPath(Environment.SpecialFolder.Personal)).ParseName(Path.GetFileName(tempPath)).Type;
                // The temporary file exists only for this lookup and is removed once its type name
                // has been read.
                System.IO.File.Delete(tempPath);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, MethodInfo.GetCurrentMethod().Name, "get file type failed for {0}", ex.Message);
            }
            Logger.Instance.Info(ClassName, MethodInfo.GetCurrentMethod().Name, "End");
            return fileType;
        }

        /// <summary>
        /// Get most recent file path
        /// </summary>
        /// <param name="fileType">file type name</param>
        /// <returns>file path</returns>
        private static LocalAppItem GetMostRecentFiles(string fileType)
        {
            Logger.Instance.Info(ClassName, MethodInfo.GetCurrentMethod().Name, "Begin");

            // Filled in place by the first matching shortcut; if nothing matches, it is returned
            // as the constructor left it.
            LocalAppItem result = new LocalAppItem(AppType.Unknown);
            try
            {
                // An empty type name, as produced for an unmapped kind or a failed type lookup,
                // returns null rather than the blank item.
                if (string.IsNullOrEmpty(fileType))
                {
                    return null;
                }

                // enumerate the most recently modified .lnk files
                string recentPath = Environment.GetFolderPath(Environment.SpecialFolder.Recent);
                Logger.Instance.Info(ClassName, MethodInfo.GetCurrentMethod().Name, "Recent Path is {0}", recentPath);
                var recentDir = new DirectoryInfo(recentPath);
                // Sorted newest first by shortcut write time, so the first match found is the most
                // recently used file of that type.
                var files = recentDir.GetFiles("*.lnk").OrderByDescending(fi => fi.LastWriteTimeUtc).ToList();
                if (files.Count() >= 1)
                {
                    foreach (var file in files)
                    {
                        Logger.Instance.Info(ClassName, MethodInfo.GetCurrentMethod().Name, "files is {0}", file.FullName);

                        string folder = Path.GetDirectoryName(file.FullName);

                        string fname = Path.GetFileName(file.FullName);

                        // Each shortcut has its own try block, so one unreadable link is logged
                        // and skipped without ending the scan.
                        try
                        {

                            Shell32.FolderItem folderItem = GetShell32Folder(folder).ParseName(fname);

                            if (folderItem != null)
                            {
                                // GetLink resolves the .lnk into its target; Target.Type is the
                                // Shell display type name compared below.
                                Shell32.ShellLinkObject link = (Shell32.ShellLinkObject)folderItem.GetLink;
                                Logger.Instance.Info(ClassName, MethodInfo.GetCurrentMethod().Name, "link.Target.Type is {0}, filetype is {1}", link.Target.Type, fileType);

                                // The type comparison ignores case and skips folder targets, and
                                // File.Exists drops shortcuts whose target has since been moved or
                                // deleted.
                                if (!link.Target.IsFolder && link.Target.Type.ToLower() == fileType.ToLower())
                                {
                                    if (System.IO.File.Exists(link.Target.Path))
                                    {
                                        // The path comes from the link target, but Name and both
                                        // times come from the shortcut file itself, not from the
                                        // target.
                                        result.FullName = link.Target.Path;
                                        result.LastWriteTime = file.LastWriteTime;
                                        result.Name = file.Name;
                                        result.CreationTime = file.CreationTime;
                                        // A target path that starts with a braced prefix gets that
                                        // prefix replaced by a fixed Program Files (x86) root. For
                                        // {X}\App\a.exe, IndexOf finds } at 2, Substring(3) gives
                                        // \App\a.exe, and the result is C:\program files
                                        // (x86)\App\a.exe. Without a closing brace IndexOf returns
                                        // -1 and the path is left as is.
                                        if (result.FullName.StartsWith("{"))
                                        {
                                            int position = result.FullName.IndexOf("}");
                                            if (position > 0)
                                                result.FullName = @"C:\program files (x86)" + result.FullName.Substring(position + 1);
                                        }
                                        break;
                                    }
                                }

                            }

                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.Error(ClassName, MethodInfo.GetCurrentMethod().Name, "Shell32 failed for {0}", ex.Message);
                        }
                    }
                }
                Logger.Instance.Info(ClassName, MethodInfo.GetCurrentMethod().Name, "End ");


                return result;
            }
            catch (Exception error)
            {
                // A failure outside the per-shortcut blocks, such as reading the Recent folder,
                // returns the item in whatever state it had reached.
                Logger.Instance.Error(ClassName, MethodInfo.GetCurrentMethod().Name, "Failed for {0}", error.Message);
                return result;
            }

        }

        /// <summary>
        /// Get most recent file path
        /// </summary>
        /// <param name="fileType_en">file type name en</param>
        /// <param name="fileType_cn">file type name cn</param>
        /// <returns>file path</returns>
        private static LocalAppItem GetMostRecentFiles(string fileType_en, string fileType_cn)
        {
            Logger.Instance.Info(ClassName, "GetMostRecentDocs", "Begin");
            // Same scan as the single-type overload, but a target matches if its type equals
            // either of the two given names, ignoring case.
            LocalAppItem result = new LocalAppItem(AppType.Unknown);
            try
            {
                // enumerate the most recently modified .lnk files
                string recentPath = Environment.GetFolderPath(Environment.SpecialFolder.Recent);

                Logger.Instance.Info(ClassName, "GetMostRecentDocs", "Recent Path is {0}", recentPath);
                var recentDir = new DirectoryInfo(recentPath);
                var files = recentDir.GetFiles("*.lnk").OrderByDescending(fi => fi.LastWriteTimeUtc).ToList();
                if (files.Count >= 1)
                {
                    foreach (var file in files)
                    {
                        Logger.Instance.Info(ClassName, "GetMostRecentDocs", "files is {0}", file.FullName);

                        string folder = Path.GetDirectoryName(file.FullName);
                        string fname = Path.GetFileName(file.FullName);
                        // This overload has no per-shortcut try block, so a Shell error on one
                        // link ends the whole scan through the outer catch and returns the item as
                        // it stands.
                        Shell32.FolderItem folderItem = GetShell32Folder(folder).ParseName(fname);

                        if (folderItem != null)
                        {
                            Shell32.ShellLinkObject link = (Shell32.ShellLinkObject)folderItem.GetLink;
                            Logger.Instance.Info(ClassName, "GetMostRecentDocs", "link.Target.Type is {0}", link.Target.Type);
                            if (!link.Target.IsFolder)
                            {
                                if (link.Target.Type.ToLower() == fileType_en.ToLower() || link.Target.Type.ToLower() == fileType_cn.ToLower())
                                {
                                    if (System.IO.File.Exists(link.Target.Path))
                                    {
                                        result.FullName = link.Target.Path;
                                        result.LastWriteTime = file.LastWriteTime;
                                        result.Name = file.Name;
                                        result.CreationTime = file.CreationTime;
                                        if (result.FullName.StartsWith("{"))
                                        {
                                            int position = result.FullName.IndexOf("}");
                                            if (position > 0)
                                                result.@FullName = @"C:\program files (x86)" + result.FullName.Substring(position + 1);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                Logger.Instance.Info(ClassName, "GetMostRecentDocs", "End and target file is {0}", result.FullName);
            }
            catch (Exception error)
            {
                Logger.Instance.Error(ClassName, "GetMostRecentDocs", "Failed for {0}", error.Message);
            }
            // This overload never returns null. A miss or a failure yields the item as the
            // constructor left it, or partly filled.
            return result;
        }

        /// <summary>
        /// Get Shell32 for folder
        /// </summary>
        /// <param name="folderPath">folder path</param>
        /// <returns></returns>
        private static Shell32.Folder GetShell32Folder(string folderPath)
        {
            // Shell.Application is created from its ProgID and NameSpace is invoked by reflection,
            // then the returned COM object is cast to Shell32.Folder. Each call creates a new
            // Shell instance, so a scan creates one per shortcut.
            var shellAppType = Type.GetTypeFromProgID("Shell.Application");
            var shell = Activator.CreateInstance(shellAppType);
            var ns = shellAppType.InvokeMember("NameSpace", System.Reflection.BindingFlags.InvokeMethod, null, shell, new object[] { folderPath });
            return (Shell32.Folder)ns;
        }

        /// <summary>
        /// Get new file path. If file name exists, then pad file name with (2)...
        /// </summary>
        /// <param name="directory">directry</param>
        /// <param name="fileName">new file name</param>
        /// <param name="extension">extension name</param>
        /// <returns>new file path</returns>
        public static string GetNewFilePath(string directory, string fileName, string @extension)
        {
            // The extension is expected without its leading dot, which is why GetFileTypeName
            // trims it.
            string newFileName = string.Format("{0}.{1}", fileName, @extension);
            string newFilePath = System.IO.Path.Combine(directory, newFileName);
            // Numbering starts at 2: if temp.pptx and temp (2).pptx both exist, the loop returns
            // temp (3).pptx. Only files are checked, and nothing is reserved, so the name can be
            // taken before the caller creates it.
            int num = 2;
            while (System.IO.File.Exists(newFilePath))
            {
                newFileName = string.Format("{0} ({1}).{2}", fileName, num, @extension);
                newFilePath = System.IO.Path.Combine(directory, newFileName);
                num += 1;
            }
            return newFilePath;
        }
    }
}
