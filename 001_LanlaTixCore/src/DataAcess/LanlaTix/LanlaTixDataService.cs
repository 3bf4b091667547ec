/*
 * Talks to the back-end API through one HttpClient. Login posts the credentials and maps the
 * answer's status to a LanlaTixAuth value; on success it stores the token in Preferences, and the
 * video calls read that token back as a Bearer header. Every request goes through Send, which
 * turns network failures and error statuses into AccessDataException through the injected error
 * manager and leaves caller cancellation as it is. CanRefresh and Logout only read or clear the
 * stored token, so the session outlives this object and is seen by any instance in the app.
 */
using LanlaTix.Core.DataAcess.LanlaTix.Contracts;
using LanlaTix.Core.DataAcess.LanlaTix.Models;
using LanlaTix.Core.Services.Contracts;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xmf2.Commons.ErrorManagers;
using Xmf2.Commons.MvxExtends.ErrorManagers;

namespace LanlaTix.Core.DataAcess.LanlaTix
{
    /// <summary>
    /// Talks to the LanlaTix back end over HTTP/JSON. The address comes from the environment
    /// variable LANLATIX_API_URL; the session token is kept in Preferences across launches.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class LanlaTixDataService : ILanlaTixDataService
    {
        private const string API_URL_VARIABLE = "LANLATIX_API_URL";
        private const string DEFAULT_API_URL = "http://localhost:5080/";
        private const string SESSION_TOKEN = "lanlatix_session_token";

        /// <summary>
        /// Web defaults write camelCase names and read names case-insensitively, so a JSON "status"
        /// fills LoginAnswer.Status and LoginRequest goes out as {"email":…,"password":…}.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);

        private readonly HttpClient _client;
        private readonly IHttpErrorManager _httpErrorManager;

        public LanlaTixDataService(IHttpHandlerFactory handlerFactory, IHttpErrorManager httpErrorManager)
        {
            _httpErrorManager = httpErrorManager;
            var url = Environment.GetEnvironmentVariable(API_URL_VARIABLE);
            _client = new HttpClient(handlerFactory.CreateHandler())
            {
                BaseAddress = new Uri(string.IsNullOrWhiteSpace(url) ? DEFAULT_API_URL : url),
                Timeout = TimeSpan.FromSeconds(30)
            };
        }

        /// <summary>
        /// A failed call throws an AccessDataException; an answer the app does not understand gives
        /// UndefinedError. Only a successful sign-in keeps a session.
        /// </summary>
        public async Task<LanlaTixAuth> Login(string login, string password, CancellationToken ct)
        {
            var body = JsonSerializer.Serialize(new LoginRequest { Email = login, Password = password }, JsonOptions);
            // Sent without a session header. A non-success status throws before parsing, so
            // InvalidAuth and NoOrders only come from the status field of a successful HTTP
            // answer.
            var json = await Send(HttpMethod.Post, "api/login", body, false, ct);

            LoginAnswer answer;
            try
            {
                // A body of JSON null gives a null answer, and the switch below then falls to
                // UndefinedError.
                answer = JsonSerializer.Deserialize<LoginAnswer>(json, JsonOptions);
            }
            catch (JsonException)
            {
                return LanlaTixAuth.UndefinedError;
            }

            // Statuses are compared case-sensitively, so "Connected" gives UndefinedError.
            switch (answer?.Status)
            {
                // "connected" with a null or empty token also falls to UndefinedError. A later
                // success overwrites the stored token, and a failed sign-in leaves any earlier
                // token in place.
                case "connected" when !string.IsNullOrEmpty(answer.Token):
                    Preferences.Set(SESSION_TOKEN, answer.Token);
                    return LanlaTixAuth.Connected;
                case "invalid":
                    return LanlaTixAuth.InvalidAuth;
                case "no_orders":
                    return LanlaTixAuth.NoOrders;
                default:
                    return LanlaTixAuth.UndefinedError;
            }
        }

        public bool CanRefresh()
        {
            // Only checks that a token is stored, not that the server still accepts it.
            return !string.IsNullOrEmpty(Preferences.Get(SESSION_TOKEN, null));
        }

        public void Logout()
        {
            // Only the local token is removed; no request is sent.
            Preferences.Remove(SESSION_TOKEN);
        }

        public async Task<List<VideoData>> GetVideos(CancellationToken ct)
        {
            var json = await Send(HttpMethod.Get, "api/videos", null, true, ct);
            // A JSON null body gives null rather than an empty list. Malformed JSON throws a
            // JsonException here, outside Send, so it is not turned into an AccessDataException.
            return JsonSerializer.Deserialize<List<VideoData>>(json, JsonOptions);
        }

        public async Task<ContentVideoData> GetVideosAndSubtitles(string mediaKey, CancellationToken ct)
        {
            // A null key becomes an empty segment, giving "api/videos//content". Escaping keeps a
            // key inside one segment: "a/b" becomes "api/videos/a%2Fb/content".
            var json = await Send(HttpMethod.Get, $"api/videos/{Uri.EscapeDataString(mediaKey ?? string.Empty)}/content", null, true, ct);
            return JsonSerializer.Deserialize<ContentVideoData>(json, JsonOptions);
        }

        /// <summary>
        /// Returns the body of a successful answer. No connection, a time-out or an error status
        /// becomes the matching AccessDataException; a cancellation asked by the caller stays one.
        /// </summary>
        private async Task<string> Send(HttpMethod method, string path, string jsonBody, bool withSession, CancellationToken ct)
        {
            try
            {
                using (var request = new HttpRequestMessage(method, path))
                {
                    if (jsonBody != null)
                    {
                        request.Content = new StringContent(jsonBody, Encoding.UTF8, "application/json");
                    }
                    if (withSession)
                    {
                        // With no stored token the header carries the scheme alone.
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Preferences.Get(SESSION_TOKEN, null));
                    }

                    using (var response = await _client.SendAsync(request, ct))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            // When this returns an AccessDataException, the catch filter below
                            // lets it pass without wrapping it again.
                            throw _httpErrorManager.ToAccessDataException(response.StatusCode);
                        }
                        return await response.Content.ReadAsStringAsync(ct);
                    }
                }
            }
            catch (Exception ex) when (!(ex is AccessDataException) && !ct.IsCancellationRequested)
            {
                // Reached for connection errors and other failures. If the caller's token was
                // cancelled, the filter is false and the cancellation exception propagates
                // unchanged. A time-out from the 30-second client Timeout also throws a
                // cancellation exception, but ct is not cancelled, so it is wrapped here.
                throw _httpErrorManager.ToAccessDataException(ex);
            }
        }

        /// <summary>
        /// Serialized as the body of api/login.
        /// </summary>
        private class LoginRequest
        {
            public string Email { get; set; }
            public string Password { get; set; }
        }

        /// <summary>
        /// Read from the api/login answer; either property stays null when the JSON lacks it.
        /// </summary>
        private class LoginAnswer
        {
            public string Status { get; set; }
            public string Token { get; set; }
        }
    }
}
