namespace Evritra.Voice.Localization.PresenterDisplay.OOBE {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class StringResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResources() {
        }
        
        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Evritra.Voice.Localization.PresenterDisplay.OOBE.StringResources", typeof(StringResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆盖当前线程的 CurrentUICulture 属性，对
        ///   使用此强类型资源类的所有资源查找执行重写。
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
        
        public static string Language_Arabic {
            get {
                return ResourceManager.GetString("Language_Arabic", resourceCulture);
            }
        }
        
        public static string Language_Chinese {
            get {
                return ResourceManager.GetString("Language_Chinese", resourceCulture);
            }
        }
        
        public static string Language_ChineseTraditional {
            get {
                return ResourceManager.GetString("Language_ChineseTraditional", resourceCulture);
            }
        }
        
        public static string Language_English {
            get {
                return ResourceManager.GetString("Language_English", resourceCulture);
            }
        }
        
        public static string Language_French {
            get {
                return ResourceManager.GetString("Language_French", resourceCulture);
            }
        }
        
        public static string Language_German {
            get {
                return ResourceManager.GetString("Language_German", resourceCulture);
            }
        }
        
        public static string Language_Hindi {
            get {
                return ResourceManager.GetString("Language_Hindi", resourceCulture);
            }
        }
        
        public static string Language_Italian {
            get {
                return ResourceManager.GetString("Language_Italian", resourceCulture);
            }
        }
        
        public static string Language_Japanese {
            get {
                return ResourceManager.GetString("Language_Japanese", resourceCulture);
            }
        }
        
        public static string Language_Portuguese {
            get {
                return ResourceManager.GetString("Language_Portuguese", resourceCulture);
            }
        }
        
        public static string Language_Russian {
            get {
                return ResourceManager.GetString("Language_Russian", resourceCulture);
            }
        }
        
        public static string Language_Spanish {
            get {
                return ResourceManager.GetString("Language_Spanish", resourceCulture);
            }
        }
        
        public static string OOBE_Agreement {
            get {
                return ResourceManager.GetString("OOBE_Agreement", resourceCulture);
            }
        }
        
        public static string OOBE_AppName {
            get {
                return ResourceManager.GetString("OOBE_AppName", resourceCulture);
            }
        }
        
        public static string OOBE_Area_CN {
            get {
                return ResourceManager.GetString("OOBE_Area_CN", resourceCulture);
            }
        }
        
        public static string OOBE_Area_EU {
            get {
                return ResourceManager.GetString("OOBE_Area_EU", resourceCulture);
            }
        }
        
        public static string OOBE_Area_NA {
            get {
                return ResourceManager.GetString("OOBE_Area_NA", resourceCulture);
            }
        }
        
        public static string OOBE_AutoUpdate {
            get {
                return ResourceManager.GetString("OOBE_AutoUpdate", resourceCulture);
            }
        }
        
        public static string OOBE_CheckBox {
            get {
                return ResourceManager.GetString("OOBE_CheckBox", resourceCulture);
            }
        }
        
        public static string OOBE_CN_Launch {
            get {
                return ResourceManager.GetString("OOBE_CN_Launch", resourceCulture);
            }
        }
        
        public static string OOBE_ImmediatelyStart {
            get {
                return ResourceManager.GetString("OOBE_ImmediatelyStart", resourceCulture);
            }
        }
        
        public static string OOBE_Intro_Assist {
            get {
                return ResourceManager.GetString("OOBE_Intro_Assist", resourceCulture);
            }
        }
        
        public static string OOBE_Intro_Auth {
            get {
                return ResourceManager.GetString("OOBE_Intro_Auth", resourceCulture);
            }
        }
        
        public static string OOBE_Intro_Editor {
            get {
                return ResourceManager.GetString("OOBE_Intro_Editor", resourceCulture);
            }
        }
        
        public static string OOBE_Intro_Translate {
            get {
                return ResourceManager.GetString("OOBE_Intro_Translate", resourceCulture);
            }
        }
        
        public static string OOBE_Intro_VTT {
            get {
                return ResourceManager.GetString("OOBE_Intro_VTT", resourceCulture);
            }
        }
        
        public static string OOBE_Intro_Welcome {
            get {
                return ResourceManager.GetString("OOBE_Intro_Welcome", resourceCulture);
            }
        }
        
        public static string OOBE_Language {
            get {
                return ResourceManager.GetString("OOBE_Language", resourceCulture);
            }
        }
        
        public static string OOBE_Language_CN {
            get {
                return ResourceManager.GetString("OOBE_Language_CN", resourceCulture);
            }
        }
        
        public static string OOBE_Language_EN {
            get {
                return ResourceManager.GetString("OOBE_Language_EN", resourceCulture);
            }
        }
        
        public static string OOBE_Launch {
            get {
                return ResourceManager.GetString("OOBE_Launch", resourceCulture);
            }
        }
        
        public static string OOBE_Next {
            get {
                return ResourceManager.GetString("OOBE_Next", resourceCulture);
            }
        }
        
        public static string OOBE_OpenAuth {
            get {
                return ResourceManager.GetString("OOBE_OpenAuth", resourceCulture);
            }
        }
        
        public static string OOBE_Previous {
            get {
                return ResourceManager.GetString("OOBE_Previous", resourceCulture);
            }
        }
        
        public static string OOBE_Privacy {
            get {
                return ResourceManager.GetString("OOBE_Privacy", resourceCulture);
            }
        }
        
        public static string OOBE_PrivacyWithMS_Fifth {
            get {
                return ResourceManager.GetString("OOBE_PrivacyWithMS_Fifth", resourceCulture);
            }
        }
        
        public static string OOBE_PrivacyWithMS_First {
            get {
                return ResourceManager.GetString("OOBE_PrivacyWithMS_First", resourceCulture);
            }
        }
        
        public static string OOBE_PrivacyWithMS_Forth {
            get {
                return ResourceManager.GetString("OOBE_PrivacyWithMS_Forth", resourceCulture);
            }
        }
        
        public static string OOBE_PrivacyWithMS_Link {
            get {
                return ResourceManager.GetString("OOBE_PrivacyWithMS_Link", resourceCulture);
            }
        }
        
        public static string OOBE_PrivacyWithMS_Second {
            get {
                return ResourceManager.GetString("OOBE_PrivacyWithMS_Second", resourceCulture);
            }
        }
        
        public static string OOBE_PrivacyWithMS_Third {
            get {
                return ResourceManager.GetString("OOBE_PrivacyWithMS_Third", resourceCulture);
            }
        }
        
        public static string OOBE_Region {
            get {
                return ResourceManager.GetString("OOBE_Region", resourceCulture);
            }
        }
        
        public static string OOBE_Skip {
            get {
                return ResourceManager.GetString("OOBE_Skip", resourceCulture);
            }
        }
        
        public static string OOBE_Start {
            get {
                return ResourceManager.GetString("OOBE_Start", resourceCulture);
            }
        }
        
        public static string OOBE_Title_Assist {
            get {
                return ResourceManager.GetString("OOBE_Title_Assist", resourceCulture);
            }
        }
        
        public static string OOBE_Title_Assist_RegionCN {
            get {
                return ResourceManager.GetString("OOBE_Title_Assist_RegionCN", resourceCulture);
            }
        }
        
        public static string OOBE_Title_Auth {
            get {
                return ResourceManager.GetString("OOBE_Title_Auth", resourceCulture);
            }
        }
        
        public static string OOBE_Title_Editor {
            get {
                return ResourceManager.GetString("OOBE_Title_Editor", resourceCulture);
            }
        }
        
        public static string OOBE_Title_Region {
            get {
                return ResourceManager.GetString("OOBE_Title_Region", resourceCulture);
            }
        }
        
        public static string OOBE_Title_Translate {
            get {
                return ResourceManager.GetString("OOBE_Title_Translate", resourceCulture);
            }
        }
        
        public static string OOBE_Title_VTT {
            get {
                return ResourceManager.GetString("OOBE_Title_VTT", resourceCulture);
            }
        }
        
        public static string OOBE_Title_Welcome {
            get {
                return ResourceManager.GetString("OOBE_Title_Welcome", resourceCulture);
            }
        }
        
        public static string OOBE_User_First {
            get {
                return ResourceManager.GetString("OOBE_User_First", resourceCulture);
            }
        }
        
        public static string OOBE_User_Second {
            get {
                return ResourceManager.GetString("OOBE_User_Second", resourceCulture);
            }
        }
        
        public static string OOBE_User_Third {
            get {
                return ResourceManager.GetString("OOBE_User_Third", resourceCulture);
            }
        }
        
        public static string OOBE_UserExperience {
            get {
                return ResourceManager.GetString("OOBE_UserExperience", resourceCulture);
            }
        }
    }
}
