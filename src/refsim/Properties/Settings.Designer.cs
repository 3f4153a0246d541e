namespace Peltatro.Gezel.Simulator.Reference.Properties {
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase {
        private static object m_SyncObject = new object();
        private static Settings m_Value;
        
        public Settings() {
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public static Settings Value {
            get {
                if ((m_Value == null)) {
                    System.Threading.Monitor.Enter(m_SyncObject);
                    try {
                        if ((m_Value == null)) {
                            m_Value = new Settings();
                        }
                    }
                    finally {
                        System.Threading.Monitor.Exit(m_SyncObject);
                    }
                }
                return m_Value;
            }
        }
    }
}
