/*
 * Opens a new mail draft filled with recipients, subject and body. It first tries Outlook through
 * COM: it creates a new instance when no OUTLOOK process exists, or otherwise attaches to the
 * running one through the running-object lookup. If no Outlook object is obtained, it builds a
 * mailto URI and hands it to the shell. Every exception is logged and none reaches the caller.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Interop.Outlook;

namespace Evritra.Voice.Common
{
    public class WinAppLauncher
    {
        [DllImport("ole32.dll", CharSet = CharSet.Unicode)]
        private static extern int CLSIDFromProgID(string progId, out Guid clsid);

        [DllImport("oleaut32.dll", EntryPoint = "GetActiveObject")]
        private static extern int GetActiveObject(ref Guid clsid, IntPtr reserved, [MarshalAs(UnmanagedType.IUnknown)] out object instance);

        /// <summary>
        /// The running COM object registered under progId (Marshal.GetActiveObject is gone from .NET).
        /// </summary>
        private static object GetActiveObject(string progId)
        {
            // A failing HRESULT becomes an exception, e.g. when progId is not registered or no
            // instance is active, and the caller's catch turns that into the mailto path.
            Marshal.ThrowExceptionForHR(CLSIDFromProgID(progId, out Guid clsid));
            Marshal.ThrowExceptionForHR(GetActiveObject(ref clsid, IntPtr.Zero, out object instance));
            return instance;
        }

        public void LauncherOutlook_ShowEmail(string to = null, string body = null, string cc = null, string subject = null)
        {
            try
            {
                Microsoft.Office.Interop.Outlook.Application outlookApp = null;
                try
                {
                    // The process count decides whether to create a new Outlook instance or attach
                    // to the running one.
                    if (Process.GetProcessesByName("OUTLOOK").Count().Equals(0))
                    {
                        Logger.Instance.Info("WinAppLauncher", "LauncherOutlook_ShowEmail", "Outlook is not running");

                        Type outlookAppType = Type.GetTypeFromCLSID(new Guid("0006F03A-0000-0000-C000-000000000046"));
                        // A failed creation throws into the catch below, leaving outlookApp null
                        // so the mailto path is used.
                        outlookApp = (Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(outlookAppType);
                    }
                    else
                    {
                        // https://stackoverflow.com/questions/4373738/connection-to-active-outlook-application-instance
                        bool lIsRunning = false;
                        var lProc = Process.GetProcessesByName("OUTLOOK").First();
                        // At most one attempt is made. Success breaks out, and a failure sets
                        // lIsRunning so the loop ends with outlookApp null. If the process has
                        // already exited, no attempt is made at all.
                        while (!lProc.HasExited && !lIsRunning)
                        {
                            try
                            {
                                outlookApp = (Microsoft.Office.Interop.Outlook.Application)GetActiveObject("Outlook.Application");
                                break;
                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.Error("WinAppLauncher", "LauncherOutlook_ShowEmail", $"Exception={ex.Message}, HResult={ex.HResult}.");
                                outlookApp = null;
                                lIsRunning = true;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.Error("WinAppLauncher", "LauncherOutlook_ShowEmail", "Exception=" + e.Message + ".");
                    outlookApp = null;
                }

                if (outlookApp != null)
                {
                    // Display opens the draft for the user to edit; nothing is sent here.
                    MailItem mailItem = (MailItem)outlookApp.CreateItem(OlItemType.olMailItem);
                    mailItem.To = to;
                    mailItem.Body = body;
                    mailItem.CC = cc;
                    mailItem.Subject = subject;
                    mailItem.Display();
                }
                else
                {
                    Logger.Instance.Info("WinAppLauncher", "LauncherOutlook_ShowEmail", "Outlook is not installed. Using regular mailto link.");

                    // Subject and body are URL encoded, so an ampersand or question mark inside
                    // them does not change how the link is read.
                    StringBuilder mailBuilder = new StringBuilder("mailto:" + to);
                    bool isFirst = true;
                    if (!string.IsNullOrWhiteSpace(cc))
                    {
                        mailBuilder.Append(isFirst ? "?" : "&");
                        isFirst = false;
                        mailBuilder.Append("cc=" + cc);
                    }

                    if (!string.IsNullOrWhiteSpace(subject))
                    {
                        mailBuilder.Append(isFirst ? "?" : "&");
                        isFirst = false;
                        mailBuilder.Append("subject=" + Uri.EscapeDataString(subject));
                    }

                    if (!string.IsNullOrWhiteSpace(body))
                    {
                        mailBuilder.Append(isFirst ? "?" : "&");
                        isFirst = false;
                        mailBuilder.Append("body=" + Uri.EscapeDataString(body));
                    }

                    // UseShellExecute is needed so the shell opens the URI with the default mail
                    // handler instead of treating it as an executable path.
                    Process.Start(new ProcessStartInfo(mailBuilder.ToString()) { UseShellExecute = true });
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error("WinAppLauncher", "LauncherOutlook_ShowEmail", "Failed for {0}", e.Message);
            }
        }
    }
}
