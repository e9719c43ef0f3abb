// A stand-in for the app's sign-in backend, not the real service. Users, codes and tokens live in
// memory only. In place of an SMS, each one-time code is printed on the console as one line:
// "OTP <phone> <code>".
// Start: dotnet run --project stubs/PeekSentry.AuthStub.csproj -- --urls http://127.0.0.1:5080
using System.Collections.Concurrent;
using System.Security.Cryptography;

const int CodeLifetimeSeconds = 300;
var users = new ConcurrentDictionary<string, User>();
var codes = new ConcurrentDictionary<string, (string Code, DateTime Expires)>();
var tokens = new ConcurrentDictionary<string, string>();

var builder = WebApplication.CreateBuilder(args);
// Keeps the per-request log quiet so the code lines stand out.
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();

app.MapPost("/auth/send-code", (AuthRequest request) =>
{
    var code = RandomNumberGenerator.GetInt32(1_000_000).ToString("D6");
    codes[request.Phone] = (code, DateTime.UtcNow.AddSeconds(CodeLifetimeSeconds));
    Console.WriteLine($"OTP {request.Phone} {code}");
    return Results.Ok(new { ExpiresInSeconds = CodeLifetimeSeconds });
});

// A code is good once. A code-login backend makes the account on the first login, so this does too.
app.MapPost("/auth/login", (AuthRequest request) =>
    codes.TryGetValue(request.Phone, out var sent) && sent.Code == request.Code && sent.Expires > DateTime.UtcNow
    && codes.TryRemove(new(request.Phone, sent))
        ? SignIn(users.GetOrAdd(request.Phone, NewUser))
        : Fail(401, "Wrong or expired code"));

// Login here is by code only, so the password is required but not kept.
app.MapPost("/auth/register", (AuthRequest request) =>
    string.IsNullOrEmpty(request.Password) ? Fail(400, "Password required")
    : users.TryAdd(request.Phone, NewUser(request.Phone)) ? SignIn(users[request.Phone])
    : Fail(409, "This phone number already has an account"));

app.MapPost("/auth/logout", (HttpRequest request) =>
{
    tokens.TryRemove(request.Headers.Authorization.ToString().Replace("Bearer ", ""), out _);
    return Results.NoContent();
});

app.Run();

IResult SignIn(User user)
{
    var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
    tokens[token] = user.UserId;
    return Results.Ok(new { user.UserId, user.PhoneNumber, user.DisplayName, AccessToken = token });
}

static IResult Fail(int status, string message) => Results.Json(new { message }, statusCode: status);

static User NewUser(string phone) => new(Guid.NewGuid().ToString("N"), phone, phone);

record AuthRequest(string Phone = "", string? Code = null, string? Password = null);

record User(string UserId, string PhoneNumber, string DisplayName);
