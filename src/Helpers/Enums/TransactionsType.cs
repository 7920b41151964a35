/*
 * Two direction values, RECEIVE and SEND, under the Helpers.Enums namespace.
 */
namespace SolmeZa.Helpers.Enums
{
    public enum TransactionsType
    {
        RECEIVE,
        SEND
    }
}
