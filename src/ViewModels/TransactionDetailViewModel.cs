/*
 * Shows one past transaction received through navigation parameters and copies its sender or
 * receiver id to the clipboard on request. OnNavigatedTo reads "selectedTransaction" and
 * "currentWallet", substitutes empty objects when either is missing, and fills the bindable id
 * strings and the transaction's time difference. The wallet is held only to be passed on as
 * "currentWallet" to whichever page is navigated to next.
 */
using System;
using Prism.Navigation;
using I18NPortable;
using SolmeZa.Models;
using SolmeZa.Helpers;
using SolmeZa.Helpers.Interfaces;
using Xamarin.Forms;

namespace SolmeZa.ViewModels
{
    public class TransactionDetailViewModel : BaseViewModel, INavigationAware
    {
        INavigationService _navigationService;
        /// <summary>
        /// Not shown on this page; kept only so OnNavigatedFrom can pass it on.
        /// </summary>
        Wallet _wallet;
        PastTransaction _transaction;
        string _stateSenderCnnId;
        string _stateReceiverCnnId;
        string _transactionID;

        public Command SelectTextCommand { get; private set; }

        public PastTransaction Transaction { get => _transaction; set => SetProperty(ref _transaction, value); }
        public string SenderStateConnectedId { get => _stateSenderCnnId; set => SetProperty(ref _stateSenderCnnId, value); }
        public string ReceiverStateConnectedId { get => _stateReceiverCnnId; set => SetProperty(ref _stateReceiverCnnId, value); }
        public string TransactionID { get => _transactionID; set => SetProperty(ref _transactionID, value); }

        public TransactionDetailViewModel(INavigationService navigationService) 
        {
            _navigationService = navigationService;
            Title = "TitlePageDetail".Translate();

            SelectTextCommand = new Command<string>((string opt) => CopyText(opt));
        }

        /// <summary>
        /// The command parameter picks the field: "2" copies receiverId, "1" copies senderId, and
        /// anything else also copies senderId, including text that fails to parse and leaves option
        /// at 0. A null Transaction or a missing clipboard service throws into the catch and shows
        /// the failure toast.
        /// </summary>
        public void CopyText(string x)
        {
            int option = 0;
            Int32.TryParse(x, out option);

            try
            {
                switch(option)
                {
                    case 1:
                        DependencyService.Get<IClipBoard>().SendTextToClipboard(Transaction.senderId.ToString());
                        break;

                    case 2:
                        DependencyService.Get<IClipBoard>().SendTextToClipboard(Transaction.receiverId.ToString());
                        break;

                    default:
                        DependencyService.Get<IClipBoard>().SendTextToClipboard(Transaction.senderId.ToString());
                        break;
                }

                XFToast.ShortMessage("MsgClipboardCopySuccess".Translate());
            }
            catch(Exception e)
            {
                System.Console.WriteLine(e.Message);
                XFToast.ShortMessage("MsgClipboardCopyFail".Translate());
            }
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            parameters.Add("currentWallet", _wallet);
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            var passedTx = parameters["selectedTransaction"] as PastTransaction;

            var wallet = parameters["currentWallet"] as Wallet;
            //Getting all previous and new method parameters one by one and setting to Page
            Transaction = passedTx != null ? passedTx : new PastTransaction();
            _wallet = wallet != null ? wallet : new Wallet();
            TransactionID = Transaction.transactionID.ToString();
            SenderStateConnectedId = Transaction.senderStateConnectedId.ToString();  
            ReceiverStateConnectedId = Transaction.receiverStateConnectedId.ToString();
            // Requires both transactionStart and transactionFinished to hold values; .Value on an
            // empty one throws, and nothing here catches it.
            Transaction.TimeDifference = Utilities.GetTimeDiff(Transaction.transactionStart.Value, Transaction.transactionFinished.Value); 
        }

        /// <summary>
        /// Empty; present because INavigationAware requires it.
        /// </summary>
        public void OnNavigatingTo(NavigationParameters parameters)
        {
            
        }
    }
}
