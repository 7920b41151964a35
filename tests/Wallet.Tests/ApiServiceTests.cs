/*
 * Checks that refusals from the server reach callers of ApiService as exceptions carrying the
 * app's own messages. The backend answers "signature not correct" and "missing data", but the test
 * expects "Hash don't match" and "Missing data to complete the transaction", so ApiService is
 * expected to turn the server's replies into these texts.
 */
using System;
using SolmeZa.Models;
using Xunit;

namespace Wallet.Tests
{
    public class ApiServiceTests : AppTest
    {
        [Fact]
        public void The_servers_refusals_come_back_as_the_apps_messages()
        {
            var email = NewEmail();
            // One funds request gives the wallet 5000, so low funds cannot be the reason for the
            // transaction refusals below.
            var account = NewAccount(email, requests: 1);
            var wallet = account.Wallets[0];
            var other = NewAccount(NewEmail()).Wallets[0];

            Assert.Equal("User not found or wrong password", Refusal(() => Api.LoginUser(email, "wrong")));
            Assert.Equal("Email already registered", Refusal(() => Api.RegisterUser("Tester", email, "secret")));
            // Pairs the sender's id and private key with another wallet's public key; the test
            // expects the server's signature check to refuse the transaction.
            var signedWithAnotherKey = new InfoWallet(wallet.Id, other.PublicKey, wallet.PrivateKey);
            Assert.Equal("Hash don't match", Refusal(() => Api.PostMakeTransaction(signedWithAnotherKey, new Transaction { senderId = wallet.Id, receiverId = other.Id, variation = 10 })));
            // An empty receiverId fails the server's first check, which refuses any request with
            // an empty sender, receiver or signature, or an amount of zero or less.
            Assert.Equal("Missing data to complete the transaction", Refusal(() => Api.PostMakeTransaction(wallet, new Transaction { senderId = wallet.Id, receiverId = "", variation = 10 })));
        }

        /// <summary>
        /// Runs the call through Wait, which rethrows the call's own exception rather than an
        /// AggregateException. ThrowsAny fails the test if nothing is thrown, and otherwise returns
        /// the exception whose message is compared.
        /// </summary>
        static string Refusal<T>(Func<System.Threading.Tasks.Task<T>> call)
            => Assert.ThrowsAny<Exception>(() => Wait(call)).Message;
    }
}
