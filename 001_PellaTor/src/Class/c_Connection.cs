using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;

namespace PellaTor.Class
{
    /// <summary>
    /// REST client of the service at c_Config.ApiUrl. Every call returns the service's envelope,
    /// or one with success=false when the call fails; never null. The constructor does no I/O,
    /// since it runs for every object the JSON reader creates.
    /// </summary>
    public class c_Connection
    {
        #region "Properties and Objets"

        static readonly HttpClient oClient = new HttpClient();

        #endregion

        #region "Events"

        public Task<c_JsonResult> Response_Get(string Method, List<c_KeyValue> Parameters, CancellationToken cancellationtoken = default(CancellationToken))
            => Response_Send(HttpMethod.Get, Method, Parameters, null, cancellationtoken);

        public Task<c_JsonResult> Response_Post(string Method, List<c_KeyValue> Parameters, CancellationToken cancellationtoken = default(CancellationToken))
            => Response_Send(HttpMethod.Post, Method, Parameters, null, cancellationtoken);

        public Task<c_JsonResult> Response_Put(string Method, List<c_KeyValue> Parameters, CancellationToken cancellationtoken = default(CancellationToken))
            => Response_Send(HttpMethod.Put, Method, Parameters, null, cancellationtoken);

        public Task<c_JsonResult> Response_Delete(string Method, List<c_KeyValue> Parameters, CancellationToken cancellationtoken = default(CancellationToken))
            => Response_Send(HttpMethod.Delete, Method, Parameters, null, cancellationtoken);

        public Task<c_JsonResult> Response_MultipartPost(string Method, List<c_KeyValue> Parameters, MediaFile File)
            => Response_Send(HttpMethod.Post, Method, Parameters, File, default(CancellationToken));

        /// <summary>
        /// Asks the directions service; its answer has no envelope. Null when the call fails.
        /// </summary>
        public async Task<RootObject> Response_Get_Directions(string Method, List<c_KeyValue> Parameters, CancellationToken cancellationtoken = default(CancellationToken))
        {
            try
            {
                string sJson = await oClient.GetStringAsync(c_Config.ApiGoogleDirections + Method + "?" + Query(Parameters));
                cancellationtoken.ThrowIfCancellationRequested();
                return JsonConvert.DeserializeObject<RootObject>(sJson);
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region "Functions"

        /// <summary>
        /// GET and DELETE send the parameters as the query string, the others as a form body, or
        /// as multipart when a file goes with them. The stored user token goes in the header
        /// named by c_Config.ApiKey.
        /// </summary>
        async Task<c_JsonResult> Response_Send(HttpMethod Verb, string Method, List<c_KeyValue> Parameters, MediaFile File, CancellationToken cancellationtoken)
        {
            try
            {
                Parameters = Parameters ?? new List<c_KeyValue>();
                bool bQuery = Verb == HttpMethod.Get || Verb == HttpMethod.Delete;
                HttpRequestMessage oRequest = new HttpRequestMessage(Verb, c_Config.ApiUrl + Method + (bQuery && Parameters.Count > 0 ? "?" + Query(Parameters) : ""));
                oRequest.Headers.TryAddWithoutValidation(c_Config.ApiKey, new c_User().Local_GetValue(e_User.Token));

                if (File != null)
                {
                    MultipartFormDataContent oContent = new MultipartFormDataContent();
                    foreach (c_KeyValue item in Parameters)
                        oContent.Add(new StringContent(item.Value ?? ""), item.Key);
                    oContent.Add(new StreamContent(File.GetStream()), "File", System.IO.Path.GetFileName(File.Path));
                    oRequest.Content = oContent;
                }
                else if (!bQuery)
                {
                    oRequest.Content = new FormUrlEncodedContent(Parameters.Select(item => new KeyValuePair<string, string>(item.Key, item.Value ?? "")));
                }

                HttpResponseMessage oResponse = await oClient.SendAsync(oRequest, cancellationtoken);
                c_JsonResult oResult = JsonConvert.DeserializeObject<c_JsonResult>(await oResponse.Content.ReadAsStringAsync());

                return oResult ?? new c_JsonResult() { code = (int)oResponse.StatusCode, success = false };
            }
            catch (Exception ex)
            {
                return new c_JsonResult() { code = 0, success = false, message = ex.Message };
            }
        }

        static string Query(List<c_KeyValue> Parameters)
            => string.Join("&", (Parameters ?? new List<c_KeyValue>()).Select(item => Uri.EscapeDataString(item.Key) + "=" + Uri.EscapeDataString(item.Value ?? "")));

        #endregion
    }
}
