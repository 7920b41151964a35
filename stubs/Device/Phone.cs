// Part of the phone stand-in: what a phone gives the app besides its pages. It shows dialogs and toasts, holds the
// clipboard and opens links; in a console run it prints them, and a test reads them here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolmeZa.Helpers.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TextPhone
{
    public partial class Phone : IMessage, IClipBoard
    {
        public static Phone Current { get; private set; }

        public MainThread MainThread { get; } = new MainThread();

        public TextWriter Output { get; set; }

        public List<string> Toasts { get; } = new List<string>();

        public string Clipboard { get; private set; }

        public Uri OpenedUri { get; internal set; }

        public Dialog Dialog { get; private set; }

        /// <summary>
        /// Sets the platform up, as a phone's Forms.Init does, with the calling thread as the main thread.
        /// </summary>
        public static Phone Start(TextWriter output = null)
        {
            if (Current == null)
            {
                var phone = Current = new Phone();
                Device.PlatformServices = new PlatformServices(phone);
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResourcesProvider());
                DependencyService.RegisterSingleton<IMessage>(phone);
                DependencyService.RegisterSingleton<IClipBoard>(phone);
                MessagingCenter.Subscribe<Page, AlertArguments>(phone, Page.AlertSignalName, (page, alert) =>
                    phone.Ask(alert.Title, alert.Message, new[] { alert.Accept, alert.Cancel }, answer => alert.SetResult(answer == alert.Accept)));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(phone, Page.ActionSheetSignalName, (page, sheet) =>
                    phone.Ask(sheet.Title, null, sheet.Buttons.Append(sheet.Destruction).Append(sheet.Cancel), sheet.SetResult));
            }
            Current.Output = output;
            Current.Toasts.Clear();
            Current.Dialog = null;
            Current.Clipboard = null;
            Current.OpenedUri = null;
            Current.MainThread.Attach();
            return Current;
        }

        /// <summary>
        /// The page on screen: the current page of the navigation page that the app shows.
        /// </summary>
        public Page Shown => Application.Current.MainPage is NavigationPage navigation ? navigation.CurrentPage : Application.Current.MainPage;

        /// <summary>
        /// The page whose content is on screen: the shown page, or the selected child of a tabbed page shown.
        /// </summary>
        public Page ShownContent => Shown is TabbedPage tabs ? tabs.CurrentPage : Shown;

        /// <summary>
        /// Runs the app's work until it has settled. Pages on screen are enabled as a platform enables them,
        /// which lets their dialogs through.
        /// </summary>
        public void Settle(int quietMilliseconds = 500)
        {
            do
                MainThread.Settle(quietMilliseconds, () => Dialog != null);
            while (EnablePages(Application.Current?.MainPage));
        }

        static bool EnablePages(Page page)
        {
            if (page == null)
                return false;
            var enabled = !page.IsPlatformEnabled;
            page.IsPlatformEnabled = true;
            var children = page is NavigationPage navigation ? navigation.Navigation.NavigationStack
                : page is TabbedPage tabs ? tabs.Children : Enumerable.Empty<Page>();
            foreach (var child in children.ToList())
                enabled |= EnablePages(child);
            return enabled;
        }

        internal void Show(string text, Action action)
        {
            lock (Toasts)
            {
                action();
                Output?.WriteLine(text);
            }
        }

        void Ask(string title, string message, IEnumerable<string> buttons, Action<string> answer)
        {
            Dialog = new Dialog(title, message, buttons, button =>
            {
                Dialog = null;
                answer(button);
            });
        }

        public void LongAlert(string message) => ShortAlert(message);

        public void ShortAlert(string message) => Show($"[toast: {message}]", () => Toasts.Add(message));

        public string GetTextFromClipboard() => Clipboard;

        public void SendTextToClipboard(string text) => Show($"[copied: {text}]", () => Clipboard = text);
    }

    /// <summary>
    /// An alert or action sheet waiting for the user; Answer takes the text of the button pressed.
    /// </summary>
    public class Dialog
    {
        readonly Action<string> _answer;

        public Dialog(string title, string message, IEnumerable<string> buttons, Action<string> answer)
        {
            Title = title;
            Message = message;
            Buttons = buttons.Where(b => b != null).ToList();
            _answer = answer;
        }

        public string Title { get; }

        public string Message { get; }

        public List<string> Buttons { get; }

        public void Answer(string button) => _answer(button);
    }
}
