// Stand-in for the card payment gateway that PagosController calls. It is NOT the
// real service: it charges nothing and, like a billing stand-in, answers every payment unpaid.
// dotnet run -- --cert C.pem --key K.pem [--user U] [--password P] [--port 8443] (or PASARELA_CERT,
// PASARELA_KEY, ... in the environment); user and password default to those in src/Web.config.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;

var cfg = new ConfigurationBuilder().AddEnvironmentVariables("PASARELA_").AddCommandLine(args).Build();
var user = cfg["user"] ?? "integracion@plataforma.local";
var password = cfg["password"] ?? "Pasarela2026";
var port = int.Parse(cfg["port"] ?? "8443");
var cert = X509Certificate2.CreateFromPemFile(cfg["cert"] ?? "certs/pasarela.crt", cfg["key"] ?? "certs/pasarela.key");

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.ConfigureKestrel(k => k.ListenLocalhost(port, o => o.UseHttps(cert)));
var app = builder.Build();
var tokens = new ConcurrentDictionary<string, bool>();
string Random() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
bool Known(HttpRequest r) => tokens.ContainsKey(r.Headers.Authorization.ToString());

app.MapGet("/api.security/v1/security", (HttpRequest r) =>
{
    var basic = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(user + ":" + password));
    if (r.Headers.Authorization.ToString() != basic)
    {
        return Results.Unauthorized();
    }
    var token = Random();
    tokens[token] = true;
    return Results.Text(token);
});

app.MapPost("/api.ecommerce/v2/ecommerce/token/session/{merchantId}", (HttpRequest r, JsonObject body) =>
    Known(r)
        ? Results.Json(new { sessionKey = Random(), expirationTime = DateTimeOffset.UtcNow.AddMinutes(20).ToUnixTimeMilliseconds() })
        : Results.Unauthorized());

// Every authorization is denied with status 400, echoing the order; the real gateway can approve a
// payment.
app.MapPost("/api.authorization/v3/authorization/ecommerce/{merchantId}", (HttpRequest r, JsonObject body) =>
{
    if (!Known(r))
    {
        return Results.Unauthorized();
    }
    var order = body["order"];
    var data = new JsonObject
    {
        ["ACTION_DESCRIPTION"] = "Operacion denegada",
        ["STATUS"] = "Not Authorized",
        ["PURCHASE_NUMBER"] = order?["purchaseNumber"]?.ToString(),
        ["AMOUNT"] = order?["amount"]?.ToString(),
        ["CURRENCY"] = order?["currency"]?.ToString(),
        ["TRANSACTION_ID"] = order?["tokenId"]?.ToString()
    };
    return Results.Json(new JsonObject { ["errorCode"] = 400, ["errorMessage"] = "NOT AUTHORIZED", ["data"] = data }, statusCode: 400);
});

// No card form: the button posts a random transactionToken at once.
app.MapGet("/checkout.js", () => Results.Text("""
    (function () {
        var s = document.currentScript, f = s.closest('form'), b = document.createElement('button');
        b.type = 'button';
        b.textContent = 'Pagar S/ ' + s.dataset.amount;
        b.onclick = function () {
            var i = document.createElement('input'), r = crypto.getRandomValues(new Uint8Array(16));
            i.type = 'hidden';
            i.name = 'transactionToken';
            i.value = Array.from(r, function (x) { return x.toString(16).padStart(2, '0'); }).join('');
            f.appendChild(i);
            f.submit();
        };
        f.appendChild(b);
    })();
    """, "application/javascript"));

app.Run();
