/*
 * WPF binding converters that turn model values into view state. StringToVisibilityConverter shows
 * an element only when the bound value has non-empty text. The two multi-value converters both
 * expect a binding pair of current downloaded size then total size, each boxed as a double. They
 * accept a pair under the same rules, so a progress bar driven by both leaves indeterminate mode
 * exactly when a percentage is computed. ConvertBack throws in all three, so they suit one-way
 * bindings only.
 */
using System;
using System.Globalization;
using System.Security.Principal;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using Evritra.Voice.Common;

namespace SeldeVia.Common
{
    public class StringToVisibilityConverter : IValueConverter
    {
        #region Methods

        /// <summary>
        /// Any non-null value is judged by its ToString text: null or empty text collapses the
        /// element, and anything else, even whitespace, makes it visible.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;
            if (String.IsNullOrEmpty(value.ToString()))
                return Visibility.Collapsed;
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    public class DownloadProgressPercentConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            try
            {
                // Anything other than exactly two values yields 0. A value boxed as int or long
                // fails the double checks below, so it also falls through to 0.
                if (values == null || values.Length != 2)
                    return 0;
                object valCurSize = values[0];
                if (valCurSize is double)
                {
                    double curSize = (double)valCurSize;
                    if (curSize > 0)
                    {
                        object valTotalSize = values[1];
                        if (valTotalSize is double)
                        {
                            double totalSize = (double)valTotalSize;
                            // The pair is used only when the current size is above zero and does
                            // not exceed a positive total; for example 30 of 200 gives 30 / 200 *
                            // 100 = 15.
                            if (totalSize > 0 && curSize <= totalSize)
                            {
                                double percent = curSize / totalSize * 100.0;
                                percent = percent > 100 ? 100 : percent;
                                // Ratios of half a percent or less show as 0; for example 1 of 400
                                // gives 0.25, which is reported as 0.
                                percent = percent <= 0.5 ? 0 : percent;
                                return percent;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(nameof(DownloadProgressPercentConverter), nameof(Convert), $"Exception={ex.Message}");
            }

            return 0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class DownloadProgressIsIndeterminateConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            try
            {
                if (values == null || values.Length != 2)
                    return true;
                object valCurSize = values[0];
                if (valCurSize is double)
                {
                    double curSize = (double)valCurSize;
                    if (curSize > 0)
                    {
                        object valTotalSize = values[1];
                        if (valTotalSize is double)
                        {
                            double totalSize = (double)valTotalSize;
                            // The checks match DownloadProgressPercentConverter, so a pair that
                            // yields a percentage here gives false, and every rejected pair or
                            // exception leaves the bar indeterminate.
                            if (totalSize > 0 && curSize <= totalSize)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(nameof(DownloadProgressIsIndeterminateConverter), nameof(Convert), $"Exception={ex.Message}");
            }
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
