/*
 * Pairs a message with a Parame value, both plain strings.
 */
namespace SolmeZa.Models
{
    public class TriggerEvent
    {
        public string Message { get; set; }

        public string Parame { get; set; }
    }
}
