/*
 * Serialises any object with Json.NET and attaches the text as the request body with content type
 * application/json.
 */
using Newtonsoft.Json;
using RestSharp;

namespace Shared_Logik.Services
{
    public static class RestRequestExtension
    {
        public static void AddNewtonsoftJsonBody(this RestRequest request, object model) 
        {
            string jsonText = JsonConvert.SerializeObject(model);

            request.AddParameter("application/json", jsonText, ParameterType.RequestBody);

        }
    }
}
