// Stand-in for the Prism.Forms package: the application base class with its container and page navigation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Prism
{
    public interface IContainerRegistry
    {
        void RegisterSingleton<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;

        void RegisterForNavigation<TView>() where TView : Page;

        void RegisterForNavigation<TView, TViewModel>() where TView : Page;
    }

    public abstract class PrismApplication : Application, IContainerRegistry
    {
        readonly IServiceCollection _services = new ServiceCollection();
        readonly Dictionary<string, Type> _pages = new Dictionary<string, Type>();
        readonly Dictionary<Type, Type> _viewModels = new Dictionary<Type, Type>();

        /// <summary>
        /// A plain IServiceProvider built once from the registrations, not Prism's container
        /// abstraction; only the event aggregator and dialog service come preregistered, fewer than
        /// the services Prism adds itself.
        /// </summary>
        public IServiceProvider Container { get; }

        protected INavigationService NavigationService { get; }

        protected PrismApplication()
        {
            _services.AddSingleton<IEventAggregator, EventAggregator>();
            _services.AddSingleton<IPageDialogService, PageDialogService>();
            RegisterTypes(this);
            Container = _services.BuildServiceProvider();
            NavigationService = new PageNavigationService(this, null);
            OnInitialized();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        public void RegisterSingleton<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
            => _services.AddSingleton<TFrom, TTo>();

        public void RegisterForNavigation<TView>() where TView : Page
            => _pages[typeof(TView).Name] = typeof(TView);

        public void RegisterForNavigation<TView, TViewModel>() where TView : Page
        {
            RegisterForNavigation<TView>();
            _viewModels[typeof(TView)] = typeof(TViewModel);
        }

        internal void AutowireViewModel(Page page)
        {
            if (_viewModels.TryGetValue(page.GetType(), out var viewModelType))
                page.BindingContext = ActivatorUtilities.CreateInstance(Container, viewModelType, new PageNavigationService(this, page));
        }

        Page CreatePage(string name)
        {
            if (!_pages.TryGetValue(name, out var pageType))
                throw new ArgumentException($"No page registered for navigation as '{name}'");
            var page = (Page)ActivatorUtilities.CreateInstance(Container, pageType);
            if (page.BindingContext == null)
                AutowireViewModel(page);
            if (page is NavigationPage navigationPage)
                navigationPage.Popped += (sender, e) => OnPopped(navigationPage, e.Page);
            return page;
        }

        /// <summary>
        /// A path that begins with "/", or one of several names while nothing is shown, replaces the main page;
        /// a single name is pushed on the navigation page that holds the page that asked.
        /// </summary>
        internal async Task NavigateAsync(Page from, string path, NavigationParameters parameters)
        {
            var names = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (path.StartsWith("/") || MainPage == null)
            {
                var root = CreatePage(names[0]);
                foreach (var name in names.Skip(1))
                    await ((NavigationPage)root).PushAsync(CreatePage(name), false);
                var old = MainPage;
                OnLeavingAndComing(old, root, parameters);
                MainPage = root;
                Raise<INavigationAware>(root, aware => aware.OnNavigatedTo(parameters));
                Destroy(old);
                return;
            }
            var host = from;
            while (!(host is NavigationPage))
                host = (Page)host.Parent;
            var navigation = (NavigationPage)host;
            var page = CreatePage(path);
            OnLeavingAndComing(navigation.CurrentPage, page, parameters);
            await navigation.PushAsync(page);
            Raise<INavigationAware>(page, aware => aware.OnNavigatedTo(parameters));
        }

        /// <summary>
        /// The system back button pops the navigation page; the pages then hear of it as of any other change.
        /// </summary>
        void OnPopped(NavigationPage navigation, Page removed)
        {
            var parameters = new NavigationParameters { { NavigationParameters.NavigationModeKey, NavigationMode.Back } };
            OnLeavingAndComing(removed, navigation.CurrentPage, parameters);
            Raise<INavigationAware>(navigation.CurrentPage, aware => aware.OnNavigatedTo(parameters));
            Destroy(removed);
        }

        static void OnLeavingAndComing(Page left, Page coming, NavigationParameters parameters)
        {
            Raise<INavigationAware>(left, aware => aware.OnNavigatedFrom(parameters));
            Raise<INavigationAware>(coming, aware => aware.OnNavigatingTo(parameters));
        }

        static void Destroy(Page page)
        {
            if (page == null)
                return;
            // Only the view model is told; Prism also destroys a page that itself implements
            // IDestructible and clears its behaviors and binding context.
            if (page.BindingContext is IDestructible destructible)
                destructible.Destroy();
            if (page is NavigationPage navigation)
                foreach (var child in navigation.Navigation.NavigationStack)
                    Destroy(child);
            if (page is TabbedPage tabs)
                foreach (var child in tabs.Children)
                    Destroy(child);
        }

        /// <summary>
        /// Calls the view model of the page shown, and of the page shown inside it: a navigation page's current page,
        /// a tabbed page's selected child.
        /// </summary>
        static void Raise<T>(Page page, Action<T> action)
        {
            if (page == null)
                return;
            // Only the binding context is called; Prism's page utilities also call a page that
            // itself implements the interface.
            if (page.BindingContext is T target)
                action(target);
            if (page is NavigationPage navigation)
                Raise(navigation.CurrentPage, action);
            if (page is TabbedPage tabs)
                Raise(tabs.CurrentPage, action);
        }
    }
}
