/*
 * Holds the signed-in user's id, key pair, email, name and password as settable strings.
 */
namespace SolmeZa.Services
{
    public interface ISessionService
    {
        string Id { get; set; }

        string PublicKey { get; set; }

        string PrivateKey { get; set; }

        string Email { get; set; }

        string Name { get; set; }

        string Password { get; set; }
    }
}
