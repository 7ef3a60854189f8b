/*
 * Maps spoken or typed application names either to the most recent file of that kind or to a
 * launch of the matching program. GetMostRecentFiles looks the name up in FileExtensionsDict and
 * gets the Shell display type name for that extension from FileHelper. It then reads the Recent
 * folder's shortcuts newest first through GetLinkInfo, until one points to an existing non-folder
 * file of that type. CreateDocument instead looks the name up in FileCreationDict and passes the
 * program keyword to ShellExecute. Both static dictionaries are keyed by the lower-cased names of
 * the nested FileType members plus extra phrases.
 */
using Evritra.Voice.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Evritra.Voice.ActionEngine.FileSystem
{
    /// <summary>
    /// Combines data from a Recent-folder shortcut with data from its target. Name and both times
    /// come from the .lnk file; FullName, FileTypeName and IsFolder come from the link target.
    /// </summary>
    public class LinkInfo
    {
        public string Name { get; set; }

        public string FullName { get; set; }

        public string FileTypeName { get; set; }

        public bool IsFolder { get; set; }

        public DateTime CreationTime { get; set; }

        public DateTime LastWriteTime { get; set; }
    }

    public class FileManager
    {
        private static readonly string ClassName = nameof(FileManager);

        /// <summary>
        /// All keys are lower case, so GetMostRecentFiles matches names case-insensitively by
        /// lowering its input. The enum entries become powerpoint, ppt, word, excel and notepad,
        /// and several phrases share .txt or .pptx.
        /// </summary>
        private static readonly Dictionary<string, string> FileExtensionsDict = new Dictionary<string, string>()
        {
            { "power point", ".pptx" },
            { "文本文件", ".txt" },
            { "文本文档", ".txt" },
            { "记事本", ".txt" },
            { FileType.PowerPoint.ToString().ToLowerInvariant(), ".pptx" },
            { FileType.PPT.ToString().ToLowerInvariant(), ".pptx" },
            { FileType.Word.ToString().ToLowerInvariant(), ".docx" },
            { FileType.Excel.ToString().ToLowerInvariant(), ".xlsx" },
            { FileType.Notepad.ToString().ToLowerInvariant(), ".txt" },
        };

        /// <summary>
        /// Uses the same keys as FileExtensionsDict, but maps them to the program keyword handed to
        /// ShellExecute.
        /// </summary>
        private static readonly Dictionary<string, string> FileCreationDict = new Dictionary<string, string>()
        {
            { "power point", "POWERPNT" },
            { "文本文件", "notepad" },
            { "文本文档", "notepad" },
            { "记事本", "notepad" },
            { FileType.PowerPoint.ToString().ToLowerInvariant(), "POWERPNT" },
            { FileType.PPT.ToString().ToLowerInvariant(), "POWERPNT" },
            { FileType.Word.ToString().ToLowerInvariant(), "winword" },
            { FileType.Excel.ToString().ToLowerInvariant(), "Excel" },
            { FileType.Notepad.ToString().ToLowerInvariant(), "notepad" }
        };

        /// <summary>
        /// Returns the shortcut file name and the target path, or (null, null) for an empty or
        /// unknown name or when no shortcut matches. For example, Word lowers to word and maps to
        /// .docx, and the first existing target whose type name equals that of .docx wins.
        /// </summary>
        public static (string, string) GetMostRecentFiles(string application)
        {
            (string, string) result = (null, null);

            if (string.IsNullOrEmpty(application))
            {
                return result;
            }

            if (FileExtensionsDict.TryGetValue(application.ToLowerInvariant(), out string fileExtension))
            {
                string fileType = GetFileTypeName(fileExtension);
                DirectoryInfo recentDir = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Recent));
                List<FileInfo> files = recentDir.GetFiles("*.lnk").OrderByDescending(fi => fi.LastWriteTimeUtc).ToList();
                foreach (FileInfo file in files)
                {
                    // Shortcuts that cannot be resolved come back as null and are skipped.
                    LinkInfo linkInfo = GetLinkInfo(file);
                    if (linkInfo != null && !linkInfo.IsFolder)
                    {
                        // This comparison is case-sensitive, unlike the scans in FileHelper, and
                        // File.Exists skips shortcuts to files that no longer exist.
                        if (linkInfo.FileTypeName.Equals(fileType) && File.Exists(linkInfo.FullName))
                        {
                            result.Item1 = linkInfo.Name;
                            result.Item2 = linkInfo.FullName;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        public static LinkInfo GetLinkInfo(FileInfo file)
        {
            try
            {
                if (file == null)
                {
                    return null;
                }

                string filedir = Path.GetDirectoryName(file.FullName);
                string name_ext = Path.GetFileName(file.FullName);
                // A Shell or COM failure while resolving the shortcut is logged and gives null, as
                // do a null file and a link that yields no link object.
                Shell32.FolderItem folderItem = GetShell32Folder(filedir).ParseName(name_ext);

                if (folderItem != null)
                {
                    var link = (Shell32.ShellLinkObject)folderItem.GetLink;
                    if (link != null)
                    {
                        return new LinkInfo
                        {
                            Name = file.Name,
                            FullName = link.Target.Path,
                            FileTypeName = link.Target.Type,
                            IsFolder = link.Target.IsFolder,
                            CreationTime = file.CreationTime,
                            LastWriteTime = file.LastWriteTime
                        };
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(ClassName, nameof(GetLinkInfo), "Exception=" + e.Message);
            }

            return null;
        }

        private static string GetFileTypeName(string extension)
        {
            // The type name comes from the temporary-file lookup, so each call creates and deletes
            // a file in Documents and returns an empty string if that fails.
            return FileHelper.GetFileTypeName(extension);
        }

        private static Shell32.Folder GetShell32Folder(string folderPath)
        {
            var shellAppType = Type.GetTypeFromProgID("Shell.Application");
            var shell = Activator.CreateInstance(shellAppType);
            var ns = shellAppType.InvokeMember("NameSpace", System.Reflection.BindingFlags.InvokeMethod, null, shell, new object[] { folderPath });
            return (Shell32.Folder)ns;
        }

        public static bool GetCreateDocumentCapability(string docType)
        {
            // Unlike GetMostRecentFiles, this lookup does not lower-case its input, so word is
            // supported and Word is not.
            return FileCreationDict.ContainsKey(docType);
        }

        public static bool CreateDocument(string docType)
        {
            if (string.IsNullOrEmpty(docType))
            {
                return false;
            }

            if (!GetCreateDocumentCapability(docType))
            {
                return false;
            }

            // True only if the name maps to a program keyword and the launch succeeds; this method
            // does nothing beyond starting that program.
            return FileCreationDict.TryGetValue(docType, out string app) && OpenAppWithShell(app);
        }

        private static bool OpenAppWithShell(string keyword)
        {
            Logger.Instance.Info(ClassName, nameof(OpenAppWithShell), "Begin, app=" + keyword);
            bool result = false;
            try
            {
                // ShellExecute returns a value above 32 on success and 32 or less as an error
                // code, so only the former sets true. Exceptions from the call are logged and give
                // false.
                IntPtr cur = NativeHelper.ShellExecute(IntPtr.Zero, "open", keyword, "", "", ShowCommands.SW_NORMAL);
                if (cur.ToInt64() > 32)
                {
                    result = true;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(ClassName, nameof(OpenAppWithShell), "Exception=" + e.Message);
            }

            Logger.Instance.Info(ClassName, nameof(OpenAppWithShell), $"End, app={keyword}, result={result}");
            return result;
        }

        /// <summary>
        /// Only the member names matter here: the dictionaries use ToString, which returns the
        /// member name and ignores the JsonProperty attributes.
        /// </summary>
        private enum FileType
        {
            [JsonProperty("powerpoint")]
            PowerPoint = 0,
            [JsonProperty("ppt")]
            PPT = 1,
            [JsonProperty("word")]
            Word = 2,
            [JsonProperty("excel")]
            Excel = 3,
            [JsonProperty("notepad")]
            Notepad = 4,
        }
    }
}
