namespace Talnelia.MachineActivation.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.1" +
        ".0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// The Synchronized wrapper serializes access to the shared instance across threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public Settings() {
        }
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Application-scoped, so it is read-only at run time; the default attribute applies when
        /// the config has no value.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public string ApiVersion {
            get {
                // The pooled key must match the property name, or the indexer throws
                // SettingsPropertyNotFoundException.
                return ((string)(this[Activation.StringPool.ReadString(272)]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://licensing.example/")]
        public string Uri {
            get {
                return ((string)(this[Activation.StringPool.ReadString(293)]));
            }
        }
        
        /// <summary>
        /// User-scoped, so it can be set; a change persists only after Save is called.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:63473/")]
        public string LocalHost {
            get {
                return ((string)(this[Activation.StringPool.ReadString(300)]));
            }
            set {
                this[Activation.StringPool.ReadString(300)] = value;
            }
        }
    }
}
