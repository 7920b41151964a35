/*
 * Minimal view model for the friends page that keeps the navigation service and sets a translated
 * title.
 */
using I18NPortable;
using Prism.Navigation;

namespace SolmeZa.ViewModels
{
    public class FriendsViewModel : BaseViewModel
    {

        private INavigationService _navigation;

        public FriendsViewModel(INavigationService navigationService)
        {
            _navigation = navigationService;

            Title = "TitlePageFirends".Translate();
        }
    }
}
