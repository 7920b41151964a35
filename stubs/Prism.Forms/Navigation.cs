// Stand-in for the Prism.Forms package (Prism.Navigation): the navigation contracts the view models use.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        Task NavigateAsync(string name, NavigationParameters parameters = null);

        Task NavigateAsync(Uri uri, NavigationParameters parameters = null);
    }

    public interface INavigationAware
    {
        void OnNavigatedFrom(NavigationParameters parameters);

        void OnNavigatingTo(NavigationParameters parameters);

        void OnNavigatedTo(NavigationParameters parameters);
    }

    public interface IDestructible
    {
        void Destroy();
    }

    public enum NavigationMode
    {
        Back
    }

    /// <summary>
    /// The values one navigation hands from page to page; a missing key reads as null.
    /// </summary>
    public class NavigationParameters : Dictionary<string, object>
    {
        public const string NavigationModeKey = "__NavigationMode";

        public new object this[string key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }
    }

    /// <summary>
    /// The navigation service of one page: single names are pushed on the navigation page that holds it.
    /// </summary>
    class PageNavigationService : INavigationService
    {
        readonly PrismApplication _application;
        readonly Xamarin.Forms.Page _page;

        public PageNavigationService(PrismApplication application, Xamarin.Forms.Page page)
        {
            _application = application;
            _page = page;
        }

        public Task NavigateAsync(string name, NavigationParameters parameters = null)
            => _application.NavigateAsync(_page, name, parameters ?? new NavigationParameters());

        public Task NavigateAsync(Uri uri, NavigationParameters parameters = null)
            => NavigateAsync(uri.OriginalString, parameters);
    }
}
