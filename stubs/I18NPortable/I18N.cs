// Stand-in for the I18NPortable package: the app's strings, read from its embedded Locales/<locale>.txt files
// of "Key = Value" lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace I18NPortable
{
    public class PortableLanguage
    {
        public string Locale { get; set; }

        public string DisplayName { get; set; }
    }

    public interface II18N
    {
        string this[string key] { get; }

        string Locale { get; set; }

        PortableLanguage Language { get; }

        List<PortableLanguage> Languages { get; }

        II18N Init(Assembly hostAssembly);

        string Translate(string key);
    }

    public class I18N : II18N
    {
        public static II18N Current { get; } = new I18N();

        Assembly _assembly;
        readonly Dictionary<string, string> _resources = new Dictionary<string, string>();
        Dictionary<string, string> _strings = new Dictionary<string, string>();
        string _locale;

        public string this[string key] => Translate(key);

        public List<PortableLanguage> Languages { get; } = new List<PortableLanguage>();

        public PortableLanguage Language => Languages.Single(l => l.Locale == _locale);

        public string Locale
        {
            get => _locale;
            set
            {
                _locale = value;
                _strings = new Dictionary<string, string>();
                using (var reader = new StreamReader(_assembly.GetManifestResourceStream(_resources[value])))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var equals = line.IndexOf('=');
                        if (equals > 0)
                            _strings[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim().Replace("\\n", "\n");
                    }
                }
            }
        }

        /// <summary>
        /// Finds the locales that the assembly embeds and starts in the device's language where there is one, else English.
        /// </summary>
        public II18N Init(Assembly hostAssembly)
        {
            _assembly = hostAssembly;
            _resources.Clear();
            Languages.Clear();
            foreach (var name in hostAssembly.GetManifestResourceNames().Where(n => n.Contains(".Locales.") && n.EndsWith(".txt")))
            {
                var locale = name.Split('.').Reverse().ElementAt(1);
                _resources[locale] = name;
                var culture = new CultureInfo(locale);
                Languages.Add(new PortableLanguage { Locale = locale, DisplayName = culture.TextInfo.ToTitleCase(culture.NativeName) });
            }
            var device = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            Locale = _resources.ContainsKey(device) ? device : "en";
            return this;
        }

        /// <summary>
        /// A missing key comes back as the key itself in this stub, whereas I18NPortable wraps it
        /// in its not-found symbol.
        /// </summary>
        public string Translate(string key) => _strings.TryGetValue(key, out var value) ? value : key;
    }

    public static class I18NExtensions
    {
        public static string Translate(this string key) => I18N.Current.Translate(key);
    }
}
