/*
 * Shows a fixed list of three currencies for the signed-in session and refreshes the Alvolin
 * balance each time the page is navigated to. The constructor builds the commands and queues
 * InitList, which adds one real Alvolin entry from the session and Bitcoin and Ethereum
 * placeholders. OnNavigatedTo runs UpdateFunds in the background, which fetches the wallet by
 * session Id and writes its actual value into the Alvolin item. Tapping an entry that is not a
 * placeholder navigates to MainPage with the entry passed as "selectedCurrency".
 */
using I18NPortable;
using SolmeZa.Helpers;
using SolmeZa.Models;
using SolmeZa.Services;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolmeZa.ViewModels
{
    public class CurrenciesViewModel : BaseViewModel, INavigationAware
    {
        #region Fields    
        private INavigationService _navigationService;

        private IApiService _apiService;

        private ISessionService _sessionService;

        private ObservableCollection<Currency> _currencies = new ObservableCollection<Currency>();

        private bool _canAddWallets;
        #endregion

        #region Properties       
        public Command AddWalletCommand { get; private set; }

        public Command DeleteItemCommand { get; private set; }

        public DelegateCommand<Currency> ItemTappedCommand { get; private set; }

        public ObservableCollection<Currency> Currencies
        {
            get
            {
                return _currencies;
            }
            set
            {
                SetProperty(ref _currencies, value);
            }
        }

        public bool CanAddWallets
        {
            get
            {
                return _canAddWallets;
            }
            set
            {
                SetProperty(ref _canAddWallets, value);
            }
        }
        #endregion

        public CurrenciesViewModel(IApiService apiService, ISessionService sessionService, INavigationService navigationService)
        {
            this._apiService = apiService;

            this._sessionService = sessionService;

            this._navigationService = navigationService;

            Title = "TitlePageCurrencies".Translate();

            AddWalletCommand = new Command(() => AddCurrency());

            DeleteItemCommand = new Command(x => DeleteItem(x));

            // Placeholders are ignored on tap. Navigation errors are shown as a toast and not
            // rethrown, because nothing awaits this async lambda.
            ItemTappedCommand = new DelegateCommand<Currency>(async (Currency selected) =>
           {
               if (selected.IsPlaceHolder)

                   return;

               try
               {
                   NavigationParameters param = new NavigationParameters();

                   param.Add("selectedCurrency", selected);

                   await _navigationService.NavigateAsync("MainPage", param);

               }
               catch (Exception ex)
               {

                   XFToast.ShortMessage(ex.Message);
               }

           });
            InitList();
        }

        /// <summary>
        /// Fetches the wallet before touching the collection, then applies the value on the main
        /// thread because Currencies is bound to the UI. Only items of type Alvolin take the new
        /// total and the others keep theirs, so with the list from InitList a wallet value of 12.5
        /// sets just the first entry to 12.5.
        /// </summary>
        private async Task UpdateFunds()
        {
            var wallet = await _apiService.GetWallet(_sessionService.Id);

            double total = wallet.walletState.actualValue;

            Device.BeginInvokeOnMainThread(() =>
            {
                if (Currencies.Count > 0)
                {
                    foreach (Currency item in Currencies)
                    {
                        item.Total = item.Type == TokenType.Alvolin ? total : item.Total;
                    }
                };
            });
        }
        private void InitList()
        {
            // Queued to the main thread so the bound collection is changed there, which means the
            // items may not exist yet when the constructor returns. Only the Alvolin entry carries
            // the session Id and email, so the session must be filled before this view model is
            // built.
            Device.BeginInvokeOnMainThread(() =>
            {
                Currencies.Add(new Currency
                {
                    Id = _sessionService.Id,
                    Email = _sessionService.Email,
                    IsPlaceHolder = false,
                    Total = 0.0,
                    Type = TokenType.Alvolin
                });

                Currencies.Add(new Currency
                {
                    Id = string.Empty,
                    Email = string.Empty,
                    IsPlaceHolder = true,
                    Total = 0,
                    Type = TokenType.Bitcoin
                });

                Currencies.Add(new Currency
                {
                    Id = string.Empty,
                    Email = string.Empty,
                    IsPlaceHolder = true,
                    Total = 0,
                    Type = TokenType.Ethereum
                });

                CanAddWallets = false;
            });
        }

        private void AddCurrency()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deletion is refused: whatever item the command passes in, the only effect is a
        /// translated toast.
        /// </summary>
        private void DeleteItem(object x)
        {
            XFToast.ShortMessage("MsgDeniedDelete".Translate());
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        /// <summary>
        /// Runs the refresh off the calling thread. Any failure, including from the API call, is
        /// caught here and shown as a toast on the main thread instead of escaping the task.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            Task.Run(async () =>
            {
                try
                {
                    await UpdateFunds();
                }
                catch (Exception ex)
                {
                    Device.BeginInvokeOnMainThread(() => XFToast.ShortMessage(ex.Message));
                }
            });
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {

        }
    }
}
