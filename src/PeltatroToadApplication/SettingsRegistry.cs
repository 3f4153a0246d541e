/*
 * Reads and writes named values under a Toad key in the current user's registry hive. Every call
 * opens that key for writing, creating it when absent, and closes it before returning.
 */
using Microsoft.Win32;

namespace Peltatro.Toad.Application {
    public class SettingsRegistry {
        
        const string MAJOR_KEY_NAME = "Toad";


        public SettingsRegistry() {
            
        }

        /// <summary>
        /// Exact, case-sensitive string comparison over the whole list.
        /// </summary>
        bool contains(string[] list, string value) {
            foreach (string s in list) {
                if (s == value) return true;
            }
            return false;
        }

        RegistryKey getMajorKey() {
            RegistryKey key = Registry.CurrentUser;
            if (contains(key.GetSubKeyNames(), MAJOR_KEY_NAME))
                key = key.OpenSubKey(MAJOR_KEY_NAME, true);
            else
                key = key.CreateSubKey(MAJOR_KEY_NAME);

            return key;
        }

        public object GetValue(string label) {
            RegistryKey key = getMajorKey();
            object value = null;
            // A name that is not present gives null instead of a registry lookup.
            if (contains(key.GetValueNames(), label))
                value = key.GetValue(label);
            else
                value = null;

            key.Close();
            return value;
        }

        public void SetValue(string label, object value) {
            RegistryKey key = getMajorKey();
            key.SetValue(label, value);
            key.Close();
        }

    }
}
