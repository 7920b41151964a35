/*
 * Wraps Xamarin.Forms navigation so that, on iOS, the pages it hosts show large titles. It also
 * takes a Prism event aggregator through its constructor and keeps it in a field.
 */
using Prism.Commands;
using Prism.Events;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace SolmeZa.Views
{
    public class DRASALIANavigationPage : NavigationPage
    {
        private IEventAggregator _eventAggregator;

        public DRASALIANavigationPage(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // This is an iOS-specific setting, so other platforms keep their normal title bar.
            On<iOS>().SetPrefersLargeTitles(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
