/*
 * Builds RestSharp requests against the service's api path, runs them with one delayed retry on
 * two specific receive failures, and turns the JSON body into a typed result. Callers use
 * CreateRequest first, then ExecuteRequest on the handler, then GetResponseContent on the
 * response. Errors go to the caller's processError delegate together with the name of the calling
 * member, and the calls do not throw them.
 */
using RestSharp;
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Shared_Logik.Models;

namespace Shared_Logik.Models
{
    public class RequestHandler
    {
        public RestClient Client { get; set; }

        public RestRequest Request { get; set; }

        /// <summary>
        /// Appends "api/" to serviceUrl as given, so "X/" becomes "X/api/" and a base without a
        /// trailing slash runs into the segment. A timeout of 0 or less keeps the client's default.
        /// The bearer header is added only when addBearerToken is true, with the token inserted as
        /// given.
        /// </summary>
        public static RequestHandler CreateRequest(string serviceUrl, string ressource, Method httpMethod, bool addBearerToken, string signInToken, int timeout = 0, int readWriteTimeout = 0)
        {
            var restClient = new RestClient(string.Format("{0}api/", serviceUrl));
            var restRequest = new RestRequest(ressource, httpMethod);

            if (timeout > 0)
                restClient.Timeout = timeout;

            if (readWriteTimeout > 0)
                restClient.ReadWriteTimeout = readWriteTimeout;

            if (addBearerToken)
                restRequest.AddHeader("Authorization", string.Format("Bearer {0}", signInToken));

            return new RequestHandler
            {
                Client = restClient,
                Request = restRequest
            };
        }

        /// <summary>
        /// Führt einen Restaufruf aus, wobei der http-Statuscode auf 200 überprüft wird. Bei einem Serverfehler wird
        /// der Aufruf genau einmal wiederholt.
        /// </summary>
        /// <param name="handler">Der RequestHandler</param>
        /// <param name="processError">Die Funktion, um eventuelle Ausnahmen zu enkapsulieren und weiterzuleiten.</param>
        /// <param name="caller">Der Aufrufer der Funktion. Muss leer gelassen werden.</param>
        /// <returns>Liefert die Antwort an den Aufrufer zurück.</returns>
        public static IRestResponse ExecuteRequest(RequestHandler handler, Action<Exception, string> processError, [CallerMemberName] string caller = "")
        {
            var response = handler.Client.Execute(handler.Request);

            // A 200 response returns at once without any error report.
            if (response.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                return response;

            // The exception's message comes first, and the response's ErrorMessage is used only
            // when that message is null or empty.
            var errorMessage = response.ErrorException?.Message;
            if (String.IsNullOrEmpty(errorMessage))
                errorMessage = response.ErrorMessage;

            // Only these two exact receive-failure messages lead to a second attempt. Every other
            // non-200 response is returned as it is, without calling processError.
            if (!String.IsNullOrEmpty(errorMessage) && (Equals(errorMessage, "Error getting response stream (ReadDone1): ReceiveFailure") ||
                Equals(errorMessage, "Error getting response stream (ReadDone2): ReceiveFailure")))
            {
                // Reports the first failure before the retry, using the response body as the
                // message when there is no exception.
                processError(response.ErrorException ?? new Exception(response.Content), caller);
                System.Threading.Thread.Sleep(1000);
                // The second response is returned whatever its status, so callers still need to
                // check it.
                response = handler.Client.Execute(handler.Request);
            }

            return response;
        }

        /// <summary>
        /// An empty body and the text "null" in any letter case both yield default(T), and so does
        /// a deserialization error after it is passed to processError. Callers therefore cannot
        /// tell an empty result from a body that failed to parse.
        /// </summary>
        public static T GetResponseContent<T>(IRestResponse response, Action<Exception, string> processError, [CallerMemberName] string caller = "")
        {
            if (string.IsNullOrEmpty(response.Content) || Equals(response.Content.ToLower(), "null"))
                return default(T);

            try
            {
                return JsonConvert.DeserializeObject<T>(response.Content);
            }
            catch (Exception ex)
            {
                processError(ex, caller);
                return default(T);
            }
        }
    }
}
