namespace Peltatro.Math.Properties
{
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        public Settings()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public static Settings Value
        {
            get
            {
                if ((m_Value == null))
                {
                    System.Threading.Monitor.Enter(m_SyncObject);
                    try
                    {
                        if ((m_Value == null))
                        {
                            m_Value = new Settings();
                        }
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(m_SyncObject);
                    }
                }

                return m_Value;
            }
        }
        private static Settings m_Value;
        private static object m_SyncObject = new object();
    }
}
