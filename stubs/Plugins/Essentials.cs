// Stand-in for the device calls of Xamarin.Essentials (its netstandard build throws on every
// device call): URLs go to the platform's OpenUri (the stand-in device prints them), preferences
// share the settings file, and the device describes this machine.
using System;
using System.Threading.Tasks;
using Plugin.Settings;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Launcher
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            Xamarin.Forms.Device.OpenUri(uri);
            return Task.CompletedTask;
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode) => Launcher.OpenAsync(uri);
    }

    public static class Preferences
    {
        public static bool ContainsKey(string key) => CrossSettings.Current.GetValueOrDefault<string>(key, null) != null;

        public static string Get(string key, string defaultValue) => CrossSettings.Current.GetValueOrDefault(key, defaultValue);
    }

    public static class DeviceInfo
    {
        public static string Name => Environment.MachineName;
        public static string Model => "Stand-in";
        public static string Manufacturer => "WebService2";
        public static string Platform => Xamarin.Forms.Device.RuntimePlatform;
        public static string VersionString => Environment.OSVersion.VersionString;
    }
}
