/*
 * Base for transaction models with sender and receiver ids, variation, signature and start string;
 * these auto-properties raise no change notifications.
 */
using Prism.Mvvm;

namespace SolmeZa.Helpers.Abstracts
{
    public abstract class BaseTransaction : BindableBase
    {
        public string senderId { get; set; }
        public string receiverId { get; set; }
        public double variation { get; set; }
        public string senderSignature { get; set; }
        public string transactionStart { get; set; }
    }
}
