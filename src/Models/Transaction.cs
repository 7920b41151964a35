/*
 * Base transaction plus a text value serialized under the lowercase text field.
 */
using SolmeZa.Helpers.Abstracts;
using Newtonsoft.Json;

namespace SolmeZa.Models
{
    public class Transaction : BaseTransaction
    {
        [JsonProperty(PropertyName = "text")]
        public string text { get; set; }

    }
}
