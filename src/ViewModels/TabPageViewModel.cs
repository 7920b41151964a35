/*
 * Backs the tabbed home page: sets its title, opens a feedback email in the device mail client,
 * and logs out by navigating to the login page.
 */
using System;
using System.Threading.Tasks;
using I18NPortable;
using Prism.Navigation;
using Xamarin.Forms;

namespace SolmeZa.ViewModels
{
    public class TabPageViewModel : BaseViewModel
    {
        INavigationService _navigationService;
        public Command SendFeedback { get; set; }
        public Command LogoutCommand { get; set; }

        public TabPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            Title = "TitlePageCurrencies".Translate();
            InitCommands();
        }

        private void InitCommands()
        {
            SendFeedback = new Command(() => SendEmail());
            LogoutCommand = new Command(async() => await Logout());
        }

        private void SendEmail()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // If opening the URI with a subject query throws, the catch retries with the
                    // bare mailto address.
                    Device.OpenUri(new System.Uri("mailto:app@vendor.example" + "?" + "Subject=" + "App feedback"));
                }
                catch (Exception)
                {
                    Device.OpenUri(new System.Uri("mailto:app@vendor.example"));
                }
            });
        }

        private async Task Logout()
        {
            // Logout only navigates; the absolute URI replaces the navigation stack with the login
            // page.
            await _navigationService.NavigateAsync(new Uri("/DRASALIANavigationPage/LoginPage", UriKind.Absolute));
        }
    }
}
