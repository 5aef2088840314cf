/*
 * Wraps HTTP calls to a barcode web API and a separate version endpoint, keeping one API key that
 * most requests put in the URL path. The key starts as the constructor argument, or Guid.Empty
 * when that is null, and GetKeyAsync replaces it. Template sync works in pairs: a Check method
 * compares the newest local template date from IDbService with the server's. A Get method then
 * pulls the server count and downloads pages, sending the first page to an Update call and later
 * pages to Append calls. Only PostCodesAsync catches exceptions; the other calls let HTTP and JSON
 * errors propagate.
 */
using TaldeLio.Core.DTOs;
using TaldeLio.Core.Model;
using TaldeLio.Core.Services.Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace TaldeLio.Core.Services
{
    public class RestService : IRestService
    {
        /// <summary>
        /// One client per instance; every call passes a full absolute URL, so BaseAddress is not
        /// what builds the request URL.
        /// </summary>
        HttpClient _client;
        const string _baseUrl = "http://api.barcode-store.example/BarcodeApi/";
        const string _versionUrl = "http://api.barcode-store.example/ApkFileApi/";
        /// <summary>
        /// Sent with most requests and returned by ReturnApiKey; it stays Guid.Empty until a key is
        /// supplied.
        /// </summary>
        private Guid _key;
        private readonly IDbService _dbService;

        public RestService(Guid? key, IDbService dbService)
        {
            _dbService = dbService;
            if (key is null)
            {
                _key = Guid.Empty;
            }
            else
            {
                _key = (Guid)key;
            }
            // A response body larger than 256000 bytes fails to buffer and throws instead of
            // returning.
            _client = new HttpClient
            {
                BaseAddress = new Uri(_baseUrl),
                MaxResponseContentBufferSize = 256000
            };
        }

        public async Task<bool> PostCodesAsync(List<List<BarcodeDto>> codes)
        {
            // The whole nested list becomes one JSON string, sent as a form field beside the key
            // in a url-encoded body.
            string json = JsonConvert.SerializeObject(codes);
            List<KeyValuePair<string, string>> keyPairList = new List<KeyValuePair<string, string>>
                {
                     new KeyValuePair<string,string>("key",_key.ToString() ),
                     new KeyValuePair<string,string>("barcodes",json )
                };
            FormUrlEncodedContent content = new FormUrlEncodedContent(keyPairList);

            // Any exception and any non-success status both yield false.
            try
            {
                HttpResponseMessage response = await _client.PostAsync(_baseUrl + "AddBarcodes", content);
                return response.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> VerifyAsync(string email, string password)
        {
            // Each part is escaped so characters such as / or ? stay inside their own path
            // segment; the body must be JSON true or false.
            string result = await Get("VerifyKey/" + Uri.EscapeDataString(email) + "/" + Uri.EscapeDataString(password));
            return JsonConvert.DeserializeObject<bool>(result);
        }

        public async Task<bool> RegisterAsync(string name, string email, string password)
        {
            string result = await Get("Register/" + Uri.EscapeDataString(name) + "/" + Uri.EscapeDataString(email) + "/" + Uri.EscapeDataString(password));
            return JsonConvert.DeserializeObject<bool>(result);
        }

        /// <summary>
        /// The Guid formats as hex digits and hyphens, so the path needs no escaping.
        /// </summary>
        public async Task<bool> VerifyAsync(Guid key)
        {
            string result = await Get("VerifyKey/" + key);
            return JsonConvert.DeserializeObject<bool>(result);
        }

        public async Task<Guid?> GetKeyAsync(string email, string password)
        {
            string result = await Get("GetKey/" + Uri.EscapeDataString(email) + "/" + Uri.EscapeDataString(password));
            // On a successful parse the key also replaces _key, so every later call uses it; a
            // failed parse returns null and leaves _key unchanged.
            if (Guid.TryParse(result, out Guid key))
            {
                _key = key;
                return _key;
            }
            return null;
        }

        public async Task<bool> CheckBarcodeTemplatesAsync()
        {
             DateTime latestBarcodeTemplateInPhoneDate = await _dbService.LatestBarcodeTemplateAsync();
            string responseString = await Get("GetLatestBarcodeTemplateDate/" + _key);
            DateTime latestBarcodeTemplateInWebApi = JsonConvert.DeserializeObject<DateTime>(responseString);
            // True only when the local date is strictly later; for example, local 10:00 against
            // server 09:00 gives true, and equal dates give false.
            return latestBarcodeTemplateInPhoneDate >latestBarcodeTemplateInWebApi;
        }

        public async Task<bool> GetBarcodeTemplatesAsync()
        {
            // offset grows by one per request rather than by size; offset++ sends the current
            // value and then increments it.
            int offset = 0;
            int size = 500;
            int currentCount = 0;
            string responseString = await Get("GetBarcodesCount/" + _key);
            int templatesCount = JsonConvert.DeserializeObject<int>(responseString);
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };
           
            // The first page is fetched before the loop because it goes to
            // UpdateBarcodeTemplateAsync, while every later page goes to
            // AppendBarcodeTemplateAsync.
            responseString = await Get("GetBarcodesWithOffset/" + _key + "/" + size + "/" + offset++);
            List<BarcodeList> barcodes = JsonConvert.DeserializeObject<List<BarcodeList>>(responseString, jsonSettings);
            // These values override whatever the server sent for Added and ApiKeyId.
            barcodes.ForEach(p => { p.Added = DateTime.Now; p.ApiKeyId = _key; });
            await _dbService.UpdateBarcodeTemplateAsync(barcodes);
            currentCount += barcodes.Count;
            // The loop ends when the rows received reach the server count or a page comes back
            // empty. For example, a count of 1200 takes pages of 500, 500 and 200 over three
            // requests.
            while(currentCount < templatesCount && barcodes.Count > 0)
            {
                responseString = await Get("GetBarcodesWithOffset/" + _key + "/" + size + "/" + offset++);
                barcodes = JsonConvert.DeserializeObject<List<BarcodeList>>(responseString, jsonSettings);
                barcodes.ForEach(p => { p.Added = DateTime.Now; p.ApiKeyId = _key; });
                // A failed append returns false at once; earlier batches are not undone here.
                if (! await _dbService.AppendBarcodeTemplateAsync(barcodes))
                {
                    return false;
                }
                currentCount += barcodes.Count;
            }
            return true;                     
        }

        public async Task<bool> CheckPartnerTemplatesAsync()
        {
            DateTime latestPartnerTemplateInPhoneDate = await _dbService.LatestPartnerTemplateAsync();
            string responseString = await Get("GetLatestPartnerTemplateDate/" + _key);
            DateTime latestPartnerTemplateInWebApi = JsonConvert.DeserializeObject<DateTime>(responseString);
            return latestPartnerTemplateInPhoneDate > latestPartnerTemplateInWebApi;
        }

        public async Task<bool> GetPartnerTemplatesAsync()
        {
            int offset = 0;
            int size = 500;
            int currentCount = 0;
            string responseString = await Get("GetPartnersCount/" + _key);
            int templatesCount = JsonConvert.DeserializeObject<int>(responseString);
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };
            responseString = await Get("GetPartnersWithOffset/" + _key + "/" + size + "/" + offset++);
            List<Partner> partners = JsonConvert.DeserializeObject<List<Partner>>(responseString, jsonSettings);
            // Besides the stamping done for barcodes, the server's Id is discarded by setting it
            // to 0.
            partners.ForEach(p => { p.Added = DateTime.Now; p.ApiKeyId=_key; p.Id = 0; });
            await _dbService.UpdatePartnerTemplateAsync(partners);
            currentCount += partners.Count;
            // Same paging and stop rules as the barcode loop, with offset 1, 2 and so on after the
            // first page.
            while (currentCount < templatesCount && partners.Count > 0)
            {
                responseString = await Get("GetPartnersWithOffset/" + _key + "/" + size + "/" + offset++);
                partners = JsonConvert.DeserializeObject<List<Partner>>(responseString, jsonSettings);
                partners.ForEach(p => { p.Added = DateTime.Now; p.ApiKeyId=_key; p.Id=0;});
                if (!await _dbService.AppendPartnerTemplateAsync(partners))
                {
                    return false;
                }
                currentCount += partners.Count;
            }
            return true;

        }

        public Guid ReturnApiKey()
        {
            return _key;
        }

        public async Task<bool> CheckForNewVersion(string current)
        {
            string result = await GetVersion("GetLatestVersion");
            // Any difference in the raw body, including whitespace or JSON quotes, counts as a new
            // version; current must not be null.
            return ! current.Equals(result);
        }

        public async Task<string> GetNewApkUrlAsync()
        {
            // Returns the response body unparsed.
            return await GetVersion("GetLatestApk");
        }

        private async Task<string> GetVersion(string uri)
        {
            // Same as Get, but against the version endpoint.
            HttpResponseMessage response = await _client.GetAsync(_versionUrl + uri).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        private async Task<string> Get(string uri)
        {
            // ConfigureAwait(false) lets the rest of the method run without the caller's context;
            // EnsureSuccessStatusCode throws HttpRequestException on any non-2xx status.
            HttpResponseMessage response = await _client.GetAsync(_baseUrl + uri).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }
    }
}
