// Stand-in for the Naxam.BottomTabbedPage.Forms package: a plain TabbedPage, since the bar at the bottom is drawn by platform code.
using Xamarin.Forms;

namespace Naxam.Controls.Forms
{
    public class BottomTabbedPage : TabbedPage
    {
    }
}
