namespace Evritra.Voice.Localization.PresenterDisplay.LanguageList {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Evritra.Voice.Localization.PresenterDisplay.LanguageList.StringResource" +
                            "s", typeof(StringResources).Assembly);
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
        
        public static string ar_AE {
            get {
                return ResourceManager.GetString("ar-AE", resourceCulture);
            }
        }
        
        public static string ar_BH {
            get {
                return ResourceManager.GetString("ar-BH", resourceCulture);
            }
        }
        
        public static string ar_EG {
            get {
                return ResourceManager.GetString("ar-EG", resourceCulture);
            }
        }
        
        public static string ar_IL {
            get {
                return ResourceManager.GetString("ar-IL", resourceCulture);
            }
        }
        
        public static string ar_IQ {
            get {
                return ResourceManager.GetString("ar-IQ", resourceCulture);
            }
        }
        
        public static string ar_JO {
            get {
                return ResourceManager.GetString("ar-JO", resourceCulture);
            }
        }
        
        public static string ar_KW {
            get {
                return ResourceManager.GetString("ar-KW", resourceCulture);
            }
        }
        
        public static string ar_LB {
            get {
                return ResourceManager.GetString("ar-LB", resourceCulture);
            }
        }
        
        public static string ar_OM {
            get {
                return ResourceManager.GetString("ar-OM", resourceCulture);
            }
        }
        
        public static string ar_PS {
            get {
                return ResourceManager.GetString("ar-PS", resourceCulture);
            }
        }
        
        public static string ar_QA {
            get {
                return ResourceManager.GetString("ar-QA", resourceCulture);
            }
        }
        
        public static string ar_SA {
            get {
                return ResourceManager.GetString("ar-SA", resourceCulture);
            }
        }
        
        public static string ar_SY {
            get {
                return ResourceManager.GetString("ar-SY", resourceCulture);
            }
        }
        
        public static string bg_BG {
            get {
                return ResourceManager.GetString("bg-BG", resourceCulture);
            }
        }
        
        public static string ca_ES {
            get {
                return ResourceManager.GetString("ca-ES", resourceCulture);
            }
        }
        
        public static string chinese {
            get {
                return ResourceManager.GetString("chinese", resourceCulture);
            }
        }
        
        public static string cs_CZ {
            get {
                return ResourceManager.GetString("cs-CZ", resourceCulture);
            }
        }
        
        public static string da_DK {
            get {
                return ResourceManager.GetString("da-DK", resourceCulture);
            }
        }
        
        public static string de_AT {
            get {
                return ResourceManager.GetString("de-AT", resourceCulture);
            }
        }
        
        public static string de_DE {
            get {
                return ResourceManager.GetString("de-DE", resourceCulture);
            }
        }
        
        public static string el_GR {
            get {
                return ResourceManager.GetString("el-GR", resourceCulture);
            }
        }
        
        public static string en_AU {
            get {
                return ResourceManager.GetString("en-AU", resourceCulture);
            }
        }
        
        public static string en_CA {
            get {
                return ResourceManager.GetString("en-CA", resourceCulture);
            }
        }
        
        public static string en_GB {
            get {
                return ResourceManager.GetString("en-GB", resourceCulture);
            }
        }
        
        public static string en_GH {
            get {
                return ResourceManager.GetString("en-GH", resourceCulture);
            }
        }
        
        public static string en_HK {
            get {
                return ResourceManager.GetString("en-HK", resourceCulture);
            }
        }
        
        public static string en_IE {
            get {
                return ResourceManager.GetString("en-IE", resourceCulture);
            }
        }
        
        public static string en_IN {
            get {
                return ResourceManager.GetString("en-IN", resourceCulture);
            }
        }
        
        public static string en_KE {
            get {
                return ResourceManager.GetString("en-KE", resourceCulture);
            }
        }
        
        public static string en_NG {
            get {
                return ResourceManager.GetString("en-NG", resourceCulture);
            }
        }
        
        public static string en_NZ {
            get {
                return ResourceManager.GetString("en-NZ", resourceCulture);
            }
        }
        
        public static string en_PH {
            get {
                return ResourceManager.GetString("en-PH", resourceCulture);
            }
        }
        
        public static string en_SG {
            get {
                return ResourceManager.GetString("en-SG", resourceCulture);
            }
        }
        
        public static string en_TZ {
            get {
                return ResourceManager.GetString("en-TZ", resourceCulture);
            }
        }
        
        public static string en_US {
            get {
                return ResourceManager.GetString("en-US", resourceCulture);
            }
        }
        
        public static string en_ZA {
            get {
                return ResourceManager.GetString("en-ZA", resourceCulture);
            }
        }
        
        public static string english {
            get {
                return ResourceManager.GetString("english", resourceCulture);
            }
        }
        
        public static string es_AR {
            get {
                return ResourceManager.GetString("es-AR", resourceCulture);
            }
        }
        
        public static string es_BO {
            get {
                return ResourceManager.GetString("es-BO", resourceCulture);
            }
        }
        
        public static string es_CL {
            get {
                return ResourceManager.GetString("es-CL", resourceCulture);
            }
        }
        
        public static string es_CO {
            get {
                return ResourceManager.GetString("es-CO", resourceCulture);
            }
        }
        
        public static string es_CR {
            get {
                return ResourceManager.GetString("es-CR", resourceCulture);
            }
        }
        
        public static string es_CU {
            get {
                return ResourceManager.GetString("es-CU", resourceCulture);
            }
        }
        
        public static string es_DO {
            get {
                return ResourceManager.GetString("es-DO", resourceCulture);
            }
        }
        
        public static string es_EC {
            get {
                return ResourceManager.GetString("es-EC", resourceCulture);
            }
        }
        
        public static string es_ES {
            get {
                return ResourceManager.GetString("es-ES", resourceCulture);
            }
        }
        
        public static string es_GQ {
            get {
                return ResourceManager.GetString("es-GQ", resourceCulture);
            }
        }
        
        public static string es_GT {
            get {
                return ResourceManager.GetString("es-GT", resourceCulture);
            }
        }
        
        public static string es_HN {
            get {
                return ResourceManager.GetString("es-HN", resourceCulture);
            }
        }
        
        public static string es_MX {
            get {
                return ResourceManager.GetString("es-MX", resourceCulture);
            }
        }
        
        public static string es_NI {
            get {
                return ResourceManager.GetString("es-NI", resourceCulture);
            }
        }
        
        public static string es_PA {
            get {
                return ResourceManager.GetString("es-PA", resourceCulture);
            }
        }
        
        public static string es_PE {
            get {
                return ResourceManager.GetString("es-PE", resourceCulture);
            }
        }
        
        public static string es_PR {
            get {
                return ResourceManager.GetString("es-PR", resourceCulture);
            }
        }
        
        public static string es_PY {
            get {
                return ResourceManager.GetString("es-PY", resourceCulture);
            }
        }
        
        public static string es_SV {
            get {
                return ResourceManager.GetString("es-SV", resourceCulture);
            }
        }
        
        public static string es_US {
            get {
                return ResourceManager.GetString("es-US", resourceCulture);
            }
        }
        
        public static string es_UY {
            get {
                return ResourceManager.GetString("es-UY", resourceCulture);
            }
        }
        
        public static string es_VE {
            get {
                return ResourceManager.GetString("es-VE", resourceCulture);
            }
        }
        
        public static string et_EE {
            get {
                return ResourceManager.GetString("et-EE", resourceCulture);
            }
        }
        
        public static string fi_FI {
            get {
                return ResourceManager.GetString("fi-FI", resourceCulture);
            }
        }
        
        public static string fil_PH {
            get {
                return ResourceManager.GetString("fil-PH", resourceCulture);
            }
        }
        
        public static string fr_CA {
            get {
                return ResourceManager.GetString("fr-CA", resourceCulture);
            }
        }
        
        public static string fr_CH {
            get {
                return ResourceManager.GetString("fr-CH", resourceCulture);
            }
        }
        
        public static string fr_FR {
            get {
                return ResourceManager.GetString("fr-FR", resourceCulture);
            }
        }
        
        public static string ga_IE {
            get {
                return ResourceManager.GetString("ga-IE", resourceCulture);
            }
        }
        
        public static string gu_IN {
            get {
                return ResourceManager.GetString("gu-IN", resourceCulture);
            }
        }
        
        public static string hi_IN {
            get {
                return ResourceManager.GetString("hi-IN", resourceCulture);
            }
        }
        
        public static string hr_HR {
            get {
                return ResourceManager.GetString("hr-HR", resourceCulture);
            }
        }
        
        public static string hu_HU {
            get {
                return ResourceManager.GetString("hu-HU", resourceCulture);
            }
        }
        
        public static string id_ID {
            get {
                return ResourceManager.GetString("id-ID", resourceCulture);
            }
        }
        
        public static string it_IT {
            get {
                return ResourceManager.GetString("it-IT", resourceCulture);
            }
        }
        
        public static string ja_JP {
            get {
                return ResourceManager.GetString("ja-JP", resourceCulture);
            }
        }
        
        public static string ko_KR {
            get {
                return ResourceManager.GetString("ko-KR", resourceCulture);
            }
        }
        
        public static string lt_LT {
            get {
                return ResourceManager.GetString("lt-LT", resourceCulture);
            }
        }
        
        public static string lv_LV {
            get {
                return ResourceManager.GetString("lv-LV", resourceCulture);
            }
        }
        
        public static string mr_IN {
            get {
                return ResourceManager.GetString("mr-IN", resourceCulture);
            }
        }
        
        public static string ms_MY {
            get {
                return ResourceManager.GetString("ms-MY", resourceCulture);
            }
        }
        
        public static string mt_MT {
            get {
                return ResourceManager.GetString("mt-MT", resourceCulture);
            }
        }
        
        public static string nb_NO {
            get {
                return ResourceManager.GetString("nb-NO", resourceCulture);
            }
        }
        
        public static string nl_NL {
            get {
                return ResourceManager.GetString("nl-NL", resourceCulture);
            }
        }
        
        public static string pl_PL {
            get {
                return ResourceManager.GetString("pl-PL", resourceCulture);
            }
        }
        
        public static string pt_BR {
            get {
                return ResourceManager.GetString("pt-BR", resourceCulture);
            }
        }
        
        public static string pt_PT {
            get {
                return ResourceManager.GetString("pt-PT", resourceCulture);
            }
        }
        
        public static string ro_RO {
            get {
                return ResourceManager.GetString("ro-RO", resourceCulture);
            }
        }
        
        public static string ru_RU {
            get {
                return ResourceManager.GetString("ru-RU", resourceCulture);
            }
        }
        
        public static string sk_SK {
            get {
                return ResourceManager.GetString("sk-SK", resourceCulture);
            }
        }
        
        public static string sl_SI {
            get {
                return ResourceManager.GetString("sl-SI", resourceCulture);
            }
        }
        
        public static string sv_SE {
            get {
                return ResourceManager.GetString("sv-SE", resourceCulture);
            }
        }
        
        public static string ta_IN {
            get {
                return ResourceManager.GetString("ta-IN", resourceCulture);
            }
        }
        
        public static string te_IN {
            get {
                return ResourceManager.GetString("te-IN", resourceCulture);
            }
        }
        
        public static string th_TH {
            get {
                return ResourceManager.GetString("th-TH", resourceCulture);
            }
        }
        
        public static string tr_TR {
            get {
                return ResourceManager.GetString("tr-TR", resourceCulture);
            }
        }
        
        public static string vi_VN {
            get {
                return ResourceManager.GetString("vi-VN", resourceCulture);
            }
        }
        
        public static string zh_CN {
            get {
                return ResourceManager.GetString("zh-CN", resourceCulture);
            }
        }
        
        public static string zh_Hant {
            get {
                return ResourceManager.GetString("zh-Hant", resourceCulture);
            }
        }
        
        public static string zh_HK {
            get {
                return ResourceManager.GetString("zh-HK", resourceCulture);
            }
        }
        
        public static string zh_TW {
            get {
                return ResourceManager.GetString("zh-TW", resourceCulture);
            }
        }
    }
}
