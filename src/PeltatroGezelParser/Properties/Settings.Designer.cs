namespace Peltatro.Gezel.Parser.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings m_Value;
        
        private static object m_SyncObject = new object();
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static Settings Value {
            get {
                if (m_Value == null) {
                    lock (m_SyncObject) {
                        if (m_Value == null) {
                            m_Value = new Settings();
                        }
                    }
                }
                return m_Value;
            }
        }
        
        public Settings() {
        }
    }
}
