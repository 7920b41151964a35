/*
 * Shows the session Id as the profile address, copies it to the clipboard with a toast reporting
 * success or failure, and opens an external web page. The Id is read once in the constructor, so
 * later session changes need a new instance.
 */
using System;
using I18NPortable;
using SolmeZa.Helpers;
using SolmeZa.Helpers.Interfaces;
using Prism.Navigation;
using SolmeZa.Services;
using System.Threading.Tasks;
using Xamarin.Forms;
namespace SolmeZa.ViewModels
{
    public class MyProfileViewModel : BaseViewModel
    {
        ISessionService _sessionService;
        INavigationService _navigationService;
        string _profileAddress;

        /// <summary>
        /// The command responsible for handle the long press on the proflie name.
        /// </summary>
        public Command SelectTextCommand { get; private set; }

        /// <summary>
        /// The command responsible for handle the launch of the web site.
        /// </summary>
        public Command OpenAlvolinSiteCommand { get; private set; }

        public string ProfileAddress { get => _profileAddress; set => SetProperty(ref _profileAddress, value); }

        public MyProfileViewModel(ISessionService sessionService, INavigationService navigationService)
        {
            _sessionService = sessionService;
            _navigationService = navigationService;

            ProfileAddress = _sessionService.Id;

            Title = "BtnMyProfile".Translate();
            SelectTextCommand = new Command(() => CopyText());
            OpenAlvolinSiteCommand = new Command(async () => await OpenWebSite());
        }

        public void CopyText()
        {
            try
            {
                // DependencyService.Get returns null when no platform IClipBoard is registered,
                // and a null ProfileAddress also throws here; either failure lands in the catch
                // and shows the failure toast instead.
                DependencyService.Get<IClipBoard>().SendTextToClipboard(ProfileAddress.ToString());

                XFToast.ShortMessage("MsgClipboardCopySuccess".Translate());
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                XFToast.ShortMessage("MsgClipboardCopyFail".Translate());
            }
        }

        async public Task OpenWebSite()
        {
            // Marshals the launch onto the UI thread; the returned task completes when the opening
            // call has run there.
            await Device.InvokeOnMainThreadAsync(() =>
            {
                Device.OpenUri(new System.Uri("https://www.vendor.example/"));
            });
        }
    }
}
