/*
 * Drives the wallet screen: it loads the signed-in user's wallet through the API service, keeps
 * the balance and a newest-first transaction list bound to the UI, and runs commands to send
 * funds, request funds, pick a random receiver, open the profile and log out. Refreshes travel
 * through MessagingCenter: the constructor and OnNavigatingTo send "UPDATE", and a 120-second
 * timer sends "BGUPDATE". The subscriptions made in OnNavigatingTo turn either message into
 * ReloadWallet on the main thread. Leaving or destroying the page cancels the timer's token and
 * unsubscribes both messages, and OnNavigatingTo creates a new token and subscribes again.
 * Successful sends and fund requests insert a provisional list entry and then trigger a full
 * reload.
 */
using SolmeZa.Services;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using I18NPortable;
using SolmeZa.Models;
using SolmeZa.Helpers;
using System.Text.RegularExpressions;
using Prism;

namespace SolmeZa.ViewModels
{
    public class MainViewModel : BaseViewModel,INavigationAware, IDestructible
    {

        INavigationService _navigationService;
        IApiService _apiService;
        ISessionService _sessionService;
        IPageDialogService _pageDialogService;

        public Command RefreshWalletCommand { get; private set; }
        public Command LogoutCommand { get; private set; }
        public Command MyProfile { get; set; }
        public Command GetMoreFoundsCommand { get; private set; }
        public Command SendTransactionCommand { get; private set; }
        public Command GetRandomWalletCommand { get; private set; }

        public DelegateCommand<PastTransaction> SelectItemTransactionCommand { get; private set; }
        private Wallet _currentWallet;

        public Wallet CurrentWallet
        {
            get { return _currentWallet; }
            set { SetProperty(ref _currentWallet, value); }
        }

        public bool IsSettingsVisible { get; set; }


        private double _walletFunds;

        public double WalletFunds
        {
            get { return _walletFunds; }
            set { SetProperty(ref _walletFunds, value); }
        }

        private string _receiverId;

        public string ReceiverId
        {
            get { return _receiverId; }
            set { SetProperty(ref _receiverId, value); }
        }

        private string _variation;

        public string Variation
        {
            get { return _variation; }
            set { SetProperty(ref _variation, value); }
        }

        private string _text;

        public string Text
        {
            get { return _text; }
            set { SetProperty(ref _text, value); }
        }

        private bool _isRefreshing;

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        private ObservableCollection<PastTransaction> _transactions = new ObservableCollection<PastTransaction>();
        public ObservableCollection<PastTransaction> Transactions
        {
            get { return _transactions; }
            set { SetProperty(ref _transactions, value); }
        }

        /// <summary>
        /// True only when a wallet is loaded and its balance is at most 50000; for example 50000
        /// allows a request, 50000.5 does not, and a null wallet never does.
        /// </summary>
        private bool CanRequestFunds{get{return CurrentWallet != null ? CurrentWallet.walletState.actualValue <= 50000 : false;}}

        /// <summary>
        /// Read by the timer callback on every tick, so replacing or cancelling the instance held
        /// here decides whether the timer keeps running.
        /// </summary>
        private System.Threading.CancellationTokenSource _backgroundUpdateCancellation;

        public MainViewModel(IApiService apiService, ISessionService sessionService,  INavigationService navigationService,  IPageDialogService pageDialogService)
        {
            _apiService = apiService;
            _sessionService = sessionService;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            Title = "TitlePageWallet".Translate();

            WalletFunds = 0;

            InitCommands();

            _backgroundUpdateCancellation = new System.Threading.CancellationTokenSource();

            // Only subscribers already registered under "UPDATE" receive this; this instance
            // registers its own handlers in OnNavigatingTo.
            MessagingCenter.Send(new TriggerEvent { Message = "Update" }, "UPDATE");
            SetTask();
        }

        void InitCommands()
        {
            // Passing true makes ReloadWallet set IsRefreshing and clear it again, unlike the
            // message-driven reloads that pass false.
            RefreshWalletCommand = new Command( async () => await ReloadWallet(true));
            LogoutCommand = new Command(async () => await Logout());
            GetRandomWalletCommand = new Command(async() => await Randomize());
            SendTransactionCommand = new Command(async () => await SendTransaction());
            GetMoreFoundsCommand = new Command(async () => await GetFunds());
            MyProfile = new Command(async () => await OpenMyProfile());

            // The tapped transaction goes to the detail page under the key "selectedTransaction".
            SelectItemTransactionCommand = new DelegateCommand<PastTransaction>(async (selected) =>
            {
                var par = new NavigationParameters();
                par.Add("selectedTransaction", selected);
                await _navigationService.NavigateAsync("TransactionDetailPage", par);
            });
        }

        void SetTask()
        {
            // The callback fires every 120 seconds and returning true keeps it scheduled; once the
            // token held in the field at that moment is cancelled it returns false and the timer
            // stops for good.
            Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(120), () =>
            {
                MessagingCenter.Send(new TriggerEvent { Message = "BgUpdate" }, "BGUPDATE");
                return !_backgroundUpdateCancellation.IsCancellationRequested;
            });
        }

        async Task Logout()
        {
            // The wallet becomes an empty Wallet rather than null, and the list and input fields
            // are cleared so nothing from this session stays visible.
            CurrentWallet = new Wallet();
            if (_transactions.Count() > 0) {
                _transactions.Clear();
            }

            ReceiverId = string.Empty;
            Variation = string.Empty;
            Text = string.Empty;
            // Only the background message is dropped here; "UPDATE" stays subscribed until
            // OnNavigatedFrom or Destroy runs.
            MessagingCenter.Unsubscribe<TriggerEvent>(this, "BGUPDATE");

            //Navigate to Login Page
            await _navigationService.NavigateAsync(new Uri("/DRASALIANavigationPage/LoginPage", UriKind.Absolute));
        }

        async Task ReloadWallet(bool isFromUI)
        {
            try
            {
                // OR-ing keeps an already visible spinner on during background reloads, and a
                // UI-started reload switches it on.
                IsRefreshing = IsRefreshing | isFromUI;
                // CurrentWallet is replaced even when the API returns null, so the null check
                // below only guards the balance and list updates.
                CurrentWallet = await _apiService.GetWallet(_sessionService.Id);

                if (CurrentWallet != null && CurrentWallet.pastTransactions != null)
                {
                    WalletFunds = CurrentWallet.walletState.actualValue;
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        try
                        {
                            // Reverses the order the API returns, so its last entry shows first;
                            // if this throws, the previous list is kept.
                            Transactions = new ObservableCollection<PastTransaction>(CurrentWallet.pastTransactions.Reverse().ToArray());
                        }
                        catch (Exception)
                        {
                            
                        }
                        for (int i = 0; i < Transactions.Count; i++)
                        {
                            // Both timestamps are read through .Value, so each past transaction is
                            // expected to carry a start and finish time.
                            Transactions[i].TimeDifference = Utilities.GetTimeDiff(Transactions[i].transactionStart.Value, Transactions[i].transactionFinished.Value);
                            // An entry counts as received when this session's ID is its receiver,
                            // and as sent in every other case.
                            Transactions[i].TransactionType = Transactions[i].receiverId == _sessionService.Id ? Models.TransactionType.RECEIVE : Models.TransactionType.SEND;
                        }
                    });
                }
            }
            catch (Exception e)
            {
                await _pageDialogService.DisplayAlertAsync("Ops", e.Message, "Ok");
            }
            finally
            {
                // A UI-started reload clears the spinner while a background reload leaves it as it
                // was, so a timer reload finishing during pull-to-refresh does not hide it early.
                IsRefreshing = IsRefreshing & !isFromUI;
            }
        }

       async Task SendTransaction() {
            try
            {
                IsBusy = true;
                // With an empty receiver or amount nothing happens at all and no message is shown.
                // The letter check below rejects any ASCII letter, so an exponent form such as
                // "1e5" is refused even though NumberStyles.Float would accept it.
                if (!String.IsNullOrEmpty(ReceiverId) && !String.IsNullOrEmpty(Variation))
                {
                    //From double.ParseTryout not work for variation
                    if (Regex.Matches(Variation, @"[a-zA-Z]").Count > 0)
                    {
                        XFToast.ShortMessage("MsgErrorWrongTypeDataFieldVariation".Translate());
                        return;
                    }

                    // Receiver IDs shorter than 33 characters are refused unless they equal
                    // "MasterWallet" exactly.
                    if (!ReceiverId.Equals("MasterWallet") && ReceiverId.Length < 33)
                    {
                        XFToast.ShortMessage("MsgErrorTooShortReceiverId".Translate());
                        return;
                    }

                    if (ReceiverId.Equals(_sessionService.Id))
                    {
                        XFToast.ShortMessage("MsgErrorEqualAddr".Translate());
                        return;
                    }

                    double parsedVariation;
                    // Invariant parsing accepts only a dot as decimal separator. If it fails,
                    // separators are swapped: "1,5" has no dot, becomes "1.5" and parses to 1.5.
                    // When the text already has a dot, dots become commas, the second parse fails
                    // and the exception is shown as an alert. The rewritten text is also written
                    // back to the bound Variation field.
                    if (!double.TryParse(Variation, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedVariation))
                    {
                        if (Variation.IndexOf('.') != -1)
                            Variation = Variation.Replace('.', ',');
                        else
                            Variation = Variation.Replace(',', '.');

                        if (!double.TryParse(Variation, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedVariation))
                        {
                            parsedVariation = 0;
                            throw new Exception("Variation not valid");
                        }
                    }

                    // The amount may equal the balance: with 100 available, sending 100 passes and
                    // 100.01 is refused.
                    if (CurrentWallet == null || parsedVariation > CurrentWallet.walletState.actualValue)
                    {
                        XFToast.ShortMessage("ErrorInsuffFunds".Translate());
                        return;
                    }

                    // The signature field is left empty; the session's ID and key pair travel
                    // separately as the InfoWallet argument of PostMakeTransaction.
                    var transaction = new Transaction
                    {
                        senderId = _sessionService.Id,
                        receiverId = ReceiverId,
                        variation = parsedVariation,
                        senderSignature = "",
                        text = Text
                    };

                    var msgBox = "ConfirmMsg".Translate() + '\n' + "LabelReceiver".Translate() + ": " + ReceiverId + '\n' + "LabelVariation".Translate() +": " + parsedVariation;
                    // The transaction is posted only when the user confirms; declining leaves the
                    // entered fields untouched.
                    if (await _pageDialogService.DisplayAlertAsync("ConfirmTitle".Translate(), msgBox , "ConfirmBtnOk".Translate(), "ConfirmBtnNo".Translate()) == true)
                    {
                        var isSuccess = await _apiService.PostMakeTransaction(new InfoWallet(_sessionService.Id, _sessionService.PublicKey, _sessionService.PrivateKey), transaction); //Post API transaction
                        XFToast.ShortMessage(isSuccess ? "MsgTransactionSuccess".Translate() : "MsgTransactionFail".Translate());

                        // Inputs are cleared after every posted attempt, whether it succeeded or
                        // failed.
                        Variation = String.Empty;
                        ReceiverId = string.Empty;
                        Text = string.Empty;


                        if (isSuccess)
                        {
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                            {
                                // This provisional entry has no timestamps; the "UPDATE" message
                                // that follows reloads the wallet and replaces the whole list.
                                Transactions.Insert(0, new PastTransaction {
                                    senderId = _sessionService.Id,
                                    receiverId = transaction.receiverId,
                                    variation = parsedVariation,
                                    TransactionType = TransactionType.SEND
                                });
                            });
                            MessagingCenter.Send(new TriggerEvent { Message = "Update" }, "UPDATE");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                await _pageDialogService.DisplayAlertAsync("Error", e.Message , "BtnCancel".Translate());
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task GetFunds() {
            try
            {
                IsBusy = true;
                // Funds can be requested only while the balance is at most 50000; each request
                // asks for a fixed 5000 from "MasterWallet".
                if (CanRequestFunds)
                {
                    Transaction transaction = new Transaction
                    {
                        senderId = "MasterWallet",
                        receiverId = _sessionService.Id,
                        variation = 5000,
                        text = "Request funds"
                    };

                    var isSuccess = await _apiService.PostMakeTransaction(new InfoWallet(_sessionService.Id, _sessionService.PublicKey, _sessionService.PrivateKey), transaction);

                    // The transaction is posted with the session's own credentials even though its
                    // sender is "MasterWallet".
                    XFToast.ShortMessage(isSuccess ? "MsgRequestSuccess".Translate() : "MsgRequestFail".Translate());

                    if (isSuccess)
                    {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            Transactions.Insert(0, new PastTransaction
                            {
                                senderId = "MasterWallet",
                                receiverId = _sessionService.Id,
                                variation = 5000,
                                TransactionType = TransactionType.RECEIVE
                            });
                        });
                        MessagingCenter.Send(new TriggerEvent { Message = "Update" }, "UPDATE");
                    }
                }
                else
                {
                    XFToast.ShortMessage("ErrorWalletCap".Translate());
                }
            }
            catch (Exception e)
            {
                // Failures here appear as a long toast instead of the alert used by
                // SendTransaction.
                XFToast.LongMessage(e.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task Randomize() {
            try
            {
                IsBusy = true;
                // Up to ten attempts look for an ID different from this wallet's own; if all ten
                // return the own ID, ReceiverId stays unchanged. A null or empty result is turned
                // into "MasterWallet". If CurrentWallet is null, reading walletId throws and the
                // message appears as a toast.
                for (int i = 0; i < 10; i++)
                {
                    var result = await _apiService.GetRandomWallet();
                    if (result != CurrentWallet.walletId)
                    {
                        ReceiverId = String.IsNullOrEmpty(result) ? "MasterWallet" : result;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                XFToast.LongMessage(e.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }
         
        /// <summary>
        /// Navigates relative to the current page, so the profile page is pushed on top of the
        /// wallet.
        /// </summary>
        public async Task OpenMyProfile()
        {
            await _navigationService.NavigateAsync("MyProfilePage");
        }

        public void Destroy()
        {
            // Cancelling makes the timer callback return false at its next tick, which stops the
            // background refresh.
            _backgroundUpdateCancellation.Cancel();
            MessagingCenter.Unsubscribe<TriggerEvent>(this, "UPDATE");
            MessagingCenter.Unsubscribe<TriggerEvent>(this, "BGUPDATE");
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            _backgroundUpdateCancellation.Cancel();
            MessagingCenter.Unsubscribe<TriggerEvent>(this, "UPDATE");
            MessagingCenter.Unsubscribe<TriggerEvent>(this, "BGUPDATE");
            // The wallet is handed to the next page under "currentWallet", and OnNavigatingTo
            // reads the same key when a page passes it back.
            parameters.Add("currentWallet", CurrentWallet);
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {

        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
            // The wallet is read only when more than one parameter is present; a value of another
            // type becomes null through "as" and is replaced by an empty Wallet.
            if (parameters.Count > 1)
            {
                Wallet result = parameters["currentWallet"] as Wallet;
                CurrentWallet = result ?? new Wallet();
            }
            // A fresh token lets a timer that has not yet stopped keep running, because its next
            // check reads this new, uncancelled instance.
            _backgroundUpdateCancellation = new System.Threading.CancellationTokenSource();
            // Both messages are handled the same way: the reload is marshalled to the main thread
            // and passes false, so IsRefreshing is not switched on.
            MessagingCenter.Subscribe<TriggerEvent>(this, "UPDATE", (sender) =>
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => await ReloadWallet(false));
            });
            MessagingCenter.Subscribe<TriggerEvent>(this, "BGUPDATE", (sender) =>
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    await ReloadWallet(false);
                });
            });
            // Triggers an immediate load through the handlers subscribed just above.
            MessagingCenter.Send(new TriggerEvent { Message = "Update" }, "UPDATE");
        }
    }
}
