using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace WebService2.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        #region Setting Constants

        private const string usuario = "Usuario";
        private const string token = "Token";
        private static readonly string SettingsDefault = string.Empty;

        #endregion


        public static string Usuario
        {
            get
            {
                return AppSettings.GetValueOrDefault(usuario, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(usuario, value);
            }
        }
        public static string Token
        {
            get
            {
                return AppSettings.GetValueOrDefault(token, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(token, value);
            }
        }

        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

    }
}
