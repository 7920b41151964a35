/*
 * Response shape pairing a user with their wallets, read from the user and wallets JSON fields.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SolmeZa.Models.Rest
{
    public class UserRestsponse
    {
        [JsonProperty(PropertyName = "user")]
        public User User { get; set; }
        [JsonProperty(PropertyName = "wallets")]
        public List<InfoWallet> Wallets { get; set; }
         
    }
}
