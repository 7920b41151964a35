/*
 * Code-behind that only loads its compiled XAML; App pairs it with MainViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolmeZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
