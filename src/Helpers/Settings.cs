/*
 * Stores app preferences as typed static properties backed by the cross-platform settings plugin,
 * and each read returns a default when its key has never been written.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Collections.Generic;

namespace SolmeZa.Helpers
{
    public static class Settings
    {
        private static ISettings AppSettings => CrossSettings.Current;

        public static string Language
        {
            // Reads as an empty string until a value has been saved.
            get => AppSettings.GetValueOrDefault("language", string.Empty);
            set => AppSettings.AddOrUpdateValue("language", value);
        }

        public static string Wallet
        {
            get => AppSettings.GetValueOrDefault("wallet", string.Empty);
            set => AppSettings.AddOrUpdateValue("wallet", value);
        }

        public static string Address
        {
            // Address and Port use nameof for their storage keys, so renaming either property
            // changes the key and loses access to values already saved.
            get => AppSettings.GetValueOrDefault(nameof(Address), "https://api.wallet-backend.example");
            set => AppSettings.AddOrUpdateValue(nameof(Address), value);
        }
        
        public static int Port
        {
            get => AppSettings.GetValueOrDefault(nameof(Port), 8500);
            set => AppSettings.AddOrUpdateValue(nameof(Port), value);
        }
    }
}
