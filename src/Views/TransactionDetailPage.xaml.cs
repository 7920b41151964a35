/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from its XAML, compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Plugin.Settings.Abstractions;

namespace SolmeZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TransactionDetailPage : ContentPage
	{
		public TransactionDetailPage()
		{
			// Builds the page from its XAML; named elements stay null until this runs.
			InitializeComponent ();
		}
	}
}
