/*
 * Async contract for wallet lookup, random wallet, posting transactions, login, registration and
 * fetching a past transaction, plus a settings flag and an API availability check.
 */
using SolmeZa.Models;
using SolmeZa.Models.Rest;
using System.Threading.Tasks;

namespace SolmeZa.Services
{
    public interface IApiService
    {
        bool isSettingsEnabled { get; set; }

        Task<Wallet> GetWallet(string walletId);
        Task<string> GetRandomWallet();

        Task<bool> PostMakeTransaction(InfoWallet refWallet, Transaction t);

        Task<UserRestsponse> LoginUser(string _email, string _password);

        Task<UserRestsponse> RegisterUser(string name, string email, string password);

        Task<PastTransaction> GetTransaction(string id);

        bool IsRestApiAvailable();
    }
}
