/*
 * Code-behind for a XAML page, compiled at build time, whose constructor just loads the markup
 * layout.
 */
using SolmeZa.Helpers.Components;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolmeZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FriendsPage : ContentPage
    {
        public FriendsPage()
        {
            // Builds the elements declared in XAML; code touching them must run after this call.
            InitializeComponent();
        }
    }
}
