// Part of the phone stand-in: the Xamarin.Forms platform services that a phone's Forms.Init would register.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TextPhone
{
    class PlatformServices : IPlatformServices
    {
        readonly Phone _phone;

        public PlatformServices(Phone phone) => _phone = phone;

        public bool IsInvokeRequired => Thread.CurrentThread != _phone.MainThread.Thread;

        public string RuntimePlatform => "TextScreen";

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _phone.MainThread.BeginInvoke(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback) => _phone.MainThread.StartTimer(interval, callback);

        public void OpenUriAction(Uri uri) => _phone.Show($"[opens {uri}]", () => _phone.OpenedUri = uri);

        /// <summary>
        /// Fixed sizes that ignore the element type and useOldSizes, which phone platforms take
        /// into account.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        /// <summary>
        /// Animations throw here, where a phone platform gives a ticker that runs them.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException("No animations on the text screen");

        /// <summary>
        /// Views measure as the constraints given, not as a measured native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(widthConstraint, heightConstraint));

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void QuitApplication() => Environment.Exit(0);
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
