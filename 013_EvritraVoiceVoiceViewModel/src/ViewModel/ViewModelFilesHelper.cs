/*
 * Builds dated save paths for transcript files, then writes and reads their records, all through
 * one lazily created shared instance. The Get…SaveFileName methods return a path without extension
 * under a folder set in the settings view model. The writers add ".tmp" for appending one sentence
 * at a time and ".txt" for writing a whole list at once. Each record is three lines: a header of
 * time, offset, source language and target language joined by " **** ", then the source text, then
 * the target text. ReadTranslateItemFromFile parses that layout back in steps of three lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Evritra.Voice.Common;
using Evritra.Voice.VoiceViewModel.Model.Translator;

namespace Evritra.Voice.VoiceViewModel.ViewModel
{
    public class ViewModelFilesHelper
    {
        private const string _moduleName = "ViewModelFilesHelper";


        private static object _sLock = new object();
        private static ViewModelFilesHelper _instance = null;

        /// <summary>
        /// Double-checked locking. Once the instance exists, the unlocked null test skips the lock.
        /// The second test inside the lock stops two threads that both saw null from creating two
        /// instances.
        /// </summary>
        public static ViewModelFilesHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_sLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ViewModelFilesHelper();
                        }
                    }
                }
                return _instance;
            }
        }

        private ViewModelFilesHelper()
        {
            Logger.Instance.Info(_moduleName, "ViewModelFilesHelper", "Begin");
            Logger.Instance.Info(_moduleName, "ViewModelFilesHelper", "End");
        }

         
        /// <summary>
        /// Returns TranslateSavePath\&lt;date as yyyy-MM-dd&gt;\subFolder\&lt;time as
        /// HHmmssfff&gt;, creating the folder first; at 15:02:17.877 the last part is 150217877.
        /// The caller adds the extension. Two calls in the same millisecond get the same name. On
        /// an exception, the partly built path is returned, and it may lack the time part.
        /// </summary>
        public string GetTranscribeSaveFileName(string subFolder)
        {
            string filename = string.Empty;

            try
            {
                /*the save folder and file rules: D/today(2019-xx-xx)/transcribe/150217877.txt */
                filename = ViewModelManager.Instance.SettingViewModelInstance.TranslateSavePath;
                filename += @"\" + DateTime.Now.ToString("yyyy-MM-dd") + @"\" + subFolder;

                if (!Directory.Exists(filename))
                {
                    Directory.CreateDirectory(filename);
                }

                filename += @"\" + DateTime.Now.ToString("HHmmssfff");
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(_moduleName, "GetTranslateSaveFileName", "Failed for {0}", ex.Message);
            }
            Logger.Instance.Info(_moduleName, "GetTranslateSaveFileName", "Saved filename is {0}", filename);

            return filename;
        }

        /// <summary>
        /// Same layout under SubtitleSavePath. A missing settings view model or an empty path
        /// returns "" at once, before logging, and both write methods treat "" as no file and do
        /// nothing.
        /// </summary>
        public string GetSubtitleSaveFileName(string subfolder)
        {
            string filename = string.Empty;

            try
            {
                /*the save folder and file rules: D/today(2019-xx-xx)/subtitle/150217877.txt */
                filename = ViewModelManager.Instance.SettingViewModelInstance?.SubtitleSavePath;
                if (string.IsNullOrEmpty(filename))
                {
                    return "";
                }
                filename += @"\" + DateTime.Now.ToString("yyyy-MM-dd") + @"\" + subfolder;

                if (!Directory.Exists(filename))
                {
                    Directory.CreateDirectory(filename);
                }

                filename += @"\" + DateTime.Now.ToString("HHmmssfff");
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(_moduleName, "GetTranslateSaveFileName", "Failed for {0}", ex.Message);
            }
            Logger.Instance.Info(_moduleName, "GetTranslateSaveFileName", "Saved filename is {0}", filename);

            return filename;
        }

        /// <summary>
        /// Appends one record to path + ".tmp", creating the file when it is absent; a blank path
        /// or null item writes nothing. The whole file is read on each call, but only its last line
        /// is checked. If that line equals the item's target text, the item is skipped, so a
        /// repeated call for the same closed sentence adds nothing. An empty last line never
        /// matches. Exceptions are logged at Info level and swallowed.
        /// </summary>
        internal void WriteTranslateItemToFile(string saveTranslateFilePath, TranslateItem item)
        {

            Logger.Instance.Info(_moduleName, "WriteTranslateItemToFile", "Begin and filename = " + saveTranslateFilePath + " and sentenceid = " + item?.SentenceId);
            try
            {
                if (string.IsNullOrEmpty(saveTranslateFilePath) || item == null)
                    return;

                if (!File.Exists(saveTranslateFilePath + ".tmp"))
                {
                    using (FileStream fs = File.Create(saveTranslateFilePath + ".tmp"))
                    {
                        fs.Close();
                    }
                }

                string[] items = File.ReadAllLines(saveTranslateFilePath + ".tmp");
                if (items != null && items.Length > 0)
                {
                    string lastText = items[items.Length - 1];
                    if (!string.IsNullOrEmpty(lastText) && lastText.Equals(item.TargetText))
                    {
                        return;
                    }
                }

                using (StreamWriter sw = File.AppendText(saveTranslateFilePath + ".tmp"))
                {
                    // For a 5.2-second offset with languages en and zh, the header reads "<time>
                    // **** 00:00:05.2000000 **** en **** zh". A null offset leaves an empty field
                    // between the separators.
                    sw.WriteLine(string.Format("{0} **** {1} **** {2} **** {3}", item.CurrentTime, item.CurrentOffset, item.SourceLanguage, item.TargetLanguage));
                    sw.WriteLine(item.SourceText);
                    sw.WriteLine(item.TargetText);
                    sw.Flush();
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Info(_moduleName, "WriteTranslateItemToFile", "Failed for {0}", ex.Message);
            }
            Logger.Instance.Info(_moduleName, "WriteTranslateItemToFile", "End");
        }

        /// <summary>
        /// Appends the whole list to path + ".txt" with one writer, creating the file when it is
        /// absent. The duplicate check compares the file's last line with the last item's target
        /// text; on a match, the entire list is skipped. A blank path or null list writes nothing,
        /// and errors are logged and swallowed.
        /// </summary>
        internal void WriteTranslateItemsToTXTFile(string saveTranslateFilePath, List<TranslateItem> items)
        {
            Logger.Instance.Info(_moduleName, "WriteTranslateItemsToFile", "Begin and filename is {0}", saveTranslateFilePath);

            try
            {
                if (string.IsNullOrEmpty(saveTranslateFilePath) || items == null)
                    return;

                if (!File.Exists(saveTranslateFilePath + ".txt"))
                {
                    using (FileStream fs = File.Create(saveTranslateFilePath + ".txt"))
                    {
                        fs.Close();
                    }
                }

                string[] textItems = File.ReadAllLines(saveTranslateFilePath + ".txt");
                if (textItems.Length > 0)
                {
                    string lastText = textItems[textItems.Length - 1];
                    if (!string.IsNullOrEmpty(lastText) && lastText.Equals(items.LastOrDefault().TargetText))
                    {
                        return;
                    }
                }

                using (StreamWriter sw = File.AppendText(saveTranslateFilePath + ".txt"))
                {
                    foreach (var item in items)
                    {
                        sw.WriteLine(string.Format("{0} **** {1} **** {2} **** {3}", item.CurrentTime, item.CurrentOffset, item.SourceLanguage, item.TargetLanguage));
                        sw.WriteLine(item.SourceText);
                        sw.WriteLine(item.TargetText);
                    }

                    sw.Flush();
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Info(_moduleName, "WriteTranslateItemsToFile", "Failed for {0}", ex.Message);
            }
            Logger.Instance.Info(_moduleName, "WriteTranslateItemsToFile", "End");
        }

        /// <summary>
        /// Rebuilds items from a file in the three-line layout; a missing or empty file gives an
        /// empty list. Ids are not stored, so each record gets a fresh random 18-letter Id, and the
        /// time field of the header is not read back. A header with fewer than two parts, or an
        /// offset TimeSpan cannot parse, throws; the catch then returns the items read so far.
        /// </summary>
        internal List<TranslateItem> ReadTranslateItemFromFile(string filePath)
        {
            Logger.Instance.Info(_moduleName, "ReadTranslateItemFromFile", "Begin and filename is {0}", filePath);
            List<TranslateItem> items = new List<TranslateItem>();
            try
            {
                if (!File.Exists(filePath))
                    return items;

                string[] allItems = File.ReadAllLines(filePath);
                if (allItems == null || allItems.Length < 1)
                    return items;

                // i steps over whole records: lines i, i+1 and i+2 are the header, source and
                // target. A short final record leaves its missing texts unset.
                for (int i = 0; i < allItems.Length; i += 3)
                {
                    TranslateItem item = new TranslateItem();
                    item.Id = GetRandomString(18);
                    if (allItems.Length > i + 1)
                    {
                        item.SourceText = allItems[i + 1];
                    }
                    if (allItems.Length > i + 2)
                    {
                        item.TargetText = allItems[i + 2];
                    }
                    // This splits on "****" without the spaces, so the parts keep their spaces.
                    // TimeSpan.Parse accepts surrounding white space, and the languages are
                    // trimmed. An item written without an offset has a blank part and reads back
                    // without one.
                    var sentence = allItems[i].Split(new string[] { "****" }, StringSplitOptions.RemoveEmptyEntries);
                    item.CurrentOffset = string.IsNullOrWhiteSpace(sentence[1]) ? (TimeSpan?)null : TimeSpan.Parse(sentence[1].ToString());
                    item.SourceLanguage = sentence.Count() > 2 ? sentence[2].Trim() : "";
                    item.TargetLanguage = sentence.Count() > 3 ? sentence[3].Trim() : "";
                    if (item != null)
                    {
                        items.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Info(_moduleName, "ReadTranslateItemFromFile", "Failed for {0}", ex.Message);
            }
            Logger.Instance.Info(_moduleName, "ReadTranslateItemFromFile", "End");
            return items;
        }
        /// <summary>
        /// Seeds Random from 4 bytes of RNGCryptoServiceProvider output, so calls made close
        /// together do not share a clock-based seed. It then appends length letters drawn from a–z
        /// and A–Z. str starts as null, so a length of 0 returns null.
        /// </summary>
        private string GetRandomString(int length)
        {
            byte[] _bytes = new byte[4];
            new RNGCryptoServiceProvider().GetBytes(_bytes);
            Random random = new Random(BitConverter.ToInt32(_bytes, 0));

            string str = null;
            string allchar = "abcdefghijklmnopqrstuvwxyz";
            allchar += "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            for (int i = 0; i < length; i++)
            {
                str += allchar.Substring(random.Next(0, allchar.Length - 1), 1);
            }
            return str;
        }
    }
}
