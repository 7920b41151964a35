/*
 * Starts the app on Prism. RegisterTypes runs first and puts two services in the container as
 * singletons and each page, most with a view model, under its name for navigation. OnInitialized
 * then loads the translated strings from this assembly and opens the login page inside the
 * navigation page.
 */
using System.Reflection;
using I18NPortable;
using Prism;
using SolmeZa.Services;
using SolmeZa.ViewModels;
using SolmeZa.Views;
using Xamarin.Forms.Xaml;

namespace SolmeZa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : PrismApplication
    {
        protected override async void OnInitialized()
        {
            InitializeComponent();

            // Passing this assembly lets I18N find the locale files embedded in it.
            I18N.Current.Init(GetType().GetTypeInfo().Assembly);

            // Both segments resolve only because RegisterTypes registered these names; the path
            // puts LoginPage inside the navigation page.
            await NavigationService.NavigateAsync("DRASALIANavigationPage/LoginPage");
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // As singletons, every view model that asks for these services gets the same instance,
            // so what one stores in the session the others read.
            containerRegistry.RegisterSingleton<IApiService, ApiService>();
            containerRegistry.RegisterSingleton<ISessionService, SessionService>();

            containerRegistry.RegisterForNavigation<DRASALIANavigationPage>();
            // Pairs the page with its view model, which Prism sets as the page's binding context
            // when it navigates there.
            containerRegistry.RegisterForNavigation<LoginPage, LoginViewModel>();
            containerRegistry.RegisterForNavigation<SignInPage, SignInViewModel>();
            containerRegistry.RegisterForNavigation<TabPage, TabPageViewModel>();
            containerRegistry.RegisterForNavigation<CurrenciesPage, CurrenciesViewModel>();
            containerRegistry.RegisterForNavigation<FriendsPage, FriendsViewModel>();
            containerRegistry.RegisterForNavigation<SettingsPage, SettingsViewModel>();
            containerRegistry.RegisterForNavigation<MainPage, MainViewModel>();
            containerRegistry.RegisterForNavigation<TransactionDetailPage, TransactionDetailViewModel>();
            containerRegistry.RegisterForNavigation<MyProfilePage, MyProfileViewModel>();
        }
    }
}
