/*
 * Swaps the application's brush dictionary between the high-contrast and dark versions, depending
 * on the system high-contrast setting. Both methods edit the merged dictionaries inside the first
 * dictionary of the application resources, which is captured when the class is first used.
 * LoadThemeResources removes two leading entries and inserts one, while OnHighContrastChanged
 * replaces one entry with one. A LoadThemeResources call at startup therefore leaves a single
 * brush entry, which later OnHighContrastChanged calls replace. Errors are logged and swallowed,
 * which can leave the list partly changed.
 */
using Evritra.Voice.Common;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Evritra.Voice.VoiceViewModel
{
    public class ThemeManager
    {
        private static readonly string ClassName = nameof(ThemeManager);
        /// <summary>
        /// Read in the static initializer, so it needs a running Application whose resources
        /// already hold at least one merged dictionary; otherwise the type fails to initialize.
        /// </summary>
        private static ResourceDictionary _appResourceDictionary = Application.Current.Resources.MergedDictionaries[0];
        public static ThemeType AppTheme = ThemeType.Dark;
        public static void LoadThemeResources()
        {
            try
            {
                Logger.Instance.Info(ClassName, nameof(LoadThemeResources), "Begin and IsHighcontrast = {0}", SystemParameters.HighContrast);
                if (SystemParameters.HighContrast)
                {
                    // Two removals and then one insert: each further LoadThemeResources call
                    // removes one more dictionary.
                    _appResourceDictionary.MergedDictionaries.RemoveAt(0);
                    _appResourceDictionary.MergedDictionaries.RemoveAt(0);
                    ResourceDictionary rd1 = new ResourceDictionary { Source = new System.Uri("pack://application:,,,/AIMeetingManager;component/Themes/HighContrast/Resources/SolidBrushes.xaml", System.UriKind.RelativeOrAbsolute) };
                    _appResourceDictionary.MergedDictionaries.Insert(0, rd1);
                }
                else
                {
                    _appResourceDictionary.MergedDictionaries.RemoveAt(0);
                    _appResourceDictionary.MergedDictionaries.RemoveAt(0);
                    ResourceDictionary rd1 = new ResourceDictionary { Source = new System.Uri("pack://application:,,,/AIMeetingManager;component/Themes/Dark/Resources/SolidBrushes.xaml", System.UriKind.RelativeOrAbsolute) };
                    _appResourceDictionary.MergedDictionaries.Insert(0, rd1);
                }

                Logger.Instance.Info(ClassName, nameof(LoadThemeResources), "End");
            }
            catch (Exception ex)
            {
                // If the second RemoveAt or the dictionary load throws, the removals already done
                // stay in place.
                Logger.Instance.Error(ClassName, nameof(LoadThemeResources), "Failed for {0}", ex.Message);
            }
        }

        public static void OnHighContrastChanged()
        {
            try
            {
                Logger.Instance.Info(ClassName, nameof(OnHighContrastChanged), "Begin and IsHighcontrast = {0}", SystemParameters.HighContrast);
                if (SystemParameters.HighContrast)
                {
                    // Replaces only the first entry, which has to be the brush dictionary that
                    // LoadThemeResources inserted.
                    _appResourceDictionary.MergedDictionaries.RemoveAt(0);
                    ResourceDictionary rd1 = new ResourceDictionary { Source = new System.Uri("pack://application:,,,/AIMeetingManager;component/Themes/HighContrast/Resources/SolidBrushes.xaml", System.UriKind.RelativeOrAbsolute) };
                    _appResourceDictionary.MergedDictionaries.Insert(0, rd1);
                }
                else
                {
                    _appResourceDictionary.MergedDictionaries.RemoveAt(0);
                    ResourceDictionary rd1 = new ResourceDictionary { Source = new System.Uri("pack://application:,,,/AIMeetingManager;component/Themes/Dark/Resources/SolidBrushes.xaml", System.UriKind.RelativeOrAbsolute) };
                    _appResourceDictionary.MergedDictionaries.Insert(0, rd1);
                }
                Logger.Instance.Info(ClassName, nameof(OnHighContrastChanged), "End");
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, nameof(OnHighContrastChanged), "Failed for {0}", ex.Message);
            }

        }
    }
}
