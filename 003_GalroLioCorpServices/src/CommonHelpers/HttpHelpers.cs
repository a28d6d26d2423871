using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;

namespace GalroLio.CommonHelpers
{
    public static class HttpHelpers
    {
        /// <summary>
        /// Sends a request without a body; true when the server answers with a success status.
        /// </summary>
        public static bool SendHttpRequest(this string url, HttpMethod method, out HttpStatusCode? statusCode, out string response)
        {
            statusCode = null;
            try
            {
                using (var client = new HttpClient())
                using (var answer = client.SendAsync(new HttpRequestMessage(method, url)).Result)
                {
                    statusCode = answer.StatusCode;
                    response = answer.Content.ReadAsStringAsync().Result;
                    return answer.IsSuccessStatusCode;
                }
            }
            catch (Exception ex)
            {
                response = ex.GetBaseException().Message;
                return false;
            }
        }
    }

    /// <summary>
    /// Reads a JSON text into an object by its public properties.
    /// </summary>
    public static class DataContractDeserialization<T>
    {
        public static T Deserialize(string source, IEnumerable<JsonConverter> converters, bool ignoreMissingMembers)
        {
            var settings = new JsonSerializerSettings
            {
                MissingMemberHandling = ignoreMissingMembers ? MissingMemberHandling.Ignore : MissingMemberHandling.Error
            };
            if (converters != null)
                settings.Converters = new List<JsonConverter>(converters);
            return JsonConvert.DeserializeObject<T>(source, settings);
        }
    }
}
