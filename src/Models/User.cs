/*
 * User account data; id, name, email and token map to lowercase JSON fields, while Wallets is
 * serialized under its own property name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SolmeZa.Models
{
    public class User 
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
        
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }
        public List<string> Wallets { get; set; }


        public User()
        {
            // Starts empty so adding wallet ids needs no null check.
            this.Wallets = new List<string>();
        }
    }
}
