/*
 * Gives the application settings one shared instance, created on the first read of Value with
 * double-checked locking.
 */
namespace Peltatro.Gezel.Simulator.Reference.Properties {
    
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase {
        static private object m_SyncObject = new object();
        static private Settings m_Value;
        
        public static Settings Value
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                // Once the instance exists, reads skip the lock.
                if (m_Value == null)
                {
                    System.Threading.Monitor.Enter(m_SyncObject);
                    try
                    {
                        // Checked again because another thread may have created the instance
                        // between the first check and taking the lock.
                        if (m_Value == null)
                        {
                            m_Value = new Settings();
                        }
                    }
                    finally
                    {
                        // Runs in finally, so the lock is released even when the constructor
                        // throws.
                        System.Threading.Monitor.Exit(m_SyncObject);
                    }
                }
                return m_Value;
            }
        }
        
        public Settings()
        {
        }
    }
}
