/*
 * Wraps the wallet REST endpoints in async calls that share one HttpClient. Each call first checks
 * connectivity through IsRestApiAvailable, then builds its URL from either the fixed base or the
 * host and port in Helpers.Settings, depending on isSettingsEnabled. It then sends the request and
 * turns the reply into a model or an exception. Every failure reaches the caller as a plain
 * Exception that carries only the message text. PostMakeTransaction also signs the transaction
 * before posting it, and it writes the signature onto the caller's object.
 */
using SolmeZa.Helpers;
using SolmeZa.Models;
using SolmeZa.Models.Rest;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;


namespace SolmeZa.Services
{
	public class ApiService : IApiService
	{
		private static string BASEURL = "https://api.wallet.example";
		/// <summary>
		/// Read on every use, so a change to Settings.Address or Settings.Port applies to the next
		/// request; for example, address "host" and port 5000 give "host:5000".
		/// </summary>
		private static string SETTINGSBASEURL => $"{Helpers.Settings.Address}:{Helpers.Settings.Port}";

		private readonly HttpClient _client;

		/// <summary>
		/// When true, endpoint URLs are built from SETTINGSBASEURL instead of BASEURL; it is read
		/// per call, so toggling it affects the next request.
		/// </summary>
		public bool isSettingsEnabled { get; set; }

		public ApiService()
        {
			// One client per service instance, reused by every request this class makes.
			_client = new HttpClient();
        }

		//---------------------------------------------
		// GET WALLET
		public async Task<Wallet> GetWallet(string walletId) 
		{
			try
			{
				if (!IsRestApiAvailable())
				{
					throw new Exception("No Internet connection or api unreachable");
				}

				var restApi = $"{(isSettingsEnabled ? SETTINGSBASEURL : BASEURL)}/getwallet/{walletId}";

                var result = await _client.GetStringAsync(restApi);

				// A blank body yields null rather than an exception, so callers must handle a null
				// wallet.
				if (!string.IsNullOrWhiteSpace(result))
					return  JsonConvert.DeserializeObject<Wallet>(result);
				else
					return  null;
			}
			catch (Exception ex)
			{
				// Rewraps with only the message, so callers see a plain Exception whichever step
				// failed, including the connectivity check.
				throw new Exception(ex.Message);
			}
		}

		//---------------------------------------------
		// GET RANDOM WALLET
		public async Task<string> GetRandomWallet()
        {
			try
			{
				if (!IsRestApiAvailable())
				{
					throw new Exception("No Internet connection or api unreachable");
				}

				var restApi = $"{(isSettingsEnabled ? SETTINGSBASEURL : BASEURL)}/getrandomwallet";

				var result = await _client.GetStringAsync(restApi);

				// Only the Id of the returned wallet is passed back; the other fields are
				// discarded.
				if (!string.IsNullOrWhiteSpace(result))
					return JsonConvert.DeserializeObject<InfoWallet>(result).Id;
				else
					return null;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		//---------------------------------------------
		// MAKE TRANSACTION
		public async Task<bool> PostMakeTransaction(InfoWallet refWallet, Transaction transaction)
        {
			try
			{
				if (!IsRestApiAvailable())
				{
					throw new Exception("No Internet connection or api unreachable");
				}

				// Both keys must be present, although only the public key is used below.
				if (string.IsNullOrEmpty(refWallet.PublicKey) || string.IsNullOrEmpty(refWallet.PrivateKey))
				{
					throw new Exception("No Keys found");
				}

				var restApi = $"{(isSettingsEnabled ? SETTINGSBASEURL : BASEURL)}/makeTransaction";

				var enc = new EncryptionService();
				var RawData = new StringBuilder();
				// Fields are joined with no separator and in this fixed order. For example, sender
				// "A1", receiver "B2", variation 5 and text "hi" hash as "A1B25hi", so reordering
				// the fields changes the hash.
				RawData.Append(transaction.senderId)
					   .Append(transaction.receiverId)
					   .Append(transaction.variation)
					   .Append(transaction.text);

				string SHA1Data = SHA1Util.SHA1HashStringForUTF8String(RawData.ToString());

				// The SHA-1 text is encrypted with the wallet's public key and set on the caller's
				// transaction before serialization. The posted JSON carries it, and the caller's
				// object stays changed after the call.
				var signature = enc.Encrypt(SHA1Data, refWallet.PublicKey);
				transaction.senderSignature = signature;


				var response = await _client.PostAsync(
				   restApi,
				   new StringContent(JsonConvert.SerializeObject(transaction), Encoding.UTF8, "application/json")
				);

				// The body is read before the status check so that it can serve as the error
				// message.
				var responseString = await response.Content.ReadAsStringAsync();

				if (response.IsSuccessStatusCode)
				{
					return true;
				}
				else
				{
					if (response.StatusCode == HttpStatusCode.NotAcceptable)
					{
						// Checks run in order and the first match wins. "missing sender" must
						// precede the bare "sender" test because it contains it, and a body naming
						// both sender and receiver maps to the sender message.
						if (responseString.ToLower().Contains("missing sender"))
						{
							throw new Exception("Missing Sender or Receiver Wallet Id");
						}
						else if (responseString.ToLower().Contains("sender"))
						{
							throw new Exception("Sender account is blocked. try again.");
						}
						else if (responseString.ToLower().Contains("receiver"))
						{
							throw new Exception("Receiver account is blocked. try again.");
						}
						else if (responseString.ToLower().Contains("missing data"))
						{
							throw new Exception("Missing data to complete the transaction");
						}
						else if (responseString.ToLower().Contains("signature not correct"))
						{
							throw new Exception("Hash don't match");
						}
					}

					// Reached for any non-406 failure and for a 406 body that matches none of the
					// phrases; the raw body becomes the message.
					throw new Exception(responseString);
				}
			}

			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

        //---------------------------------------------
        // LOGIN USER
		public async Task<UserRestsponse> LoginUser(string _email, string _password)
		{
			try
			{
				if (!IsRestApiAvailable())
				{
					throw new Exception("No Internet connection or api unreachable");
				}

				var restApi = $"{(isSettingsEnabled ? SETTINGSBASEURL : BASEURL)}/loginUser";

				// Login reuses the registration model with an empty token.
				var registerAccount = new RegisterAccount
				{
					password = _password,
					email = _email,
					token = string.Empty
				};

				var response = await _client.PostAsync(
				   restApi,
				   new StringContent(JsonConvert.SerializeObject(registerAccount), Encoding.UTF8, "application/json")
				);

				var responseString = await response.Content.ReadAsStringAsync();

				if (response.IsSuccessStatusCode)
				{
					var responseApp = JsonConvert.DeserializeObject<UserRestsponse>(responseString);

					// A successful login that returns no wallets is still treated as a failure.
					if (responseApp.Wallets.Count() == 0)
					{
						throw new Exception("Can't get account wallets");
					}

					return responseApp;
				}
				else if (response.StatusCode == HttpStatusCode.Unauthorized)
				{
					throw new Exception("User not found or wrong password");
				}
				else
				{
					throw new Exception(responseString);
				}

			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		//---------------------------------------------
		// REGISTER USER
		public async Task<UserRestsponse> RegisterUser(string name, string email, string password)
		{
			try
			{
				if (!IsRestApiAvailable())
				{
					throw new Exception("No Internet connection or api unreachable");
				}

				var restApi = $"{(isSettingsEnabled ? SETTINGSBASEURL : BASEURL)}/registerUser";

				// The registration body is built by hand with the same fields as the login model,
				// plus name.
				var json = new JObject();
				json.Add(new JProperty("name", name));
				json.Add(new JProperty("password", password));
				json.Add(new JProperty("email", email));
				json.Add(new JProperty("token", string.Empty));

				var response = await _client.PostAsync(
				   restApi,
				   new StringContent(JsonConvert.SerializeObject(json), Encoding.UTF8, "application/json")
				);

				var responseString = await response.Content.ReadAsStringAsync();

				if (response.IsSuccessStatusCode)
				{
					var responseApp = JsonConvert.DeserializeObject<UserRestsponse>(responseString);

					if (responseApp.Wallets.Count == 0)
					{
						throw new Exception("Can't get account wallets");
					}

					return responseApp;
				}
				else if (response.StatusCode == HttpStatusCode.NotAcceptable)
				{
					// Here 406 means a duplicate email, unlike PostMakeTransaction, where a 406
					// body carries several different reasons.
					throw new Exception("Email already registered");
				}
				else
				{
					throw new Exception(responseString);
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		//---------------------------------------------
		// GET transaction
		public async Task<PastTransaction> GetTransaction(string id)
		{
			try
			{
				if (!IsRestApiAvailable())
				{
					throw new Exception("No Internet connection or api unreachable");
				}

                var restApi = $"{(isSettingsEnabled ? SETTINGSBASEURL : BASEURL)}/getSingleTransactions/{id}";

                var result = await _client.GetStringAsync(restApi);

				// Unlike GetWallet, a blank body throws, using the blank body itself as the
				// message.
				if (!string.IsNullOrWhiteSpace(result))
					return JsonConvert.DeserializeObject<PastTransaction>(result);
				else
					throw new Exception(result);
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		//-----------------------------------------------
		// REST API is available?
		public bool IsRestApiAvailable() 
        {
			// Any exception from the connectivity plugin counts as unreachable. Only device
			// connectivity is tested; the API host itself is not contacted.
			try
			{
				if (!CrossConnectivity.IsSupported)
					return false;

				return CrossConnectivity.Current.IsConnected;
			}
			catch (Exception) 
            {
				return false;
            }
			finally
			{
				// Runs on every return path, including the early false and the catch, so the
				// plugin's current instance is released after each check.
				CrossConnectivity.Dispose();
			}
        }
    }
}
