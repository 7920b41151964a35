using System;
using System.Security.Cryptography;
using SolmeZa.Services;
using System.Text;

namespace SolmeZa.Services
{
    public class EncryptionService : ICrypto
    {
        public static readonly string ALGORITHM = "RSA";

        public string Encrypt(
            string plain,
            string pubkey)
        {
            var bytePublic = Convert.FromBase64String(pubkey);
            var bytesPlainTextData = System.Text.Encoding.UTF8.GetBytes(plain);
            byte[] cypher;
            using (var rsa = new RSACryptoServiceProvider())
            {

                RSAParameters _rsaKeyInfo = rsa.ExportParameters(false);

                //ADD MODULUS TO IMPORT PARAMETERS
                _rsaKeyInfo.Modulus = bytePublic;
                rsa.ImportParameters(_rsaKeyInfo);

                // Export public key information needed for encryption
                var _publicKeyInfo = rsa.ExportParameters(false);
                cypher = RSAEncrypt(bytesPlainTextData, _publicKeyInfo, false);
            }
            return Convert.ToBase64String(cypher);
        }

        public string Decrypt(
            string cypher,
            string privateKey)
        {
            var bytePrivate = Convert.FromBase64String(privateKey);
            var bytesCypherText = Convert.FromBase64String(cypher);
            byte[] plainbytes;
            using (var rsa = new RSACryptoServiceProvider())
            {

                RSAParameters _rsaKeyInfo = rsa.ExportParameters(true);

                //ADD EXPONENT TO IMPORT PARAMETERS
                _rsaKeyInfo.Exponent = bytePrivate;
                rsa.ImportParameters(_rsaKeyInfo);

                // Export private key information needed for decryption
                var _privateKeyInfo = rsa.ExportParameters(true);


                plainbytes = RSADecrypt(bytesCypherText, _privateKeyInfo, false);
            }
            return System.Text.Encoding.UTF8.GetString(plainbytes);
        }

        private static byte[] RSAEncrypt(byte[] dataToEncrypt, RSAParameters keyInfo, bool DoOAEPPadding)
        {
            try
            {
                byte[] encryptedData;

                //Create a new instance of RSACryptoServiceProvider.
                using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
                {

                    //Import the RSA Key information. This only needs
                    //to include the public key information.
                    RSA.ImportParameters(keyInfo);

                    //Encrypt the passed byte array and specify OAEP padding.  
                    encryptedData = RSA.Encrypt(dataToEncrypt, DoOAEPPadding);
                }
                return encryptedData;
            }
            catch (Exception e)
            {

                Console.WriteLine(e);

                throw;
            }
        }

        private static byte[] RSADecrypt(byte[] dataToDecrypt, RSAParameters keyInfo, bool DoOAEPPadding)
        {
            try
            {
                byte[] decryptedData;
                //Create a new instance of RSACryptoServiceProvider.
                using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
                {
                    //Import the RSA Key information. This needs
                    //to include the private key information.
                    RSA.ImportParameters(keyInfo);

                    //Decrypt the passed byte array and specify OAEP padding.  
                    decryptedData = RSA.Decrypt(dataToDecrypt, DoOAEPPadding);
                }
                return decryptedData;
            }
            catch (Exception e)
            {

                Console.WriteLine(e);

                throw;
            }

        }
    }
}
