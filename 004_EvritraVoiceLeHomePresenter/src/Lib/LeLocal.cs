/*
 * Stores settings in two places. The player volume, whether addressed directly or through the key
 * "PlayerVolume", lives in the application's Settings and is saved at once, while any other key
 * given to the single-key Get and Set returns null or is ignored. The overloads that take a
 * container name read and write the WinRT local settings store, opening or creating that container
 * on each call. The single-key Remove works on a container named after the class.
 */
using System.Collections.Generic;

using Evritra.Voice.LeHomePresenter.Properties;
using Windows.Foundation.Collections;
using Windows.Storage;

using Evritra.Voice.Common;

namespace Evritra.Voice.LeHomePresenter.Lib
{
    public class LeLocal
    {
        private static readonly string TAG = typeof(LeLocal).Name;
        /// <summary>
        /// Cached on the first single-key Remove; the overloads with a container name never use
        /// this field.
        /// </summary>
        private static ApplicationDataContainer mContainer = null;

        private static readonly string VOLUME_KEY = "PlayerVolume";

        public static double Get()
        {
            return Settings.Default.PlayerVolume;
        }

        public static void Set(double value)
        {
            Settings.Default.PlayerVolume = value;
            Settings.Default.Save();
        }
        public static void Set(string key, object value)
        {
            if (key == VOLUME_KEY)
            {
                // The cast throws if value is not a boxed double.
                Set((double)value);
            }
        }

        public static object Get(string key)
        {
            if (key == VOLUME_KEY)
            {
                // Returns the Settings value boxed as a double, so callers can unbox it directly.
                return Get();
            }
            return null;
        }

        public static void Remove(string key)
        {
            Container().Values.Remove(key);
        }

        private static ApplicationDataContainer Container()
        {
            if (mContainer == null)
            {
                // The Always disposition opens the container if it exists and creates it
                // otherwise.
                mContainer = ApplicationData.Current.LocalSettings.CreateContainer(TAG, ApplicationDataCreateDisposition.Always);
            }
            return mContainer;
        }

        public static void Set(string container, string key, object value)
        {
            Container(container).Values[key] = value;
        }

        private static ApplicationDataContainer Container(string container)
        {
            // Not cached, so every call goes back to LocalSettings for the named container.
            return ApplicationData.Current.LocalSettings.CreateContainer(container, ApplicationDataCreateDisposition.Always);
        }

        public static object Get(string container, string key)
        {
            return Container(container).Values[key];
        }

        public static IPropertySet GetAll(string container)
        {
            return Container(container).Values;
        }

        public static void Remove(string container, string key)
        {
            Container(container).Values.Remove(key);
        }
    }
}
