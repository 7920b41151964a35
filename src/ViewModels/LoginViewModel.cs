/*
 * Signs a user in with email and password and fills the shared session service from the first
 * wallet in the API response. It also saves the credentials in secure storage so the constructor
 * can prefill both fields next time. Login validates the input, calls the API, then navigates by
 * absolute Uri to the tab page, while SignUp navigates to the sign-in page. Errors reach the page
 * only through Message.
 */
using I18NPortable;
using SolmeZa.Models;
using SolmeZa.Models.Rest;
using SolmeZa.Services;
using Plugin.SecureStorage;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Forms;

namespace SolmeZa.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        private INavigationService _navigationService;

        private IApiService _apiService;

        private ISessionService _sessionService;

        private string _email;

        private string _password;

        private string _message;

        public Command LoginUserCommand { get; private set; }

        public Command SignUpCommand { get; private set; }

        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                SetProperty(ref _email, value);
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                SetProperty(ref _password, value);
            }
        }

        public string Message
        {
            get
            {

                return _message;

            }
            set
            {

                SetProperty(ref _message, value);
            }
        }

        public LoginViewModel(IApiService apiService, ISessionService sessionService, INavigationService navigationService)
        {
            this._apiService = apiService;

            this._sessionService = sessionService;

            this._navigationService = navigationService;

            Title = "TitlePageLogin".Translate();

            LoginUserCommand = new Command(async () => await Login());

            SignUpCommand = new Command(async () => await SignUp());

            // Prefills only when both keys exist, so if just one was saved both fields stay empty.
            if (CrossSecureStorage.Current.HasKey("email") && CrossSecureStorage.Current.HasKey("password"))
            {
                Email = CrossSecureStorage.Current.GetValue("email");

                Password = CrossSecureStorage.Current.GetValue("password");
            }
        }

        /// <summary>
        /// Returns true only after a successful login and navigation. Every failure path sets
        /// Message and returns false, and the finally block clears IsBusy on each path, including
        /// the early returns.
        /// </summary>
        private async Task<bool> Login()
        {
            try
            {
                IsBusy = true;

                // Cleared first so a message from an earlier attempt does not linger.
                Message = string.Empty;

                if (string.IsNullOrEmpty(_email) || string.IsNullOrEmpty(_password))
                {
                    Message = "ErrorLogin".Translate();

                    return false;
                }
                else
                {
                    if (Regex.Matches(_email, @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$").Count != 1)
                    {
                        Message = "ErrorFieldEmailNotValid".Translate();

                        return false;
                    }
                }

                UserRestsponse userResponse = await _apiService.LoginUser(_email, _password);

                // A null response counts as an unknown user, not as an error.
                if (userResponse != null)
                {
                    // Id and both keys come from the first wallet only. An empty wallet list makes
                    // ElementAt throw, and the catch below turns that into Message.
                    _sessionService.Id = userResponse.Wallets.ElementAt(0).Id;

                    _sessionService.PublicKey = userResponse.Wallets.ElementAt(0).PublicKey;

                    _sessionService.PrivateKey = userResponse.Wallets.ElementAt(0).PrivateKey;

                    _sessionService.Name = userResponse.User.Name;

                    _sessionService.Email = userResponse.User.Email;

                    _sessionService.Password = _password;

                    // The stored email is the one the server returned, while the stored password
                    // is the one typed. These are the values the constructor reads back.
                    CrossSecureStorage.Current.SetValue("email", userResponse.User.Email);

                    CrossSecureStorage.Current.SetValue("password", _password);

                    await _navigationService.NavigateAsync(new Uri("/DRASALIANavigationPage/TabPage", UriKind.Absolute));

                    return true;

                }
                else
                {
                    Message = "ErrorUserNotFount".Translate();

                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, network errors included, shows its text in Message and is also
                // written to the console.
                Message = ex.Message;
                Console.WriteLine(ex);

                return false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task<bool> SignUp()
        {
            await _navigationService.NavigateAsync(new Uri("/DRASALIANavigationPage/SignInPage", UriKind.Absolute));

            return true;
        }

    }
}
