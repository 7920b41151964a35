/*
 * Validates a registration form, registers the user through IApiService, stores the returned first
 * wallet and user details in ISessionService and navigates to the tabbed home page, or offers
 * navigation to the login page. Validation messages and server errors are written to Message for
 * display, and IsBusy is raised only around the remote call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Prism.Navigation;
using SolmeZa.Services;
using Xamarin.Forms;
using I18NPortable;

namespace SolmeZa.ViewModels
{
    public class SignInViewModel : BaseViewModel
    {
        IApiService _apiService;
        INavigationService _navigationService;
        ISessionService _sessionService;

        string _name;
        string _email;
        string _password;
        string _confirmPassword;
        string _message;

        public Command RegisterUserCommand { get; private set; }

        public Command LoginUserCommand { get; private set; }

        public string Name { get => _name; set => SetProperty(ref _name, value); }
        public string Email { get => _email; set => SetProperty(ref _email, value); }
        public string Password { get => _password; set => SetProperty(ref _password, value); }
        public string ConfirmPassword {get=> _confirmPassword; set => SetProperty(ref _confirmPassword, value);}
        public string Message { get => _message; set => SetProperty(ref _message, value); }

        public SignInViewModel(IApiService apiService, 
                               ISessionService sessionService, 
                               INavigationService navigationService) 
        {
            _apiService = apiService;
            _sessionService = sessionService;
            _navigationService = navigationService;
            Title = "TitlePageRegister".Translate();
            InitCommands(); 
        }

        private void InitCommands()
        {
            RegisterUserCommand = new Command(async () => await Register());
            LoginUserCommand = new Command(async () => await OpenLogin());
        }

        /// <summary>
        /// Checks run in the order name, email, password presence, password match; the first
        /// failure sets Message and returns, and these early returns still pass through the finally
        /// that clears IsBusy.
        /// </summary>
        private async Task Register()
        {
            try
            {
                // Cleared first so a stale message from an earlier attempt does not remain.
                Message = string.Empty;
                if (string.IsNullOrEmpty(Name))
                {
                    Message = "ErrorFieldNameEmpty".Translate();
                    return;
                }
                if (Regex.Matches(_email ?? string.Empty, @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$").Count != 1)
                {
                    Message = "ErrorFieldEmailNotValid".Translate();
                    return;
                }
                if (string.IsNullOrEmpty(Password)  ||  string.IsNullOrEmpty(ConfirmPassword))
                {
                    Message = "ErrorFieldPasswordEmpty".Translate();
                    return;
                }
                if (!Password.Equals(ConfirmPassword))
                {
                    Message = "ErrorFieldPasswordNotEqual".Translate();
                    return;
                }


                IsBusy = true;

                System.Diagnostics.Debug.WriteLine("----> Registering...");

                var registerResult = await _apiService.RegisterUser(Name, Email, Password);

                if (registerResult != null)
                {
                    // Only the first wallet in the result is used; an empty Wallets sequence makes
                    // ElementAt throw, and the catch then shows that exception's message.
                    _sessionService.Id = registerResult.Wallets.ElementAt(0).Id;
                    _sessionService.PublicKey = registerResult.Wallets.ElementAt(0).PublicKey;
                    _sessionService.PrivateKey = registerResult.Wallets.ElementAt(0).PrivateKey;
                    _sessionService.Name = registerResult.User.Name;
                    _sessionService.Email = registerResult.User.Email;
                    // The password comes from the form, not from the response.
                    _sessionService.Password = _password;

                    await _navigationService.NavigateAsync(new Uri("/DRASALIANavigationPage/TabPage", UriKind.Absolute));

                    return;
                }
                Message = "ErrorWalletEmpty".Translate();
            }
            catch (Exception ex)
            {
                // Only this exact exception text is mapped to a translated message; any other
                // failure shows its raw Message.
                if (ex.Message.Equals("Email already registered"))
                    Message = "ErrorEmailAlreadyRegistered".Translate();
                else
                    Message = ex.Message;
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task OpenLogin()
        {
            await _navigationService.NavigateAsync(new Uri("/DRASALIANavigationPage/LoginPage", UriKind.Relative));
        }
    }
}
