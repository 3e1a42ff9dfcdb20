// Stands in for the account sign-in service (https://connected.fleet-services.example/api/account/v1/login/...):
// signs in the accounts listed in data/accounts.csv and remembers the tokens it issues, in memory.
using System.Collections.Concurrent;
using System.Security.Cryptography;

record Account(string Email, string Password, string AccountGUID, string Forename, string Surname);

record Session(string ApplicationGUID, Account Account);

record LoginRequest(string email, string password, string applicationGUID, string device);

record RalnerenLoginRequest(string ralnerenToken, string applicationGUID, string device);

record ValidateRequest(string authToken);

class AccountService
{
    readonly List<Account> accounts;
    readonly ConcurrentDictionary<string, Session> sessions = new ConcurrentDictionary<string, Session>();

    public AccountService(string folder)
    {
        accounts = File.ReadLines(Path.Combine(folder, "accounts.csv")).Skip(1).Where(l => l.Trim() != "")
            .Select(l => l.Split(';')).Select(f => new Account(f[0], f[1], f[2], f[3], f[4])).ToList();
    }

    /// <summary>True for an "Authorization: Bearer TOKEN" header holding a token signed in here.</summary>
    public bool IsSignedIn(string authorization) =>
        authorization != null && authorization.StartsWith("Bearer ") && sessions.ContainsKey(authorization.Substring(7).Trim());

    public void Map(WebApplication app)
    {
        var login = app.MapGroup("/api/account/v1/login");
        login.MapPut("email", (LoginRequest r) =>
        {
            if (r == null || string.IsNullOrEmpty(r.email) || string.IsNullOrEmpty(r.password) || string.IsNullOrEmpty(r.applicationGUID) || string.IsNullOrEmpty(r.device))
                return Fail(1, "email, password, applicationGUID and device are required");
            Account account = Find(r.email);
            if (account == null)
                return Fail(2, "unknown email");
            if (account.Password != r.password)
                return Fail(3, "wrong password");
            return SignIn(account, r.applicationGUID);
        });
        login.MapPut("ralneren", (RalnerenLoginRequest r) =>
            Fail(4, "Ralneren tokens cannot be checked here: the identity service's keys are not at hand"));
        login.MapPut("validate", (ValidateRequest r) =>
        {
            if (r == null || string.IsNullOrEmpty(r.authToken) || !sessions.TryGetValue(r.authToken, out Session session))
                return Fail(5, "invalid token");
            return Results.Ok(new { r.authToken, applicationGUID = session.ApplicationGUID, accountGUID = session.Account.AccountGUID });
        });
    }

    Account Find(string email) => accounts.Find(a => a.Email.Equals(email, StringComparison.OrdinalIgnoreCase));

    IResult SignIn(Account account, string applicationGUID)
    {
        string authToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
        sessions[authToken] = new Session(applicationGUID, account);
        return Results.Ok(new
        {
            authToken, refreshToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)),
            accountGUID = account.AccountGUID, forename = account.Forename, surname = account.Surname
        });
    }

    static IResult Fail(int result, string message) => Results.Json(new { result, message }, statusCode: 401);
}
