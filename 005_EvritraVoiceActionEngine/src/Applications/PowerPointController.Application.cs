/*
 * Connects the controller to PowerPoint over COM and reacts to its application events.
 * CreateNewApplication looks up PowerPoint's class id from its ProgID, takes the running instance
 * or starts one when asked, stores it in _pptApplication and hooks four application events to the
 * controller's handlers. OnPresentationClose is one of those handlers and reads the presentation
 * count through the same field, so it needs that attachment first.
 */
using Evritra.Voice.Common;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Runtime.InteropServices;

namespace Evritra.Voice.ActionEngine.Applications
{
    public partial class PowerPointController
    {
        [DllImport("ole32.dll", CharSet = CharSet.Unicode)]
        private static extern int CLSIDFromProgID(string lpszProgID, out Guid lpclsid);

        /// <summary>
        /// Returns an HRESULT instead of throwing, so the caller can tell "not running" apart from
        /// other failures.
        /// </summary>
        [DllImport("oleaut32.dll")]
        private static extern int GetActiveObject(ref Guid rclsid, IntPtr pvReserved, [MarshalAs(UnmanagedType.IUnknown)] out object ppunk);

        /// <summary>
        /// Attaches to the running PowerPoint and subscribes to its application events. When none
        /// runs, _pptApplication stays null unless startIfNotRunning asks to start one. Failures
        /// are logged.
        /// </summary>
        private void CreateNewApplication(bool startIfNotRunning)
        {
            Logger.Instance.Info(ClassName, "CreateNewApplication", "Begin, startIfNotRunning={0}", startIfNotRunning);
            try
            {
                // Throws when the ProgID is not registered; the catch logs it and _pptApplication
                // is left unchanged.
                Marshal.ThrowExceptionForHR(CLSIDFromProgID("PowerPoint.Application", out Guid clsid));
                int hresult = GetActiveObject(ref clsid, IntPtr.Zero, out object application);
                // MK_E_UNAVAILABLE means no running instance is registered, which is not treated
                // as an error.
                if (hresult == ERROR_HRESULT_0x800401E3_MK_E_UNAVAILABLE)
                {
                    if (!startIfNotRunning)
                    {
                        Logger.Instance.Info(ClassName, "CreateNewApplication", "End, PowerPoint is not running");
                        return;
                    }
                    // Starts a new PowerPoint process through COM from the same class id.
                    application = Activator.CreateInstance(Type.GetTypeFromCLSID(clsid));
                }
                else
                {
                    // Turns any other failure HRESULT into an exception; a success code passes
                    // through.
                    Marshal.ThrowExceptionForHR(hresult);
                }

                _pptApplication = (Application)application;
                ApplicationEvents.Add(_pptApplication, "AfterPresentationOpen", new PresentationEventHandler(_pptApplication_AfterPresentationOpen));
                ApplicationEvents.Add(_pptApplication, "SlideShowBegin", new SlideShowWindowEventHandler(OnSlideShowBegin));
                ApplicationEvents.Add(_pptApplication, "SlideShowEnd", new PresentationEventHandler(_pptApplication_SlideShowEnd));
                ApplicationEvents.Add(_pptApplication, "PresentationClose", new PresentationEventHandler(OnPresentationClose));
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "CreateNewApplication", "Failed for {0}", ex.Message);
            }
            Logger.Instance.Info(ClassName, "CreateNewApplication", "End");
        }

        /// <summary>
        /// PowerPoint reports a presentation closing while it is still counted, so a count of one
        /// means the last presentation is closing.
        /// </summary>
        private void OnPresentationClose(Presentation Pres)
        {
            Logger.Instance.Info(ClassName, "OnPresentationClose", "Begin");
            Presentations presentations = null;
            try
            {
                presentations = _pptApplication.Presentations;
                if (presentations.Count <= 1)
                {
                    AllPresentationClosed?.Invoke(this, null);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "OnPresentationClose", "Failed for {0}", ex.Message);
            }
            finally
            {
                // Releases the Presentations COM object even when reading Count throws.
                ReleaseObject(presentations);
            }
            Logger.Instance.Info(ClassName, "OnPresentationClose", "End");
        }
    }
}
