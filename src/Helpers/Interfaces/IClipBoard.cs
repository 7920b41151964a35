/*
 * Contract for reading text from and writing text to a clipboard.
 */
namespace SolmeZa.Helpers.Interfaces
{
    public interface IClipBoard
    {
        string GetTextFromClipboard();
        void SendTextToClipboard(string text);
    }
}
