// Stand-in for the Xam.Plugins.Settings package: app settings kept in a file under the user's local application data.
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        int GetValueOrDefault(string key, int defaultValue);

        bool AddOrUpdateValue(string key, string value);

        bool AddOrUpdateValue(string key, int value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    /// <summary>
    /// Unlike the plug-in, which uses the platform's preferences store, this keeps values in a JSON
    /// file, with ints stored as text.
    /// </summary>
    class FileSettings : ISettings
    {
        readonly KeyValueFile _file = new KeyValueFile("settings.json");

        public string GetValueOrDefault(string key, string defaultValue)
            => _file.TryGetValue(key, out var value) ? value : defaultValue;

        public int GetValueOrDefault(string key, int defaultValue)
            => _file.TryGetValue(key, out var value) ? int.Parse(value) : defaultValue;

        public bool AddOrUpdateValue(string key, string value) => _file.SetValue(key, value);

        public bool AddOrUpdateValue(string key, int value) => _file.SetValue(key, value.ToString());
    }
}
