using System;
using System.Windows.Data;

namespace Evritra.Voice.LeHomePresenter.Lib
{
    /// <summary>
    /// 选择转透明度
    /// </summary>
    public class SelectedToOpacity : IValueConverter
    {
        /// <summary>
        /// Maps a bool to opacity 1 or 0, and null to 0. A value that is not a bool throws
        /// InvalidCastException. The result is a boxed double.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value != null)
            {
                if ((bool)value)
                {
                    return 1.0;
                }
                else return 0.0;
            }
            else
                return 0.0;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
