/*
 * Sends JSON requests to the configured base URL with the stored bearer token and turns responses
 * into typed models. Every call builds a fresh HttpClient whose Authorization header comes from
 * the token in SecureStorage. ProcessRequest retries cancelled or timed-out requests. When
 * GetResponseContent reports a 401 as UnauthorizedAccessException, ProcessRequest re-initialises
 * AuthService, gets a new token silently, stores it and rebuilds the client before trying again.
 * ConfigurationService.Init must have set BaseUrl before any request, since the client's base
 * address is built from it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LormeDor.Common;
using Microsoft.Identity.Client;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace LormeDor.Services
{
    public class BaseApiService
    {
        protected IConfigurationService ConfigurationService;
        protected IAuthService AuthService;

        public BaseApiService(IConfigurationService configurationService, IAuthService authService)
        {
            ConfigurationService = configurationService;
            AuthService = authService;
        }

        /// <summary>
        /// When no token is stored, the client is returned without an Authorization header, so the
        /// request goes out without credentials.
        /// </summary>
        private async Task<HttpClient> GetHttpClientAsync(bool fileUpload = false)
        {
            HttpClient httpClient = new HttpClient
            {
                BaseAddress = new Uri(ConfigurationService.BaseUrl)
            };

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            var token = await GetToken();
            if (!string.IsNullOrEmpty(token))
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            return httpClient;
        }

        /// <summary>
        /// Reads the bearer token saved under Keys.Token, the same key ProcessRequest writes after
        /// a silent renewal.
        /// </summary>
        private Task<string> GetToken()
        {
            return Task.Run(async () =>
            {
                string returnString = "";
                var result = await SecureStorage.Default.GetAsync(Keys.Token);
                if (!string.IsNullOrEmpty(result))
                {
                    returnString = result;
                }
                return returnString;
            });
        }

        /// <summary>
        /// Posts the bytes as one multipart part named "file" with the given file name; unlike
        /// ProcessRequest it has no connectivity check, no retry and no cancellation, so a 401
        /// reaches the caller as UnauthorizedAccessException.
        /// </summary>
        public async Task<TResponseModel> UploadFile<TResponseModel>(string requestUrl, byte[] image,
            string fileName)
        {
            using var formContent = new MultipartFormDataContent();
            using var streamContent = new StreamContent(new MemoryStream(image));
            streamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
            {
                Name = "file",
                FileName = fileName
            };
            streamContent.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
            // A .png file is sent as image/png, any other picture as image/jpeg.
            if (Path.GetExtension(fileName).Equals(".png", StringComparison.OrdinalIgnoreCase))
                streamContent.Headers.ContentType = new MediaTypeHeaderValue("image/png");
            formContent.Add(streamContent);
            var httpClient = await GetHttpClientAsync(true);
            var response = await httpClient.PostAsync(requestUrl, formContent);
            return await GetResponseContent<TResponseModel>(response, CancellationToken.None);
        }

        /// <summary>
        /// Shorthand for calls without a body: it reuses the response type as the request type,
        /// which is why TResponseModel must be a class, and it passes a null body.
        /// </summary>
        public async Task<TResponseModel> ProcessRequest<TResponseModel>(string requestUrl,
            HttpMethod operationType, CancellationToken cancellationToken = default, bool formUrlEncoded = false,
            Action<HttpContent> fileDownloadCallback = null)
            where TResponseModel : class
        {
            return await ProcessRequest<TResponseModel, TResponseModel>(requestUrl, operationType, cancellationToken, default,
                false, formUrlEncoded, fileDownloadCallback);
        }

        public async Task<TResponseModel> ProcessRequest<TRequestEntity, TResponseModel>(string requestUrl,
            HttpMethod operationType, CancellationToken cancellationToken, TRequestEntity bodyEntity = null,
            bool fileUpload = false, bool formUrlEncoded = false, Action<HttpContent> fileDownloadCallback = null)
            where TRequestEntity : class
        {
            // The offline check happens once, before any attempt, so losing the network during the
            // retries surfaces as the HttpClient exception, which the general catch rethrows.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                throw new DeviceOfflineException();
            }

            try
            {
                var client = await GetHttpClientAsync(fileUpload);

                TResponseModel responseContent = default;

                var pageSuffix = string.Empty;
                var requestSucceed = false;
                // The loop runs while the count is at least zero, so there are up to four
                // attempts, made with 3, 2, 1 and 0 left.
                var attemptsCount = 3;

                HttpResponseMessage responseMessage = null;
                // If all four attempts are cancelled, the count reaches -1, the loop ends and the
                // method returns the default value instead of throwing.
                while (!requestSucceed && attemptsCount >= 0)
                {
                    try
                    {
                        if (operationType == HttpMethod.Get)
                        {
                            responseMessage =
                                await client.GetAsync(requestUrl + pageSuffix, cancellationToken);
                        }
                        else if (operationType == HttpMethod.Put)
                        {
                            var body = GetRequestBodyContent(bodyEntity, operationType);
                            responseMessage = await client.PutAsync(requestUrl, body, cancellationToken);
                        }
                        else if (operationType == HttpMethod.Post)
                        {
                            // Only POST honours formUrlEncoded; PUT, PATCH and DELETE always send
                            // JSON.
                            var body = GetRequestBodyContent(bodyEntity, operationType, fileUpload, formUrlEncoded);
                            responseMessage = await client.PostAsync(requestUrl, body, cancellationToken);
                        }
                        else if (operationType == HttpMethod.Patch)
                        {
                            var body = GetRequestBodyContent(bodyEntity, operationType);
                            responseMessage = await client.PatchAsync(requestUrl, body, cancellationToken);
                        }
                        else if (operationType == HttpMethod.Delete)
                        {
                            var request = new HttpRequestMessage(HttpMethod.Delete, requestUrl);
                            // DELETE goes through SendAsync because HttpClient has no DeleteAsync
                            // overload that takes a body; a null entity serializes to the JSON
                            // literal null.
                            request.Content = GetRequestBodyContent(bodyEntity, operationType);
                            responseMessage = await client.SendAsync(request, cancellationToken);
                        }
                        requestSucceed = true;
                        // A download callback receives the raw content before any status check,
                        // and the method then returns the default value rather than a model.
                        if (fileDownloadCallback != null)
                        {
                            fileDownloadCallback(responseMessage.Content);
                            return responseContent;
                        }

                        responseContent = await GetResponseContent<TResponseModel>(responseMessage, cancellationToken);

                        return responseContent;
                    }
                    catch (TaskCanceledException)
                    {
                        // TaskCanceledException also covers HttpClient timeouts; either kind of
                        // cancellation costs one attempt, and the same request is sent again.
                        attemptsCount--;
                    }
                    catch (OperationCanceledException)
                    {
                        attemptsCount--;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // Init rebuilds the MSAL client from the packaged settings before the
                        // silent call, which itself throws TokenExpiredException when no cached
                        // account can be refreshed.
                        await AuthService.Init();
                        
                        var result = await AuthService.AcquireTokenSilentAsync();
                       
                        // On the last attempt, with the count at 0, a 401 ends the loop with
                        // TokenExpiredException instead of another try.
                        if (result == null || attemptsCount == 0)
                        {
                            throw new TokenExpiredException();
                        }
                        // The new token is written to SecureStorage first because
                        // GetHttpClientAsync reads it from there when it builds the replacement
                        // client.
                        await SecureStorage.Default.SetAsync(Keys.Token, result.AccessToken);
                        client = await GetHttpClientAsync();
                        requestSucceed = false;
                        attemptsCount--;
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }

                return responseContent;
            }
            finally
            {
            }
        }

        private HttpContent GetRequestBodyContent<TModel>(TModel entity, HttpMethod operationType,
             bool fileUpload = false, bool formUrlEncoded = false) where TModel : class
        {
            // With formUrlEncoded the JSON is read back as a string dictionary, so the entity must
            // be flat: {"a":"1","b":"2"} becomes a=1&b=2.
            var httpBody = JsonConvert.SerializeObject(entity);
            if (formUrlEncoded)
            {
                Dictionary<string, string> dataDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(httpBody);
                return new FormUrlEncodedContent(dataDictionary);
            }
            return new StringContent(httpBody, Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Statuses other than 401 are not checked; their body is deserialized into TModel whatever
        /// the code.
        /// </summary>
        private async Task<TModel> GetResponseContent<TModel>(HttpResponseMessage response, CancellationToken cancellationToken)
        {
            // The status is checked before the body is read, so a 401 whose body is not JSON still
            // leads to the token renewal.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new UnauthorizedAccessException();
            }
            var responseContent = await response.Content.ReadAsStringAsync(cancellationToken);
            var jsonSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None
            };
            return JsonConvert.DeserializeObject<TModel>(responseContent, jsonSettings);
        }
    }
}
