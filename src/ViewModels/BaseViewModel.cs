/*
 * Shared base for the view models: it holds a busy flag and a page title that raise change
 * notifications through SetProperty, and it exposes the current I18NPortable instance and its
 * language lists for binding.
 */
using I18NPortable;
using Prism.Mvvm;
using System.Linq;

namespace SolmeZa.ViewModels
{
    // Base View Model for all View Model in this project
    public class BaseViewModel : BindableBase
    {
        private bool isBusy = false;
        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }
        public bool IsNotBusy => !isBusy;

        private string title = string.Empty;
        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        public II18N Strings => I18N.Current;

        public string LoadedLanguage => I18N.Current.Language.DisplayName;
        public string AvailableLanguages => string.Join(", ", I18N.Current.Languages.Select(x => x.DisplayName));
        /// <summary>
        /// Lists every loaded language except the one whose locale is current, for example to offer
        /// only the languages a user could switch to.
        /// </summary>
        public System.Collections.Generic.IEnumerable<PortableLanguage> LanguagesToSelect => I18N.Current.Languages.Where(x => x.Locale != I18N.Current.Locale);
    }
}
