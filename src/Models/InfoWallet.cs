/*
 * Holds a wallet's identifier and key pair, mapped to the walletId, public_key and private_key
 * JSON fields by Newtonsoft attributes.
 */
using Newtonsoft.Json;

namespace SolmeZa.Models
{
    public class InfoWallet 
    {
        [JsonProperty(PropertyName = "walletId")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "public_key")]
        public string PublicKey { get; set; }
        [JsonProperty(PropertyName = "private_key")]
        public string PrivateKey { get; set; }

        /// <summary>
        /// Stores the three values exactly as passed, with no checks.
        /// </summary>
        public InfoWallet(string id, string pub, string priv)
        {
            Id = id;
            PublicKey = pub;
            PrivateKey = priv;
        }
    }
}
