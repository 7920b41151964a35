/*
 * A ViewCell subclass that adds only an empty constructor.
 */
using Xamarin.Forms;

namespace SolmeZa.Helpers.Components
{
    public class NoShadowViewCell:ViewCell
    {
        public NoShadowViewCell()
        {
        }
    }
}
