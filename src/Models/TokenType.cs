/*
 * Three token kinds: Bitcoin, Ethereum and Alvolin.
 */
namespace SolmeZa.Models
{
    public enum TokenType
    {
        Bitcoin, Ethereum, Alvolin
    }
}
