/*
 * Logs a user in against an account web service, with either an email and password or a token
 * obtained interactively through Microsoft.Identity.Client, and checks existing auth tokens. Each
 * call sends JSON by HTTP PUT to the service base address plus a suffix. A successful login body
 * is deserialized into LoginData. Failures return false or null and leave a message in LastError.
 * The application GUID and device name given to the constructor go into every login request.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using Newtonsoft.Json;

namespace AuthenticationLib
{
    /// <summary>
    /// Error body of a failed login; only message is read, by ErrorMessage.
    /// </summary>
    class LoginErrorData
    {
        public int result { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// Property names are lowercase so the serialized JSON keys match them exactly, since Json.NET
    /// keeps property names as written by default.
    /// </summary>
    class LoginRequestData
    {
        public string email { get; set; }
        public string password { get; set; }
        public string applicationGUID { get; set; }
        public string device { get; set; }
    }

    class RalnerenLoginRequestData
    {
        public string ralnerenToken { get; set; }
        public string applicationGUID { get; set; }
        public string device { get; set; }
    }

    /// <summary>
    /// Filled from a successful login response; any key missing from the JSON leaves its property
    /// null.
    /// </summary>
    public class LoginResponseData
    {
        public string authToken { get; set; }
        public string refreshToken { get; set; }
        public string accountGUID { get; set; }
        public string forename { get; set; }
        public string surname { get; set; }
    }

    public class VerifyResponseData
    {
        public string authToken { get; set; }
        public string applicationGUID { get; set; }
        public string accountGUID { get; set; }
    }

    public class RDSAuthentication
    {
        private static string ClientId = "00000000-0000-0000-0000-000000000000";
        private static string Tenant = "00000000-0000-0000-0000-000000000000";
        /// <summary>
        /// Read once, when the class is first used, so setting CONNECTED_FLEET_ACCOUNT_URL later
        /// has no effect. Suffixes such as email are appended directly, so the base must end with a
        /// slash.
        /// </summary>
        private static string AccountService = Environment.GetEnvironmentVariable("CONNECTED_FLEET_ACCOUNT_URL") ?? "https://connected.fleet-services.example/api/account/v1/login/";

        public IPublicClientApplication PublicClientApp;

        
        private LoginResponseData loginData;
        public LoginResponseData LoginData
        {
            get { return loginData; }
        }

        private string applicationGUID;
        private string device;

        /// <summary>
        /// Set only on failure and never cleared, so after a success it may still hold an earlier
        /// message.
        /// </summary>
        public string LastError { get; set; }

        public RDSAuthentication(string applicationGUID, string device)
        {
            // Builds the client that AuthenticateRalneren uses for interactive sign-in against the
            // Tenant authority in the public cloud, returning to a local redirect on port 3000.
            PublicClientApp = PublicClientApplicationBuilder.Create(ClientId)
                .WithRedirectUri("http://localhost:3000")
                .WithAuthority(AzureCloudInstance.AzurePublic, Tenant)
                .Build();
            this.applicationGUID = applicationGUID;
            this.device = device;
        }

        public async Task<VerifyResponseData> VerifyToken(string authToken)
        {
            try
            {
                HttpClient client = new HttpClient();
                HttpResponseMessage response = await client.PutAsync(AccountService + "validate", new StringContent(@"{ ""authToken"": """ + authToken + @""" }", Encoding.UTF8, "application/json"));
                // Only 200 OK counts: a 204, for example, yields null with LastError set to
                // "Server returned Status NoContent".
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<VerifyResponseData>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    LastError = "Server returned Status " + response.StatusCode.ToString();
                }
            }
            catch (Exception e)
            {
                // Network and JSON errors both end here, so the method returns null rather than
                // throwing.
                LastError = e.Message;
            }
            return null;
        }

        public async Task<bool> AuthenticateEmail(string email, string password)
        {
            // Cleared first so that a failed attempt leaves LoginData null and the result false.
            loginData = null;
            var request = (HttpWebRequest)WebRequest.Create(AccountService + "email");
            request.Method = "PUT";
            request.ContentType = "application/json";

            var data = new LoginRequestData {
                email = email,
                password = password,
                applicationGUID = applicationGUID,
                device = device
            };
            
            // Written as UTF-8 without a byte order mark. Writing happens outside the try, so
            // connection errors here propagate to the caller instead of setting LastError.
            var requestStream = new StreamWriter(request.GetRequestStream(), new UTF8Encoding(false));
            requestStream.Write(JsonConvert.SerializeObject(data));
            requestStream.Close();

            try
            {
                string response;
                using (var webResponse = request.GetResponse())
                    response = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
                // Only WebException is caught, so a malformed JSON body throws out to the caller.
                // A body of null deserializes to null, which returns false without setting
                // LastError.
                loginData = JsonConvert.DeserializeObject<LoginResponseData>(response);
            }
            catch (WebException e)
            {
                Console.WriteLine(e.Message);
                LastError = ErrorMessage(e);
            }

            // True exactly when a response body was deserialized into LoginData.
            return loginData != null;
        }

        public async Task<bool> AuthenticateRalneren()
        {
            loginData = null;
            try
            {
                // Call Ralneren identity server to request bearer token.
                AuthenticationResult result = await PublicClientApp.AcquireTokenInteractive(null).ExecuteAsync();

                // Call RDS server to authenticate with Ralneren bearer token.
                var request = (HttpWebRequest)WebRequest.Create(AccountService + "ralneren");
                request.Method = "PUT";
                request.ContentType = "application/json";

                var data = new RalnerenLoginRequestData {
                    ralnerenToken = result.AccessToken,
                    applicationGUID = applicationGUID,
                    device = device,
                };
                
                // Unlike AuthenticateEmail, the request is written inside the outer try, so
                // connection errors here reach the outer catch and set LastError to the
                // exception's message.
                var requestStream = new StreamWriter(request.GetRequestStream(), new UTF8Encoding(false));
                requestStream.Write(JsonConvert.SerializeObject(data));
                requestStream.Close();

                try
                {
                    string response;
                    using (var webResponse = request.GetResponse())
                        response = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
                    loginData = JsonConvert.DeserializeObject<LoginResponseData>(response);
                }
                catch (WebException e)
                {
                    Console.WriteLine(e.Message);
                    LastError = ErrorMessage(e);
                }
            }
            catch (Exception e)
            {
                // Catches a cancelled or failed interactive sign-in, and any non-web error from
                // the exchange such as a malformed body; loginData then stays null.
                LastError = e.Message;
            }

            return loginData != null;
        }

        /// <summary>
        /// The message of a failed login's response body.
        /// </summary>
        private static string ErrorMessage(WebException e)
        {
            try
            {
                // e.Response is null when no response arrived (DNS, timeout); the message is then
                // the WebException's own.
                LoginErrorData error = JsonConvert.DeserializeObject<LoginErrorData>(new StreamReader(e.Response.GetResponseStream()).ReadToEnd());
                // A JSON body without a message key gives null here.
                return error.message;
            }
            catch (Exception error)
            {
                // With no response, the WebException's own message is returned. Otherwise the body
                // could not be read or parsed, for example plain text or a JSON null, and the
                // message of that failure is returned.
                return e.Response == null ? e.Message : error.Message;
            }
        }
    }
}
