/*
 * Encrypts text with a public key and decrypts it with a private key.
 */
namespace SolmeZa.Services
{
    public interface ICrypto
    {
        string Encrypt(string plain, string pubkey);

        string Decrypt(string cypher, string privateKey);
    }
}
