/*
 * On each call, resolves an IMessage implementation through DependencyService and forwards the
 * text to its short or long alert.
 */
using SolmeZa.Helpers.Interfaces;
using Xamarin.Forms;

namespace SolmeZa.Helpers
{
    public static class XFToast
    {
        public static void ShortMessage(string message)
        {
            DependencyService.Get<IMessage>().ShortAlert(message);
        }

        public static void LongMessage(string message)
        {
            DependencyService.Get<IMessage>().LongAlert(message);
        }
    }
}
