/*
 * Base for the UI tests: it starts the App on the phone, drives it through view model commands,
 * list rows and dialogs, and reads back the shown page and its view model. Accounts and funds are
 * made directly on the server through one static ApiService, so a test can prepare data before the
 * app starts. Each step that acts on the app calls Settle before the test asserts anything. The
 * assembly attribute keeps every test in this assembly from running in parallel.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SolmeZa;
using SolmeZa.Models;
using SolmeZa.Models.Rest;
using SolmeZa.Services;
using SolmeZa.ViewModels;
using SolmeZa.Views;
using TextPhone;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Wallet.Tests
{
    /// <summary>
    /// Runs the real App on the phone stand-in, against the backend stand-in that the README's test command starts.
    /// </summary>
    public abstract class AppTest
    {
        protected static readonly ApiService Api = new ApiService();

        protected Phone Phone;
        protected App App;

        /// <summary>
        /// Must come before Shown, ViewModel, Service or Tap, which all read Phone or App. LogIn
        /// and OpenWallet call it for a fresh app.
        /// </summary>
        protected void Start()
        {
            Phone = Phone.Start();
            App = new App();
            Settle();
        }

        protected void Settle() => Phone.Settle(200);

        protected Page Shown => Phone.Shown;

        /// <summary>
        /// Reads the binding context of the content the phone shows; a wrong T throws
        /// InvalidCastException.
        /// </summary>
        protected T ViewModel<T>() => (T)Phone.ShownContent.BindingContext;

        /// <summary>
        /// An unregistered type gives null from GetService, not an exception.
        /// </summary>
        protected T Service<T>() => (T)App.Container.GetService(typeof(T));

        protected void Tap(ICommand command, object parameter = null)
        {
            command.Execute(parameter);
            Settle();
        }

        /// <summary>
        /// Single() throws unless the shown content holds exactly one ListView; index counts the
        /// list's templated rows from 0.
        /// </summary>
        protected Cell Row(int index)
        {
            var list = Phone.ShownContent.Descendants().OfType<ListView>().Single();
            return ((ITemplatedItemsView<Cell>)list).TemplatedItems[index];
        }

        /// <summary>
        /// Raises the list's row-tapped notification as a touch would, so the page's handling of
        /// tapped rows runs.
        /// </summary>
        protected void TapRow(int index)
        {
            var cell = Row(index);
            ((ListView)cell.Parent).NotifyRowTapped(index, cell);
            Settle();
        }

        protected void AnswerDialog(string button)
        {
            // Fails the test with a clear assertion when no dialog is open, rather than with a
            // NullReferenceException on the next line.
            Assert.NotNull(Phone.Dialog);
            Phone.Dialog.Answer(button);
            Settle();
        }

        protected void RunUntil(Func<bool> condition) => Phone.MainThread.RunUntil(condition);

        /// <summary>
        /// Task.Run starts the call on the thread pool, so its continuations do not need the
        /// blocked calling thread; GetAwaiter().GetResult() rethrows the call's exception
        /// unwrapped.
        /// </summary>
        protected static T Wait<T>(Func<Task<T>> call) => Task.Run(call).GetAwaiter().GetResult();

        /// <summary>
        /// Each call gives a new address, "u" followed by 32 hex digits, so accounts of different
        /// tests never collide.
        /// </summary>
        protected static string NewEmail() => $"u{Guid.NewGuid():N}@test.io";

        /// <summary>
        /// Registers an account on the server and asks the MasterWallet for 5000 as often as told.
        /// </summary>
        protected static UserRestsponse NewAccount(string email, int requests = 0)
        {
            // Every account gets the password "secret", which LogIn types.
            var account = Wait(() => Api.RegisterUser("Tester", email, "secret"));
            var wallet = account.Wallets[0];
            for (var i = 0; i < requests; i++)
                Wait(() => Api.PostMakeTransaction(wallet, new Transaction { senderId = "MasterWallet", receiverId = wallet.Id, variation = 5000, text = "Request funds" }));
            return account;
        }

        /// <summary>
        /// An account with a zero balance, for tests that only need someone to log in.
        /// </summary>
        protected static string NewUser()
        {
            var email = NewEmail();
            NewAccount(email);
            return email;
        }

        /// <summary>
        /// Reads the balance from the server, not from the app, to check what a transaction really
        /// moved.
        /// </summary>
        protected static double Balance(string walletId) => Wait(() => Api.GetWallet(walletId)).walletState.actualValue;

        /// <summary>
        /// Uses the password every test account gets, and asserts the tabs opened, so a failed
        /// login stops the test here.
        /// </summary>
        protected void LogIn(string email)
        {
            Start();
            var login = ViewModel<LoginViewModel>();
            login.Email = email;
            login.Password = "secret";
            Tap(login.LoginUserCommand);
            Assert.IsType<TabPage>(Shown);
        }

        /// <summary>
        /// Logs in and taps the Alvolin row, as a user opens the wallet screen.
        /// </summary>
        protected MainViewModel OpenWallet(string email)
        {
            LogIn(email);
            // Row 0 of the currencies list is Alvolin, the one row backed by the server wallet.
            TapRow(0);
            Assert.IsType<MainPage>(Shown);
            return ViewModel<MainViewModel>();
        }
    }
}
