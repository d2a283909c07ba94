#region Using Directives

using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading.Tasks;
using TelmeNia.API.REST;

#endregion

namespace TelmeNia.API.SevDesk
{
    /// <summary>
    /// Client of the SevDesk accounting service: reads its contacts by category with the API token in the
    /// Authorization header. Routes below <see cref="BaseUri"/>: <c>ping</c> and
    /// <c>Contact?category=&amp;offset=&amp;limit=&amp;embed=</c>, answered as <c>{"objects":[...]}</c>.
    /// </summary>
    public class SevDeskClient : RestApiClient
    {
        #region Statics
        /// <summary>Stored with imported customers as the service they came from.</summary>
        public const string HandlerName = "SevDesk";
        /// <summary>The service's page a user opens from the settings (the app's own link for the service).</summary>
        public const string HandlerLicenseUri = "https://ref.example/sevdesk";

        static string baseUri = Environment.GetEnvironmentVariable("TELMENIA_SEVDESK_BASEURL") is { Length: > 0 } value ? value : "http://127.0.0.1:8765/sevdesk/v1";
        /// <summary>The service address: the environment variable TELMENIA_SEVDESK_BASEURL, else the stand-in server's default on this machine.</summary>
        public static string BaseUri
        {
            get => baseUri;
            set
            {
                baseUri = value;
                if (instance is not null) instance.ApiTargetPath = value;
            }
        }

        static SevDeskClient? instance;
        public static SevDeskClient Instance => instance ??= new();
        #endregion

        SecureString? token;

        public SevDeskClient()
        {
            ApiTargetPath = BaseUri;
            ServerName = HandlerName;
        }

        #region Methods
        /// <summary>Keeps a copy of the token; it is read as plain text only while a request is made.</summary>
        public void SetAccessToken(SecureString token)
        {
            this.token?.Dispose();
            this.token = token.Copy();
        }

        protected override void Authenticate(HttpRequestMessage request)
        {
            base.Authenticate(request);
            if (token is null) return;
            IntPtr plain = Marshal.SecureStringToGlobalAllocUnicode(token);
            try
            {
                request.Headers.TryAddWithoutValidation("Authorization", Marshal.PtrToStringUni(plain));
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(plain);
            }
        }

        /// <summary>
        /// Reads the contacts of a category from <paramref name="offset"/> on, <paramref name="limit"/> a request, with
        /// the related objects named in <paramref name="embed"/> (e.g. "addresses"), until a request brings fewer
        /// than <paramref name="limit"/> or <paramref name="maxRequests"/> were made (-1: no limit).
        /// A failed request ends the list (the failure is raised as Error).
        /// </summary>
        public async Task<List<SevDeskContact>> GetContactsAsync(SevDeskContactsType type, string[] embed, int offset, int limit, int maxRequests)
        {
            List<SevDeskContact> contacts = [];
            string embedded = embed?.Length > 0 ? $"&embed={string.Join(",", embed)}" : string.Empty;
            for (int made = 0; maxRequests < 0 || made < maxRequests; made++, offset += limit)
            {
                string? body = await GetStringAsync("Contact", $"category={(int)type}&offset={offset}&limit={limit}{embedded}").ConfigureAwait(false);
                if (body is null) break;
                List<SevDeskContact> found;
                try
                {
                    found = JsonConvert.DeserializeObject<SevDeskContacts>(body)?.Contacts ?? [];
                }
                catch (JsonException exc)
                {
                    OnError(exc);
                    break;
                }
                contacts.AddRange(found);
                if (found.Count == 0 || found.Count < limit) break;
            }
            return contacts;
        }
        #endregion
    }
}
