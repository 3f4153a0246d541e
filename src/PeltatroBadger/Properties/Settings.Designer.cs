namespace Peltatro.Badger.Properties
{
	using System.Diagnostics;

	internal sealed class Settings : System.Configuration.ApplicationSettingsBase
	{
		private static Settings m_Value;
		private static object m_SyncObject = new object();

		[DebuggerNonUserCode()]
		public static Settings Value
		{
			get
			{
				if (m_Value == null)
				{
					System.Threading.Monitor.Enter(m_SyncObject);
					if (m_Value == null)
					{
						try
						{
							m_Value = new Settings();
						}
						finally
						{
							System.Threading.Monitor.Exit(m_SyncObject);
						}
					}
				}
				return m_Value;
			}
		}
	}
}
