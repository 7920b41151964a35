// Part of the wallet backend stand-in: the accounts, wallets and transactions, and the rules that move funds.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace WalletServer
{
    public record Registration(string name, string password, string email, string token);

    public record TransactionRequest(string senderId, string receiverId, double variation, string senderSignature, string text);

    public record User(string id, string name, string email, string token, List<string> Wallets);

    public record WalletKeys(string walletId, string public_key, string private_key);

    public record WalletState(string stateID, string walletId, DateTime timestamp, double actualValue, double? variation,
        string otherPart, string transactionType, string hash, string previousHash, Guid? originTransactionId);

    public record PastTransaction(Guid transactionID, DateTime transactionStart, DateTime transactionFinished, string transactionHash,
        bool hasPositiveConsensum, Guid? senderStateConnectedId, string senderStateConnectedHash, Guid? receiverStateConnectedId,
        string receiverStateConnectedHash, string senderId, string receiverId, double variation, string senderSignature, string Text);

    public class Wallet
    {
        public string walletId { get; init; }
        public string public_key { get; init; }
        public WalletState walletState { get; set; }
        public List<PastTransaction> pastTransactions { get; } = new();
        internal RSAParameters Key { get; init; }
    }

    class Account
    {
        public User User { get; init; }
        public string Password { get; init; }
        public List<WalletKeys> Wallets { get; } = new();
    }

    public class Bank
    {
        public const string MasterWallet = "MasterWallet";

        readonly object _lock = new();
        readonly Dictionary<string, Account> _accounts = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Wallet> _wallets = new();
        readonly Dictionary<string, PastTransaction> _transactions = new();

        object Answer(Account account) => new { user = account.User, wallets = account.Wallets };

        public IResult Register(Registration body)
        {
            lock (_lock)
            {
                if (_accounts.ContainsKey(body.email))
                    return Results.StatusCode(StatusCodes.Status406NotAcceptable);
                using var rsa = RSA.Create(2048);
                var key = rsa.ExportParameters(true);
                var walletId = Guid.NewGuid().ToString();
                var keys = new WalletKeys(walletId, Convert.ToBase64String(key.Modulus), Convert.ToBase64String(key.D));
                var wallet = new Wallet { walletId = walletId, public_key = keys.public_key, Key = key };
                wallet.walletState = NewState(wallet, 0, 0, string.Empty, null, null);
                _wallets[walletId] = wallet;
                var account = new Account { User = new User(Guid.NewGuid().ToString(), body.name, body.email, body.token, new List<string> { walletId }), Password = body.password };
                account.Wallets.Add(keys);
                _accounts[body.email] = account;
                return Results.Ok(Answer(account));
            }
        }

        public IResult Login(Registration body)
        {
            lock (_lock)
            {
                if (body.email == null || !_accounts.TryGetValue(body.email, out var account) || account.Password != body.password)
                    return Results.Unauthorized();
                return Results.Ok(Answer(account));
            }
        }

        public IResult GetWallet(string walletId)
        {
            lock (_lock)
                return _wallets.TryGetValue(walletId, out var wallet) ? Results.Ok(wallet) : Results.NotFound();
        }

        public IResult GetRandomWallet()
        {
            lock (_lock)
            {
                if (_wallets.Count == 0)
                    return Results.NotFound();
                var wallet = _wallets.Values.ElementAt(Random.Shared.Next(_wallets.Count));
                return Results.Ok(new WalletKeys(wallet.walletId, wallet.public_key, null));
            }
        }

        public IResult GetTransaction(string id)
        {
            lock (_lock)
                return _transactions.TryGetValue(id, out var transaction) ? Results.Ok(transaction) : Results.NotFound();
        }

        /// <summary>
        /// Checks the signature with the signing wallet's private key (the receiver's for a funds request from the
        /// MasterWallet, else the sender's) and the funds, then moves the amount and records it in both wallets.
        /// </summary>
        public IResult MakeTransaction(TransactionRequest body)
        {
            lock (_lock)
            {
                if (string.IsNullOrEmpty(body.senderId) || string.IsNullOrEmpty(body.receiverId) || string.IsNullOrEmpty(body.senderSignature) || body.variation <= 0)
                    return Refuse("missing data");
                var fromBank = body.senderId == MasterWallet;
                _wallets.TryGetValue(body.senderId, out var sender);
                if ((sender == null && !fromBank) || !_wallets.TryGetValue(body.receiverId, out var receiver))
                    return Refuse("wallet not found");
                if (!SignatureMatches(fromBank ? receiver : sender, body))
                    return Refuse("signature not correct");
                if (!fromBank && sender.walletState.actualValue < body.variation)
                    return Refuse("funds too low");

                var id = Guid.NewGuid();
                var start = DateTime.UtcNow;
                var senderState = fromBank ? null : NewState(sender, sender.walletState.actualValue - body.variation, -body.variation, receiver.walletId, "SEND", id);
                var receiverState = NewState(receiver, receiver.walletState.actualValue + body.variation, body.variation, body.senderId, "RECEIVE", id);
                var finished = DateTime.UtcNow;
                var transaction = new PastTransaction(id, start, finished, Hash($"{id}{senderState?.hash}{receiverState.hash}{body.senderSignature}"), true,
                    senderState == null ? null : Guid.Parse(senderState.stateID), senderState?.hash, Guid.Parse(receiverState.stateID), receiverState.hash,
                    body.senderId, body.receiverId, body.variation, body.senderSignature, body.text);
                _transactions[id.ToString()] = transaction;
                foreach (var wallet in new[] { sender, receiver }.Where(w => w != null))
                    wallet.pastTransactions.Add(transaction);
                if (sender != null)
                    sender.walletState = senderState;
                receiver.walletState = receiverState;
                return Results.Ok(true);
            }
        }

        static IResult Refuse(string reason) => Results.Text(reason, statusCode: StatusCodes.Status406NotAcceptable);

        static bool SignatureMatches(Wallet signer, TransactionRequest body)
        {
            var signed = new StringBuilder().Append(body.senderId).Append(body.receiverId).Append(body.variation).Append(body.text).ToString();
            try
            {
                using var rsa = RSA.Create(signer.Key);
                var decrypted = Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(body.senderSignature), RSAEncryptionPadding.Pkcs1));
                return decrypted == Hash(signed);
            }
            catch (Exception exception) when (exception is CryptographicException || exception is FormatException)
            {
                return false;
            }
        }

        static WalletState NewState(Wallet wallet, double value, double variation, string otherPart, string type, Guid? origin)
        {
            var id = Guid.NewGuid().ToString();
            var previous = wallet.walletState?.hash ?? string.Empty;
            var timestamp = DateTime.UtcNow;
            var hash = Hash(previous + id + wallet.walletId + value.ToString(CultureInfo.InvariantCulture) + timestamp.ToString("O"));
            return new WalletState(id, wallet.walletId, timestamp, value, variation, otherPart, type, hash, previous, origin);
        }

        static string Hash(string text) => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }
}
