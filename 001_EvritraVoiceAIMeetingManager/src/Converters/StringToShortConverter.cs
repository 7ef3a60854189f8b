/*
 * Maps a language value to its short form for a WPF multi-binding: the third bound value selects
 * the Source or Target table from the translate view model's configuration, the second is the key
 * to look up, and the first is the fallback that is either returned as is or replaced by the
 * matching table value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Evritra.Voice.VoiceViewModel;

namespace Evritra.Voice.AIMeetingManager.Converters
{
    public class StringToShortConverter : IMultiValueConverter
    {
        public object Convert(Object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // With fewer than three values, a null selector, or a selector other than "Source" or
            // "Target", the first value comes back unchanged.
            if (values.Length > 2 && values[2] != null)
            {
                if (values[2].ToString() == "Source")
                {
                    if (ViewModelManager.Instance.TranslateViewModelInstance.ConfigInstance != null && ViewModelManager.Instance.TranslateViewModelInstance.ConfigInstance.ShortSourceConverLanguages != null)
                    {
                        foreach (KeyValuePair<string, string> desc in ViewModelManager.Instance.TranslateViewModelInstance.ConfigInstance.ShortSourceConverLanguages)
                        {
                            // Every pair is scanned without stopping, so a later pair with the
                            // same key overwrites an earlier match.
                            if (values[1].ToString().Equals(desc.Key))
                            {
                                values[0] = desc.Value;
                            }
                        }
                    }
                }
                else if (values[2].ToString() == "Target")
                {
                    if (ViewModelManager.Instance.TranslateViewModelInstance.ConfigInstance != null && ViewModelManager.Instance.TranslateViewModelInstance.ConfigInstance.ShortTargetConverLanguages != null)
                    {
                        foreach (KeyValuePair<string, string> desc in ViewModelManager.Instance.TranslateViewModelInstance.ConfigInstance.ShortTargetConverLanguages)
                        {
                            if (values[1].ToString().Equals(desc.Key))
                            {
                                values[0] = desc.Value;
                            }
                        }
                    }
                }
            }
            // This is either the mapped short value or the original first bound value when no key
            // matched.
            return values[0];
        }

        /// <summary>
        /// Conversion is one-way; converting back throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
