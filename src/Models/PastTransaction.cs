/*
 * Describes a completed transaction for Newtonsoft serialization, adding timing, consensus flags,
 * references to connected wallet states and a transaction type set through the inherited
 * SetProperty to the base transaction.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SolmeZa.Helpers.Abstracts;
using SolmeZa.Helpers.Enums;

namespace SolmeZa.Models
{
    public class PastTransaction : BaseTransaction
    {
        public Guid? transactionID { get; set; }

        [JsonIgnore]
        private DateTime? _transactionStart;
        public DateTime? transactionStart
        {
            get
            {
                try
                {
                    // Reading Value on an unset nullable throws, so an unset start yields the
                    // default DateTime (year 1) instead of null, and this getter never returns
                    // null.
                    return _transactionStart.Value;
                }
                catch (Exception)
                {
                    return new DateTime();
                }
            }
            set { _transactionStart = value; }
        }

        public bool hasPositiveConsesnsum { get; set; } 

        public Guid? senderStateConnectedId { get; set; }

        public Guid? receiverStateConnectedId { get; set; }

        public string senderStateConnectedHash { get; set; }

        public string receiverStateConnectedHash { get; set; }
        /// <summary>
        /// Independent of hasPositiveConsesnsum; each flag maps to its own JSON field.
        /// </summary>
        public bool hasPositiveConsensum { get; set; }
        public IEnumerable<string> lastTransactionHash { get; set; }

        private DateTime? _transactionEnd;
        public DateTime? transactionFinished
        {
            get
            {
                try
                {
                    // Same fallback as transactionStart: an unset end reads as the default
                    // DateTime.
                    return _transactionEnd.Value;
                }
                catch (Exception)
                {
                    return new DateTime();
                }
            }
            set { _transactionEnd = value; }
        }

        /// <summary>
        /// Read from and written to the JSON field named Text.
        /// </summary>
        [JsonProperty("Text")]
        public string text { get; set; }
        public string transactionHash { get; set; }

        

        [JsonIgnore]
        public long TimeDifference { get; set; }

        [JsonIgnore]
        TransactionType _transactionType;
        public TransactionType TransactionType
        {
            get { return _transactionType; }
            set { SetProperty(ref _transactionType, value); }
        }

        public PastTransaction()
        {
            // Starts with an empty hash list so callers can enumerate it without a null check.
            lastTransactionHash = new List<string>();
        } 
    }
}
