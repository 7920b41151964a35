/*
 * Contract for showing a message as a long or short alert.
 */
namespace SolmeZa.Helpers.Interfaces
{
    public interface IMessage
    {
        void LongAlert(string message);
        void ShortAlert(string message);
    }
}
