/*
 * Defines the base contract for notifiers that each watch one system property, plus a singleton
 * manager that finds and drives them. Initial uses reflection to find every non-abstract subclass
 * in the executing assembly and creates one instance of each. Callers then register or unregister
 * notifiers by PropertyName, and UnInitial unregisters them all and drops the list. All lookups
 * act on that list, so Initial must run first for anything to be found.
 */
using Evritra.Voice.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Evritra.Voice.ActionEngine
{
    abstract class SystemPropertyChangedNotifier
    {
        /// <summary>
        /// Set by each subclass in Register and Unregister so that repeated calls return early.
        /// </summary>
        public bool IsRegistered { get; set; }

        public abstract string PropertyName { get; }

        public abstract bool Register();

        public abstract void Unregister();
    }

    public class SystemPropertyChangedNotifierManager
    {
        private static SystemPropertyChangedNotifierManager _sInstance;
        private static readonly object _sLock = new object();

        private static readonly string ClassName = "SystemPropertyChangedNotifierManager";

        private List<SystemPropertyChangedNotifier> _notifierSet;

        private SystemPropertyChangedNotifierManager() { }

        public static SystemPropertyChangedNotifierManager Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new SystemPropertyChangedNotifierManager();
                        }
                    }
                }

                return _sInstance;
            }
        }

        public bool Initial()
        {
            Logger.Instance.Info(ClassName, "Initial", "Begin");

            // Each call builds new instances whose IsRegistered starts false.
            _notifierSet = BuildNotifiers(Assembly.GetExecutingAssembly().FullName);

            Logger.Instance.Info(ClassName, "Initial", "End");
            return true;
        }

        public bool UnInitial()
        {
            Logger.Instance.Info(ClassName, "UnInitial", "Begin");

            if (_notifierSet != null)
            {
                UnregisterAll();
                _notifierSet.Clear();
                _notifierSet = null;
            }

            Logger.Instance.Info(ClassName, "UnInitial", "End");

            return true;
        }

        public bool RegisterWidget(string widgetName)
        {
            if(string.IsNullOrEmpty(widgetName))
            {
                return false;
            }

            // Takes the first notifier whose PropertyName matches when case is ignored, so
            // "brightnessvalue" finds the brightness notifier; an unknown name or an uninitialized
            // manager gives false.
            var widget = _notifierSet?.FirstOrDefault(x => x.PropertyName.Equals(widgetName, StringComparison.OrdinalIgnoreCase));
            return widget?.Register() ?? false;
        }

        public void UnregisterWidget(string widgetName)
        {
            if (string.IsNullOrEmpty(widgetName))
            {
                return;
            }

            var widget = _notifierSet?.FirstOrDefault(x => x.PropertyName.Equals(widgetName, StringComparison.OrdinalIgnoreCase));
            widget?.Unregister();
        }

        private void UnregisterAll()
        {
            foreach(var notifier in _notifierSet)
            {
                notifier.Unregister();
            }
        }

        public bool RegisterAudio()
        {
            // Matches only the base CoreAudioNotifier instance; the volume, microphone and speaker
            // subclasses have their own names and are left as they are.
            var widget = _notifierSet?.FirstOrDefault(x => x.PropertyName.Equals("CoreAudio", StringComparison.OrdinalIgnoreCase));
            return widget?.Register() ?? false;
        }

        public void UnregisterAllButAudio()
        {
            foreach (var notifier in _notifierSet)
            {
                // Keeps the microphone, speaker and CoreAudio notifiers registered; VolumeValue is
                // not in this list, so it is unregistered with the rest.
                if(!notifier.PropertyName.Equals("MicrophoneOnOff", StringComparison.OrdinalIgnoreCase) && 
                   !notifier.PropertyName.Equals("SpeakerOnOff", StringComparison.OrdinalIgnoreCase) &&
                   !notifier.PropertyName.Equals("CoreAudio", StringComparison.OrdinalIgnoreCase))
                {
                    notifier.Unregister();
                }                
            }
        }

        List<SystemPropertyChangedNotifier> BuildNotifiers(string assemblyName)
        {
            var retList = new List<SystemPropertyChangedNotifier>();

            var assemblyObj = Assembly.Load(assemblyName);
            if (assemblyObj == null)
            {
                Logger.Instance.Error(ClassName, "BuildNotifiers", "No assembly found given assembly name");
                return retList;
            }

            // IsSubclassOf excludes the base type itself, and the abstract filter skips abstract
            // subclasses. CoreAudioNotifier and its three subclasses each count, giving four audio
            // entries with separate IsRegistered flags.
            Type[] types = assemblyObj.GetTypes().Where(t => t.IsSubclassOf(typeof(SystemPropertyChangedNotifier)) && !t.IsAbstract).ToArray();
            foreach (var type in types)
            {
                // Activator.CreateInstance needs a public parameterless constructor; a type
                // without one throws here, out of Initial.
                retList.Add(Activator.CreateInstance(type) as SystemPropertyChangedNotifier);
            }

            return retList;
        }
    }
}
