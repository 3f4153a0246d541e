namespace Peltatro.Toad.Application.Configuration {
    
    
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings m_Default;

        public static Settings Default {
            get {
                if ((m_Default == null)) {
                    lock(gate) {
                         if ((m_Default == null)) {
                            Settings newSettings = new Settings();
                            
							// ensure that settings are set before data are read
                            
							System.Threading.Thread.MemoryBarrier();

							m_Default = newSettings;
                        }}
                }
                return m_Default;
            }
        }

        private static object gate = new object();
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool doNotShowParserExceptions {
            get {
                return ((bool)(this["doNotShowParserExceptions"]));
            }
            set {
                this["doNotShowParserExceptions"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public Peltatro.Toad.Application.Actions.RecentFile[] RecentFiles {
            get {
                return ((Peltatro.Toad.Application.Actions.RecentFile[])(this["RecentFiles"]));
            }
            set {
                this["RecentFiles"] = value;
            }
        }
    }
}
