/*
 * One recorded state of a wallet's balance, covering its value, change, counterparty, type and
 * hash links; the constructor gives every field a non-null default except transactionType and
 * originTransactionId.
 */
using System;

using SolmeZa.Helpers.Enums;
using Newtonsoft.Json;

namespace SolmeZa.Models
{
    public class WalletState
    {
        public string stateID { get; set; }
        public string walletId { get; set; }

        DateTime _timestamp;
        public DateTime timestamp
        {
            // Converts on every read; a value of Kind Unspecified is treated as UTC, so the value
            // read back can differ from the value stored.
            get { return _timestamp.ToLocalTime(); }
            set { _timestamp = value; }
        }
        public double actualValue { get; set; }
        public double? variation { get; set; }
        public string otherPart { get; set; }
        public TransactionsType? transactionType { get; set; }
        public string hash { get; set; }
        public string previousHash { get; set; }
        public Guid? originTransactionId { get; set; }

        public WalletState()
        {
            stateID = string.Empty;
            walletId = string.Empty;
            timestamp = new DateTime();
            actualValue = 0;
            variation = 0;
            otherPart = string.Empty;
            transactionType = null;
            hash = string.Empty;
            previousHash = string.Empty;
            originTransactionId = null;
        }
    }
}
