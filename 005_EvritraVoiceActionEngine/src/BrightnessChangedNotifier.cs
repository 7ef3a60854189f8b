/*
 * Watches WMI brightness events and republishes each new monitor brightness as the "brightness"
 * system property. Register starts a WMI event watcher with OnEventArrived attached, and
 * Unregister detaches the handler and stops it. IsRegistered makes repeated calls to either return
 * early.
 */
using System;
using System.Management;
using Evritra.Voice.Common;

namespace Evritra.Voice.ActionEngine
{
    class BrightnessChangedNotifier : SystemPropertyChangedNotifier
    {
        private static readonly string ClassName = "BrightnessChangedNotifier";

        /// <summary>
        /// Static, so every instance of this notifier shares it; each Register from the
        /// unregistered state replaces it with a new watcher.
        /// </summary>
        private static ManagementEventWatcher _watcher = null;

        public override string PropertyName => $"BrightnessValue";

        public override bool Register()
        {
            try
            {
                if (IsRegistered)
                {
                    return true;
                }

                // Queries every WmiMonitorBrightnessEvent in the root\WMI namespace; the handler
                // is attached before Start so events arriving right after start reach it.
                _watcher = new ManagementEventWatcher("root\\WMI", "SELECT * FROM WmiMonitorBrightnessEvent");
                _watcher.EventArrived += OnEventArrived;
                _watcher.Start();

                IsRegistered = true;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "Register", "Exception={0}", ex.Message);
            }

            // Reached only after an exception, so a failed start leaves the notifier marked
            // unregistered.
            IsRegistered = false;
            return false;
        }

        public override void Unregister()
        {
            try
            {
                if (!IsRegistered)
                {
                    return;
                }

                if (_watcher != null)
                {
                    _watcher.EventArrived -= OnEventArrived;
                    _watcher.Stop();
                }

                IsRegistered = false;
                Logger.Instance.Info(ClassName, "Unregister", "End");
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "Unregister", "Exception={0}", ex.Message);
            }
        }

        void OnEventArrived(object sender, EventArrivedEventArgs e)
        {
            try
            {
                // The Brightness property is read as text and parsed, so a value of 70 is raised
                // as 70; a missing property or non-integer text throws and is logged instead of
                // raised.
                string value = e.NewEvent.Properties["Brightness"].Value.ToString();
                SystemPropertyChangedRiser.SystemPropertyChangedEvent?.Invoke("brightness", int.Parse(value));
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "OnEventArrived", "Exception={0}", ex.Message);
            }
        }



    }
}
