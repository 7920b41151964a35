// Part of the stand-ins for the settings and secure storage plug-ins: string values by key, kept in one JSON file
// under the user's local application data so that they outlive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Plugin
{
    class KeyValueFile
    {
        readonly string _path;

        public KeyValueFile(string name)
        {
            _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Wallet", name);
        }

        Dictionary<string, string> Load()
            => File.Exists(_path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_path)) : new Dictionary<string, string>();

        public bool TryGetValue(string key, out string value) => Load().TryGetValue(key, out value);

        public bool SetValue(string key, string value)
        {
            var values = Load();
            values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, JsonConvert.SerializeObject(values));
            return true;
        }
    }
}
