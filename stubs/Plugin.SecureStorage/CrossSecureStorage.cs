// Stand-in for the SecureStorage plug-in: values kept in a file of their own under the user's local application data.
namespace Plugin.SecureStorage
{
    public static class CrossSecureStorage
    {
        public static SecureStorage Current { get; } = new SecureStorage();
    }

    public class SecureStorage
    {
        readonly KeyValueFile _file = new KeyValueFile("securestorage.json");

        public bool HasKey(string key) => _file.TryGetValue(key, out _);

        public string GetValue(string key) => _file.TryGetValue(key, out var value) ? value : null;

        public bool SetValue(string key, string value) => _file.SetValue(key, value);
    }
}
