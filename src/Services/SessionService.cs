/*
 * Mutable holder for session values (id, key pair, email, name and password), exposed through
 * ISessionService.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace SolmeZa.Services
{
    public class SessionService : ISessionService
    {
        public string Id { get; set; }

        public string PublicKey { get; set; }

        public string PrivateKey { get; set; }

        public string Email { get; set; }

        public string Name { get; set; }

        public string Password { get; set; }
    }
}
