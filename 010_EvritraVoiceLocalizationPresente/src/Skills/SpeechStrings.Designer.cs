namespace Evritra.Voice.Localization.Skills {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class SpeechStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal SpeechStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Evritra.Voice.Localization.Skills.SpeechStrings", typeof(SpeechStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Airplane mode is already off..
        /// </summary>
        public static string AirplaneMode_AlreadyDisabled {
            get {
                return ResourceManager.GetString("AirplaneMode_AlreadyDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Airplane mode is already on..
        /// </summary>
        public static string AirplaneMode_AlreadyEnabled {
            get {
                return ResourceManager.GetString("AirplaneMode_AlreadyEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sorry, I couldn't find the airplane mode button..
        /// </summary>
        public static string AirplaneMode_ButtonNotAvailable {
            get {
                return ResourceManager.GetString("AirplaneMode_ButtonNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Airplane mode is off..
        /// </summary>
        public static string AirplaneMode_Disabled {
            get {
                return ResourceManager.GetString("AirplaneMode_Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Airplane mode is on..
        /// </summary>
        public static string AirplaneMode_Enabled {
            get {
                return ResourceManager.GetString("AirplaneMode_Enabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sorry, I couldn't open the network settings to change airplane mode..
        /// </summary>
        public static string AirplaneMode_NetworkWindowNotAvailable {
            get {
                return ResourceManager.GetString("AirplaneMode_NetworkWindowNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sorry, something went wrong. Please try again..
        /// </summary>
        public static string ErrorResponse {
            get {
                return ResourceManager.GetString("ErrorResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The slide show is already running..
        /// </summary>
        public static string Slides_AlreadyShown {
            get {
                return ResourceManager.GetString("Slides_AlreadyShown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no open PowerPoint file..
        /// </summary>
        public static string Slides_NoOpenPPTFile {
            get {
                return ResourceManager.GetString("Slides_NoOpenPPTFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No PowerPoint file is being shown..
        /// </summary>
        public static string Slides_NoPPTFilesBeingShown {
            get {
                return ResourceManager.GetString("Slides_NoPPTFilesBeingShown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The touchpad is already off..
        /// </summary>
        public static string Touchpad_AlreadyDisabled {
            get {
                return ResourceManager.GetString("Touchpad_AlreadyDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The touchpad is already on..
        /// </summary>
        public static string Touchpad_AlreadyEnabled {
            get {
                return ResourceManager.GetString("Touchpad_AlreadyEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sorry, I couldn't find the touchpad switch..
        /// </summary>
        public static string Touchpad_ButtonNotAvailable {
            get {
                return ResourceManager.GetString("Touchpad_ButtonNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The touchpad is off..
        /// </summary>
        public static string Touchpad_Disabled {
            get {
                return ResourceManager.GetString("Touchpad_Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The touchpad is on..
        /// </summary>
        public static string Touchpad_Enabled {
            get {
                return ResourceManager.GetString("Touchpad_Enabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sorry, I couldn't open the touchpad settings..
        /// </summary>
        public static string Touchpad_SettingsWindowNotAvailable {
            get {
                return ResourceManager.GetString("Touchpad_SettingsWindowNotAvailable", resourceCulture);
            }
        }
    }
}
