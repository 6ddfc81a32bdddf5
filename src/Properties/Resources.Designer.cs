namespace StockCode.Properties {
    /// <summary>
    ///   厳密に型指定されたリソース クラスなどのリソースを検索するためのメソッドを備えています。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder
    // という VS または ResGen のようなツールによって自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("StockCode.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての資源検索の
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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
        
        public static string AppName => ResourceManager.GetString("AppName", resourceCulture);
        
        public static string E_NotFound => ResourceManager.GetString("E_NotFound", resourceCulture);
        
        public static string L_Count => ResourceManager.GetString("L_Count", resourceCulture);
        
        public static string L_Prog => ResourceManager.GetString("L_Prog", resourceCulture);
        
        public static string M_ClipCopy => ResourceManager.GetString("M_ClipCopy", resourceCulture);
        
        public static string M_Code => ResourceManager.GetString("M_Code", resourceCulture);
        
        public static string M_Company => ResourceManager.GetString("M_Company", resourceCulture);
        
        public static string M_Prompt => ResourceManager.GetString("M_Prompt", resourceCulture);
        
        public static string M_SendData => ResourceManager.GetString("M_SendData", resourceCulture);
        
        public static string M_Stop => ResourceManager.GetString("M_Stop", resourceCulture);
        
        public static string M_WebOpen => ResourceManager.GetString("M_WebOpen", resourceCulture);
        
        public static string T_Select => ResourceManager.GetString("T_Select", resourceCulture);
        
        public static string T_SortCode => ResourceManager.GetString("T_SortCode", resourceCulture);
        
        public static string T_SortCompany => ResourceManager.GetString("T_SortCompany", resourceCulture);
    }
}
