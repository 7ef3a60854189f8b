/*
 * Binding converter that turns a path string into a BitmapImage, falling back to
 * ViewLib.defaultImage when the value is null or empty.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Evritra.Voice.LeHomePresenter.Lib
{
    /// <summary>
    /// 文件路径转图片
    /// </summary>
    public class PathToImage : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // A value that is not a string throws InvalidCastException, and non-empty text
                // must be an absolute URI or the Uri constructor throws UriFormatException.
                string str = (string)value;
                if (!str.Equals(string.Empty))
                {
                    return new BitmapImage(new Uri(str, UriKind.Absolute));
                }
                else
                    return new BitmapImage(new Uri(ViewLib.defaultImage, UriKind.Relative));
            }
            else
                return new BitmapImage(new Uri(ViewLib.defaultImage, UriKind.Relative));
        }


        /// <summary>
        /// Works one way only; a two-way binding that writes back gets NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
