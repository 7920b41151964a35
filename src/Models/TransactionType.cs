/*
 * Two direction values, RECEIVE and SEND, in the Models namespace.
 */
namespace SolmeZa.Models
{
    public enum TransactionType
    {
        RECEIVE,
        SEND
    }
}
