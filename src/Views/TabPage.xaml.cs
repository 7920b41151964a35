/*
 * Builds a bottom tab bar with three pages (wallet currencies, friends, settings), each given a
 * translated title and a platform-specific icon file.
 */
using System;
using I18NPortable;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolmeZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabPage : Naxam.Controls.Forms.BottomTabbedPage
    {
        public TabPage() : base()
        {
            InitializeComponent();
            String imageCoins;
            String imageFriends;
            String imageSettings;
            // iOS gets the icon names without the _24dp suffix; Android and every other platform
            // get the _24dp names, and the default branch also guarantees the three locals are
            // assigned before use.
            switch (Device.RuntimePlatform)
            {
                case "iOS":
                    imageCoins = "ic_layers_black.png";
                    imageFriends = "ic_people_black.png";
                    imageSettings = "ic_settings_black.png";
                    break;
                case "Android":
                    imageCoins = "ic_layers_black_24dp.png";
                    imageFriends = "ic_people_black_24dp.png";
                    imageSettings = "ic_settings_black_24dp.png";
                    break;
                default:
                    imageCoins = "ic_layers_black_24dp.png";
                    imageFriends = "ic_people_black_24dp.png";
                    imageSettings = "ic_settings_black_24dp.png";
                    break;
            }

            // Tabs appear in the order they are added, and each title is looked up by key with
            // Translate, so it follows the active locale.
            this.Children.Add(new CurrenciesPage
            {
                Title = "TabTitleWallet".Translate(),
                Icon = imageCoins
            });
            this.Children.Add(new FriendsPage
            {
                Title = "TabTitleFriends".Translate(),
                Icon = imageFriends
            });
            this.Children.Add(new SettingsPage
            {
                Title = "TabTitleSettings".Translate(),
                Icon = imageSettings
            });
        }

    }
}
