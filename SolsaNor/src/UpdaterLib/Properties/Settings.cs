/*
 * Keeps the user-scoped AutoUpgrade flag in .NET application settings, false until a saved value
 * overrides it, behind one shared instance.
 */
namespace UpdaterLib.Properties {
    
    
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the instance so that threads can share it.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoUpgrade {
            get {
                return ((bool)(this["AutoUpgrade"]));
            }
            set {
                // This changes only the in-memory value; it persists once Save is called.
                this["AutoUpgrade"] = value;
            }
        }
    }
}
