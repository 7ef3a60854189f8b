/*
 * Converts values between device-independent units and pixels using the horizontal DPI of the
 * screen device context, where 96 DPI means a scale of 1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Evritra.Voice.VoiceViewModel
{
    internal class MonitorDPIManager
    {
        /// <summary>
        /// Multiplies by DpiX / 96, so 100 at 144 DPI gives 150; GetDPIValue divides instead,
        /// reversing it.
        /// </summary>
        public static double GetScaleValue(double originalValue)
        {
            double validValue;

            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                float scale;
                scale = graphics.DpiX / 96f;

                validValue = originalValue * scale;
            }

            return validValue;
        }
        public static double GetDPIValue(double originalValue)
        {
            double validValue;

            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                float scale;
                scale = graphics.DpiX / 96f;

                validValue = originalValue / scale;
            }

            return validValue;
        }
    }
}
