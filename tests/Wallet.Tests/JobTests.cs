/*
 * End-to-end tests of the app's screens. Each test prepares accounts on the server, starts or logs
 * into the app, drives it through commands, rows and dialogs, and checks the page shown, view
 * model values, toasts, the clipboard and balances on the server. Funds come only from requests to
 * the MasterWallet of 5000 each, so every expected balance is a sum of those minus what was sent.
 */
using System;
using System.Linq;
using System.Threading;
using I18NPortable;
using Plugin.SecureStorage;
using SolmeZa.Helpers;
using SolmeZa.Models;
using SolmeZa.Services;
using SolmeZa.ViewModels;
using SolmeZa.Views;
using Xamarin.Forms;
using Xunit;

namespace Wallet.Tests
{
    public class JobTests : AppTest
    {
        [Fact]
        public void Start_opens_the_login_screen_with_the_saved_email_and_password()
        {
            // Saved before the app starts, so the test expects the login screen to fill its fields
            // from secure storage.
            CrossSecureStorage.Current.SetValue("email", "saved@test.io");
            CrossSecureStorage.Current.SetValue("password", "saved");

            Start();

            Assert.IsType<DRASALIANavigationPage>(App.MainPage);
            Assert.IsType<LoginPage>(Shown);
            Assert.Equal("saved@test.io", ViewModel<LoginViewModel>().Email);
            Assert.Equal("saved", ViewModel<LoginViewModel>().Password);
        }

        [Fact]
        public void Register_creates_the_account_and_its_wallet_and_opens_the_tabs()
        {
            var email = NewEmail();
            Start();
            Tap(ViewModel<LoginViewModel>().SignUpCommand);
            Assert.IsType<SignInPage>(Shown);
            var register = ViewModel<SignInViewModel>();
            register.Name = "Ann";
            register.Email = email;
            register.Password = register.ConfirmPassword = "secret";

            Tap(register.RegisterUserCommand);

            Assert.IsType<TabPage>(Shown);
            var session = Service<ISessionService>();
            Assert.Equal(email, session.Email);
            // A new wallet starts at 0 on the server; the session's Id is the wallet id, which
            // Balance takes.
            Assert.Equal(0, Balance(session.Id));
        }

        [Fact]
        public void Register_screen_shows_each_mistake_and_goes_back_to_login()
        {
            var taken = NewEmail();
            NewAccount(taken);
            Start();
            Tap(ViewModel<LoginViewModel>().SignUpCommand);
            var register = ViewModel<SignInViewModel>();

            // All fields are empty, so the first check to fail is the name; each later tap fixes
            // the field that failed last, showing the checks' order: name, email format, password,
            // confirmation, then the server.
            Tap(register.RegisterUserCommand);
            Assert.Equal("ErrorFieldNameEmpty".Translate(), register.Message);
            register.Name = "Ann";
            register.Email = "not-an-email";
            Tap(register.RegisterUserCommand);
            Assert.Equal("ErrorFieldEmailNotValid".Translate(), register.Message);
            // A taken address passes every local check and is refused only by the server, as the
            // last step below shows.
            register.Email = taken;
            Tap(register.RegisterUserCommand);
            Assert.Equal("ErrorFieldPasswordEmpty".Translate(), register.Message);
            register.Password = "secret";
            register.ConfirmPassword = "other";
            Tap(register.RegisterUserCommand);
            Assert.Equal("ErrorFieldPasswordNotEqual".Translate(), register.Message);
            register.ConfirmPassword = "secret";
            Tap(register.RegisterUserCommand);
            Assert.Equal("ErrorEmailAlreadyRegistered".Translate(), register.Message);

            // The register screen's login command leads back to the login page.
            Tap(register.LoginUserCommand);
            Assert.IsType<LoginPage>(Shown);
        }

        [Fact]
        public void Login_fills_the_session_saves_the_credentials_and_opens_the_tabs()
        {
            var email = NewEmail();
            var account = NewAccount(email);

            LogIn(email);

            // The session Id is the first wallet's id, not the user's id.
            Assert.Equal(account.Wallets[0].Id, Service<ISessionService>().Id);
            // These are the values the start test above expects the login screen to prefill.
            Assert.Equal(email, CrossSecureStorage.Current.GetValue("email"));
            Assert.Equal("secret", CrossSecureStorage.Current.GetValue("password"));
        }

        [Fact]
        public void Login_screen_shows_each_mistake()
        {
            var email = NewUser();
            Start();
            var login = ViewModel<LoginViewModel>();

            // Both fields empty give the general login error before the email format is checked.
            login.Email = login.Password = "";
            Tap(login.LoginUserCommand);
            Assert.Equal("ErrorLogin".Translate(), login.Message);
            login.Email = "not-an-email";
            login.Password = "secret";
            Tap(login.LoginUserCommand);
            Assert.Equal("ErrorFieldEmailNotValid".Translate(), login.Message);
            login.Email = email;
            login.Password = "wrong";
            Tap(login.LoginUserCommand);
            // A wrong password shows the server's refusal untranslated, the same text
            // ApiServiceTests expects, and keeps the login page shown.
            Assert.Equal("User not found or wrong password", login.Message);
            Assert.IsType<LoginPage>(Shown);
        }

        [Fact]
        public void Currencies_tab_lists_the_wallet_with_its_total_and_the_placeholders()
        {
            var email = NewEmail();
            NewAccount(email, requests: 1);

            LogIn(email);

            var currencies = ViewModel<CurrenciesViewModel>();
            // Only Alvolin is backed by a server wallet; the other two rows are placeholders.
            Assert.Equal(new[] { "Alvolin", "Bitcoin", "Ethereum" }, currencies.Currencies.Select(c => c.Name));
            // The total arrives after the list, so the test waits for 5000, the one funds request.
            RunUntil(() => currencies.Currencies[0].Total == 5000);
            // Tapping a placeholder row opens nothing; the tabs stay shown.
            TapRow(1);
            Assert.IsType<TabPage>(Shown);
            ((IMenuItemController)Row(0).ContextActions.Single()).Activate();
            Assert.Equal("MsgDeniedDelete".Translate(), Phone.Toasts.Last());
            Assert.False(currencies.CanAddWallets);
            // The add-wallet button is neither enabled nor drawn on screen.
            Assert.DoesNotContain("BtnAddWallet".Translate(), Phone.Render());
        }

        [Fact]
        public void Wallet_screen_shows_funds_and_history_newest_first_and_reloads_on_pull()
        {
            var email = NewEmail();
            var wallet = NewAccount(email, requests: 1).Wallets[0];
            var other = NewAccount(NewEmail()).Wallets[0];
            // 5000 received, then 100 sent, leaves 4900 and two history entries.
            Wait(() => Api.PostMakeTransaction(wallet, new Transaction { senderId = wallet.Id, receiverId = other.Id, variation = 100 }));

            var main = OpenWallet(email);

            RunUntil(() => main.Transactions.Count == 2);
            Assert.Equal(4900, main.WalletFunds);
            // Newest first: the later SEND comes before the RECEIVE of the funds request.
            Assert.Equal(new[] { TransactionType.SEND, TransactionType.RECEIVE }, main.Transactions.Select(t => t.TransactionType));
            // This second request is made on the server only, so the app shows it only after the
            // pull to refresh below.
            Wait(() => Api.PostMakeTransaction(wallet, new Transaction { senderId = "MasterWallet", receiverId = wallet.Id, variation = 5000 }));
            ((ListView)Row(0).Parent).BeginRefresh();
            Settle();
            Assert.Equal(3, main.Transactions.Count);
            Assert.Equal(9900, main.WalletFunds);
            // The refreshing flag must be cleared once the reload ends, or the list would keep its
            // spinner.
            Assert.False(main.IsRefreshing);
        }

        [Fact]
        public void Request_funds_adds_5000_until_the_cap()
        {
            var main = OpenWallet(NewUser());
            var offTheMainThread = false;
            // Records whether any property change of the view model is raised off the phone's main
            // thread; asserted false below.
            main.PropertyChanged += (sender, e) => offTheMainThread |= Thread.CurrentThread != Phone.MainThread.Thread;
            Tap(main.GetMoreFoundsCommand);
            Assert.Equal("MsgRequestSuccess".Translate(), Phone.Toasts.Last());
            RunUntil(() => main.WalletFunds == 5000);
            Assert.Equal(TransactionType.RECEIVE, main.Transactions[0].TransactionType);
            Assert.False(offTheMainThread);

            var rich = NewEmail();
            // Eleven requests give 55000; at that balance the app refuses another request with the
            // cap error and the server balance stays 55000, so the check is made by the app, not
            // by the server.
            NewAccount(rich, requests: 11);
            main = OpenWallet(rich);
            RunUntil(() => main.WalletFunds == 55000);
            Tap(main.GetMoreFoundsCommand);
            Assert.Equal("ErrorWalletCap".Translate(), Phone.Toasts.Last());
            Assert.Equal(55000, Balance(Service<ISessionService>().Id));
        }

        [Fact]
        public void Random_fills_the_receiver_with_another_wallet()
        {
            // A second account ensures the server holds a wallet other than the user's.
            NewAccount(NewEmail());
            var main = OpenWallet(NewUser());
            // The command needs the current wallet loaded before it can compare the drawn wallet
            // with it.
            RunUntil(() => main.CurrentWallet?.walletId != null);

            Tap(main.GetRandomWalletCommand);

            // 36 is the length of a Guid in its default text form, the form wallet ids take on the
            // server; the server may draw the user's own wallet, and the test expects the app to
            // never fill that in.
            Assert.Equal(36, main.ReceiverId.Length);
            Assert.NotEqual(Service<ISessionService>().Id, main.ReceiverId);
            Assert.NotNull(Wait(() => Api.GetWallet(main.ReceiverId)));
        }

        [Fact]
        public void Send_asks_to_confirm_then_moves_the_amount_on_the_server()
        {
            var email = NewEmail();
            var sender = NewAccount(email, requests: 1).Wallets[0];
            var receiver = NewAccount(NewEmail()).Wallets[0];
            var main = OpenWallet(email);
            RunUntil(() => main.WalletFunds == 5000);
            main.ReceiverId = receiver.Id;
            main.Variation = "100";
            main.Text = "rent";

            // Sending first asks for confirmation; nothing moves until the OK button is answered.
            Tap(main.SendTransactionCommand);
            Assert.Equal("ConfirmTitle".Translate(), Phone.Dialog.Title);
            AnswerDialog("ConfirmBtnOk".Translate());

            Assert.Equal("MsgTransactionSuccess".Translate(), Phone.Toasts.Last());
            // A successful send clears the receiver field; the server balances show exactly 100
            // moved.
            Assert.Equal("", main.ReceiverId);
            Assert.Equal(4900, Balance(sender.Id));
            Assert.Equal(100, Balance(receiver.Id));
            // The app's own funds update later than the server's, hence the wait.
            RunUntil(() => main.WalletFunds == 4900);

            // A new random Guid passes the app's checks on length and own address but names no
            // wallet, so the server's refusal text is shown in a dialog untranslated.
            main.ReceiverId = Guid.NewGuid().ToString();
            main.Variation = "1";
            Tap(main.SendTransactionCommand);
            AnswerDialog("ConfirmBtnOk".Translate());
            Assert.Equal("wallet not found", Phone.Dialog.Message);
        }

        [Fact]
        public void Send_stops_at_each_check_before_asking()
        {
            var email = NewEmail();
            NewAccount(email, requests: 1);
            var receiver = NewAccount(NewEmail()).Wallets[0];
            var main = OpenWallet(email);
            RunUntil(() => main.WalletFunds == 5000);

            // Each call must stop before the confirmation dialog, with the expected toast as the
            // last one shown.
            void Send(string receiverId, string variation, string toast)
            {
                main.ReceiverId = receiverId;
                main.Variation = variation;
                Tap(main.SendTransactionCommand);
                Assert.Null(Phone.Dialog);
                Assert.Equal(toast.Translate(), Phone.Toasts.Last());
            }

            // The checks in order: an amount that is not a number, a receiver id that is too
            // short, the user's own address, and an amount above the 5000 held.
            Send(receiver.Id, "10a", "MsgErrorWrongTypeDataFieldVariation");
            Send("too-short", "10", "MsgErrorTooShortReceiverId");
            Send(Service<ISessionService>().Id, "10", "MsgErrorEqualAddr");
            Send(receiver.Id, "5001", "ErrorInsuffFunds");
        }

        [Fact]
        public void Tapping_a_history_row_shows_its_details_and_copies_the_ids()
        {
            var email = NewEmail();
            var wallet = NewAccount(email, requests: 1).Wallets[0];
            var main = OpenWallet(email);
            // The one transaction is the funds request NewAccount made.
            RunUntil(() => main.Transactions.Count == 1);

            TapRow(0);

            Assert.IsType<TransactionDetailPage>(Shown);
            var detail = ViewModel<TransactionDetailViewModel>();
            Assert.Equal(5000, detail.Transaction.variation);
            Assert.Equal("Request funds", detail.Transaction.text);
            Assert.Equal(36, detail.TransactionID.Length);
            // Parameter "1" copies the sender (the MasterWallet for a funds request) and "2" the
            // receiver, this wallet.
            Tap(detail.SelectTextCommand, "1");
            Assert.Equal("MasterWallet", Phone.Clipboard);
            Tap(detail.SelectTextCommand, "2");
            Assert.Equal(wallet.Id, Phone.Clipboard);
            Assert.Equal("MsgClipboardCopySuccess".Translate(), Phone.Toasts.Last());

            // The system back button pops the detail page; the wallet screen keeps its current
            // wallet.
            App.MainPage.SendBackButtonPressed();
            Settle();
            Assert.IsType<MainPage>(Shown);
            Assert.Equal(wallet.Id, main.CurrentWallet.walletId);
        }

        [Fact]
        public void My_profile_shows_the_address_copies_it_and_opens_the_site()
        {
            var email = NewEmail();
            var wallet = NewAccount(email).Wallets[0];
            Tap(OpenWallet(email).MyProfile);

            Assert.IsType<MyProfilePage>(Shown);
            var profile = ViewModel<MyProfileViewModel>();
            // The profile address is the wallet id, and the copy command puts the same id on the
            // clipboard.
            Assert.Equal(wallet.Id, profile.ProfileAddress);
            Tap(profile.SelectTextCommand);
            Assert.Equal(wallet.Id, Phone.Clipboard);
            Tap(profile.OpenAlvolinSiteCommand);
            // The site opens after the command returns, so the test waits for the opened address.
            RunUntil(() => Phone.OpenedUri?.Host == "www.vendor.example");
        }

        [Fact]
        public void Settings_language_button_reloads_the_tabs_in_the_language_picked()
        {
            LogIn(NewUser());
            var tabs = (TabbedPage)Shown;
            // The third tab is settings; selecting it makes ViewModel read the settings view
            // model.
            tabs.CurrentPage = tabs.Children[2];

            Tap(ViewModel<SettingsViewModel>().ChangeLangCommand);
            try
            {
                Assert.Equal(new[] { "Italiano", "cancel" }, Phone.Dialog.Buttons);
                AnswerDialog("Italiano");
                // Picking a language builds a new tabbed page rather than retitling the old one,
                // with its first tab titled in Italian.
                Assert.NotSame(tabs, Shown);
                Assert.Equal("Portafoglio", ((TabbedPage)Shown).Children[0].Title);
            }
            finally
            {
                // The locale is global, so it is reset to English even when an assertion fails, or
                // later tests would compare Italian texts.
                I18N.Current.Locale = "en";
            }
        }

        [Fact]
        public void Settings_logo_tapped_sixteen_times_shows_the_developer_settings_and_switches_the_api()
        {
            LogIn(NewUser());
            var tabs = (TabbedPage)Shown;
            tabs.CurrentPage = tabs.Children[2];
            var settings = ViewModel<SettingsViewModel>();

            // Fifteen taps leave the developer settings hidden; the sixteenth, made through Tap so
            // the screen settles, shows them.
            for (var i = 0; i < 15; i++)
                settings.OnTappedLogoRecognizerTapped.Execute(null);
            Assert.False(settings.IsDevSettingsEnabled);
            Tap(settings.OnTappedLogoRecognizerTapped);

            Assert.True(settings.IsDevSettingsEnabled);
            // Turning on the developer settings also turns on the API service's own settings flag,
            // and the screen shows the server address.
            Assert.True(Service<IApiService>().isSettingsEnabled);
            Assert.Contains(Settings.Address, Phone.Render());
            var walletId = Service<ISessionService>().Id;
            try
            {
                // The server listens only on 443 and 8500, so port 8501 makes the call fail; the
                // finally block restores 8500 and the last call proves the app reaches the server
                // again.
                settings.Port = 8501;
                Assert.ThrowsAny<Exception>(() => Wait(() => Service<IApiService>().GetWallet(walletId)));
            }
            finally
            {
                settings.Port = 8500;
            }
            Assert.NotNull(Wait(() => Service<IApiService>().GetWallet(walletId)));
        }

        [Fact]
        public void Friends_tab_says_coming_soon()
        {
            LogIn(NewUser());
            var tabs = (TabbedPage)Shown;

            // The second tab is the friends tab.
            tabs.CurrentPage = tabs.Children[1];

            Assert.Contains("Coming soon", Phone.Render());
        }

        [Fact]
        public void Feedback_opens_a_mail_and_logout_goes_back_to_login_from_the_tabs_and_the_wallet()
        {
            var email = NewUser();
            LogIn(email);
            var tabs = (TabPageViewModel)Shown.BindingContext;

            Tap(tabs.SendFeedback);
            Assert.Equal("mailto", Phone.OpenedUri.Scheme);
            // Logout from the tabs returns to login; the test then logs in again and logs out from
            // the wallet screen too.
            Tap(tabs.LogoutCommand);
            Assert.IsType<LoginPage>(Shown);

            Tap(OpenWallet(email).LogoutCommand);
            Assert.IsType<LoginPage>(Shown);
        }

        [Fact]
        public void GetTransaction_returns_the_transaction_by_its_id()
        {
            var wallet = NewAccount(NewEmail(), requests: 1).Wallets[0];
            // The account's single transaction is its funds request; its id is read from the
            // server's wallet.
            var id = Wait(() => Api.GetWallet(wallet.Id)).pastTransactions.Single().transactionID.ToString();
            // The app is started only so its container can give the app's own IApiService.
            Start();

            var transaction = Wait(() => Service<IApiService>().GetTransaction(id));

            Assert.Equal("MasterWallet", transaction.senderId);
            Assert.Equal(wallet.Id, transaction.receiverId);
            Assert.Equal(5000, transaction.variation);
        }
    }
}
