/*
 * Edits the server address and port that persist through Settings, switches the UI language, and
 * hides a developer-settings toggle behind repeated taps on a logo. The Address and Port setters
 * write through to Settings only when the value changes, so the constructor's load from Settings
 * saves the same values back.
 */
using System;
using System.Linq;
using I18NPortable;
using SolmeZa.Helpers;
using Prism.Navigation;
using SolmeZa.Services;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolmeZa.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        IApiService _apiService;
        INavigationService _navigationService;
        /// <summary>
        /// Static, so the tap count is shared by every instance and survives leaving and reopening
        /// the page.
        /// </summary>
        static int _taps;
        string _address;
        int _port;
        bool _isDevSettingsEnabled;

        public Command OnTappedLogoRecognizerTapped { get; private set; }

        public Command ChangeLangCommand { get; private set; }

        public string Address 
        {
            set 
            {
                if( value != _address)
                {
                    Settings.Address = value;
                    SetProperty(ref _address, value);
                }
            }
            get { return _address; }
        }
        public int Port { 
            set 
            {
                if (value != _port)
                {
                    Settings.Port = value;
                    SetProperty(ref _port, value);
                }
            } 
            get { return _port; } 
        }
        public bool IsDevSettingsEnabled { 
            set 
            {
                if (value != _isDevSettingsEnabled)
                {
                    SetProperty(ref _isDevSettingsEnabled, value);

                }

            } 
            get { return _isDevSettingsEnabled; } 
        }

        public SettingsViewModel(IApiService apiService, INavigationService navigationService)
        {
            _apiService = apiService ?? new ApiService();
            _navigationService = navigationService;
            Title = "TitlePageSettings".Translate();
            Address = Settings.Address;
            Port = Settings.Port;

            InitCommands();
            IsDevSettingsEnabled = _apiService.isSettingsEnabled;
        }

        private void InitCommands(){
            OnTappedLogoRecognizerTapped = new Command(() => OnTapped());
            ChangeLangCommand = new Command(async() => await LangChange());
        }
        /// <summary>
        /// Taps 1 through 15 raise the count from 0 to 15; the sixteenth tap finds 15, flips the
        /// flag on IApiService, copies it to the bindable property and resets the count, so each
        /// further sixteen taps toggle it again.
        /// </summary>
        public void OnTapped()
        {
           if(_taps == 15)
            {
                _apiService.isSettingsEnabled = !_apiService.isSettingsEnabled;
                IsDevSettingsEnabled = _apiService.isSettingsEnabled;
                _taps = 0;
            }
            else
            {
                _taps++;
            }

        }

        async public Task LangChange()
        {
            try
            {
                var result = await Application.Current.MainPage.DisplayActionSheet(Strings["ChooseLanguage"], "cancel", null, LanguagesToSelect.Select(l => l.DisplayName).ToArray());

                if (result != null && result != "cancel")
                {
                    // Single throws if no entry or more than one entry has the chosen display
                    // name; the empty catch swallows that and leaves the locale unchanged.
                    var src = LanguagesToSelect.Single(l => l.DisplayName == result).Locale;
                    LoadLocale(src);
                }
            }
            catch(Exception){
                //ignored
            }

        }

        public void LoadLocale(string loc)
        {
            I18N.Current.Locale = loc;
            RaisePropertyChanged("Language");
            // The absolute URI rebuilds the navigation stack, so pages are recreated with the new
            // locale's strings; the returned task is not awaited.
            _navigationService.NavigateAsync(new Uri("/DRASALIANavigationPage/TabPage", UriKind.Absolute));
        }
    }
}
