/*
 * Front end for reading and setting the Windows power mode. It registers a native callback for
 * effective power mode changes and keeps the last reported mode, which GetPowerManagementMode maps
 * onto PerformanceMode values. Setting a mode is routed by OS platform: Windows 10 goes through
 * the UI Automation slider in WindowsPowerMode and Windows 11 through WindowsPowerModeWindows11.
 * Initial must run before the stored mode reflects anything, and UnInitial or Dispose ends the
 * registration.
 */
using Evritra.Voice.Common;
using Evritra.Voice.Common.NativeHelper;
using System;
using System.Threading;
using System.Threading.Tasks;
using static Evritra.Voice.Common.NativeHelper.WindowsPowerMode;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    public class WindowsPowerModeController : IDisposable
    {
        private const string className = nameof(WindowsPowerModeController);

        /// <summary>
        /// Kept in a field so the delegate handed to the native registration stays reachable for as
        /// long as the registration lasts.
        /// </summary>
        private EFFECTIVE_POWER_MODE_CALLBACK callbackHandler;

        private static WindowsPowerModeController _instance;
        private static readonly object _sLock = new object();
        /// <summary>
        /// Written only by PowerModeChanged. Until the first notification arrives it holds the
        /// enum's default value.
        /// </summary>
        private EFFECTIVE_POWER_MODE CurrentMode { get; set; }

        private readonly ManualResetEvent overflowWindowOpenEvent = new ManualResetEvent(false);
        private readonly ManualResetEvent batteryWindowOpenEvent = new ManualResetEvent(false);

        /// <summary>
        /// Non-zero only while registered. Dispose uses it to decide whether to unregister.
        /// </summary>
        private IntPtr registrationHandle = IntPtr.Zero;
        private WindowsPowerModeController() { }

        public static WindowsPowerModeController Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_sLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new WindowsPowerModeController();
                        }
                    }
                }

                return _instance;
            }
        }

        public void Initial()
        {
            callbackHandler = PowerModeChanged;
            var result = PowerRegisterForEffectivePowerModeNotificationsWrapper(callbackHandler, IntPtr.Zero, ref registrationHandle);
            // A non-zero result is only logged; nothing is thrown and the caller isn't told.
            if (result != 0)
            {
                Logger.Instance.Error(className, className, $"Error registering for power mode notifications: {result}");
            }
        }

        public void UnInitial()
        {
            Dispose();
        }

        public bool GetPowerManagementModeCapability()
        {
            // A positive result from CapabilityCheck means supported; zero or negative means not
            // supported.
            if (CapabilityCheck() > 0)
            {
                Logger.Instance.Debug(className, nameof(GetPowerManagementModeCapability), "Power mode is supported");
                return true;
            }

            Logger.Instance.Warn(className, nameof(GetPowerManagementModeCapability), "Power mode is not supported");
            return false;
        }

        public bool SetPowerManagementMode(PerformanceMode requestMode)
        {
            if (!GetPowerManagementModeCapability())
            {
                return false;
            }

            try
            {
                var osPlatform = GetOSInfo.GetOSPlatform();
                if (osPlatform == OSPlatform.Windows10)
                {
                    return WindowsPowerMode.Instance.SetPowerManagementMode(requestMode);
                }
                else if (osPlatform == OSPlatform.Windows11)
                {
                    var ret = false;
                    // Task.Run moves the async call onto a thread-pool thread, so blocking on Wait
                    // doesn't depend on the caller's synchronization context. A failure inside
                    // surfaces as AggregateException, which the catch below doesn't handle.
                    Task.Run(async () =>
                    {
                        ret = await WindowsPowerModeWindows11.Instance.SetPowerMode(requestMode);
                    }).Wait();

                    return ret;
                }

                // Any platform other than Windows 10 or 11 reaches here and returns false.
                Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Failed to find a slider, nothing to do");
                return false;
            }
            catch (NullReferenceException e)
            {
                Logger.Instance.Error(className, nameof(SetPowerManagementMode), "Exception: " + e.Message + ", UIAutomation likely failed to find an element");
                return false;
            }
        }

        public PerformanceMode? GetPowerManagementMode()
        {
            if (!GetPowerManagementModeCapability())
            {
                return null;
            }

            // Balanced and better performance both map to BetterPerformance. Game mode and any
            // unlisted value give null.
            switch (CurrentMode)
            {
                case EFFECTIVE_POWER_MODE.EFFECTIVE_POWER_MODE_MAXIMUM_PERFORMANCE:
                    return PerformanceMode.BestPerformance;
                case EFFECTIVE_POWER_MODE.EFFECTIVE_POWER_MODE_BETTER_PERFORMANCE:
                    return PerformanceMode.BetterPerformance;
                case EFFECTIVE_POWER_MODE.EFFECTIVE_POWER_MODE_BALANCED:
                    return PerformanceMode.BetterPerformance;
                case EFFECTIVE_POWER_MODE.EFFECTIVE_POWER_MODE_BETTER_BATTERY:
                    return PerformanceMode.BetterBattery;
                case EFFECTIVE_POWER_MODE.EFFECTIVE_POWER_MODE_ENERGY_SAVER:
                    return PerformanceMode.BatterySaver;
                case EFFECTIVE_POWER_MODE.EFFECTIVE_POWER_MODE_GAME_MODE:
                default:
                    return null;
            }
        }

        public void Dispose()
        {
            // Zeroing the handle makes a second Dispose or UnInitial a no-op.
            if (registrationHandle != IntPtr.Zero)
            {
                PowerUnregisterFromEffectivePowerModeNotificationsWrapper(registrationHandle);
                registrationHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Native callback target. It only records the new mode, which GetPowerManagementMode reads
        /// later.
        /// </summary>
        private void PowerModeChanged(EFFECTIVE_POWER_MODE mode, IntPtr Context)
        {
            CurrentMode = mode;
        }
    }
}
