// Stand-in for the wallet backend that ApiService calls: accounts, wallets with their RSA keys, and signed
// transactions, kept in memory. It answers over HTTPS on 127.0.0.1, ports 443 and 8500, for the app's server names,
// with a self-signed certificate that it adds to the file named by SSL_CERT_FILE.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using WalletServer;

// One self-signed certificate, valid from a day back for a year, serves both ports and is appended
// to the trust file before Kestrel starts; a single Bank answers every route, and JSON keeps
// property names unchanged.
var certificate = MakeCertificate("api.wallet.example", "api.wallet-backend.example");
var trusted = Environment.GetEnvironmentVariable("SSL_CERT_FILE");
if (!string.IsNullOrEmpty(trusted))
    File.AppendAllText(trusted, certificate.ExportCertificatePem() + "\n");

var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(kestrel =>
{
    foreach (var port in new[] { 443, 8500 })
        kestrel.Listen(IPAddress.Loopback, port, listen => listen.UseHttps(certificate));
});
builder.Services.ConfigureHttpJsonOptions(json => json.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();
app.Use(async (context, next) =>
{
    await next();
    Console.WriteLine($"{context.Request.Method} {context.Request.Host} {context.Request.Path} {context.Response.StatusCode}");
});

var bank = new Bank();
app.MapPost("/registerUser", (Registration body) => bank.Register(body));
app.MapPost("/loginUser", (Registration body) => bank.Login(body));
app.MapGet("/getwallet/{walletId}", (string walletId) => bank.GetWallet(walletId));
app.MapGet("/getrandomwallet", () => bank.GetRandomWallet());
app.MapPost("/makeTransaction", (TransactionRequest body) => bank.MakeTransaction(body));
app.MapGet("/getSingleTransactions/{id}", (string id) => bank.GetTransaction(id));
app.Run();

static X509Certificate2 MakeCertificate(params string[] names)
{
    using var key = RSA.Create(2048);
    var request = new CertificateRequest($"CN={names[0]}", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    var alternativeNames = new SubjectAlternativeNameBuilder();
    foreach (var name in names)
        alternativeNames.AddDnsName(name);
    request.CertificateExtensions.Add(alternativeNames.Build());
    request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
    request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
    return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
}
