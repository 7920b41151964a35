/*
 * Wallet model with three constructors, each starting with a fresh WalletState and an empty
 * past-transaction list and differing only in which identifier and keys they set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolmeZa.Models
{
    public class Wallet
    {
        /// <summary>
        /// Leaves walletId and both keys null.
        /// </summary>
        public Wallet() {
            walletState = new WalletState();
            pastTransactions = new List<PastTransaction>();
        }
        public Wallet(string id) {
            walletId = id;
            public_key = string.Empty;
            private_key = string.Empty;

            walletState = new WalletState();
            pastTransactions = new List<PastTransaction>();
        }

        public Wallet(string id, string publicKey, string privateKey) {
            walletId = id;
            public_key = publicKey;
            private_key = privateKey;

            walletState = new WalletState();
            pastTransactions = new List<PastTransaction>();
        }

        public string walletId { get; set; }
        public string public_key { get; set; }
        /// <summary>
        /// private_key is a private property, so Newtonsoft skips it by default and only the
        /// constructors set it.
        /// </summary>
        string private_key { get; set; }
        public WalletState walletState { get; set; }
        public IEnumerable<PastTransaction> pastTransactions { get; set; }

    }
}
