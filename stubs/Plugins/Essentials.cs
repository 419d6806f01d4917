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

namespace Xamarin.Essentials
{
    // Share and save a file (ImagenQrViewModel): the app's folders sit beside the settings file
    // (settings-app, settings-cache); sharing prints what is shared.
    public static class FileSystem
    {
        public static string AppDataDirectory => Carpeta("app");
        public static string CacheDirectory => Carpeta("cache");

        private static string Carpeta(string pNombre)
        {
            string vAjustes = System.IO.Path.GetFullPath(Plugin.Settings.SettingsArchivo.Ruta);
            string vRuta = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(vAjustes), System.IO.Path.GetFileNameWithoutExtension(vAjustes) + "-" + pNombre);
            System.IO.Directory.CreateDirectory(vRuta);
            return vRuta;
        }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            Console.WriteLine($"COMPARTIR: {request.Title}: {request.File.FullPath}");
            return Task.CompletedTask;
        }
    }
}
