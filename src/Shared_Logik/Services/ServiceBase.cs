/*
 * Base for REST client services that pair a remote API with a local SQLite store. InitRepositories
 * must run first, because the user, sync-timestamp and settings repositories it creates back the
 * signed-in user, the request tokens and the stored settings. Requests are built through
 * CreateRequest, sent by RequestHandler and checked with ProcessRestAPIResponse. On failure that
 * method records the error in _lastError, optionally shows it through ShowError and posts an
 * ErrorModel to the AppFehler resource. Sync checks compare server timestamps per data key with
 * locally stored ones to decide which data sets need refreshing.
 */
using Newtonsoft.Json;
using RestSharp;
using Shared_Logik.Data;
using Shared_Logik.Interfaces;
using Shared_Logik.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Shared_Logik.Services
{
    public abstract class ServiceBase : IServiceBase
    {
        /// <summary>
        /// These stay null until InitRepositories runs, and every member that reads the user, sync
        /// times or settings depends on them.
        /// </summary>
        private UserModelRepository _repositoryUser;
        private METASynchronisierungenRepository _repositoryDataSync;
        private EinstellungenRepository _repositoryEinstellungen;
        /// <summary>
        /// The base URL and both timeouts are fixed at construction and passed to every request
        /// built by CreateRequest.
        /// </summary>
        private readonly string _serviceUrl = string.Empty;
        private readonly int _timeout = 0;
        private readonly int _readWriteTimeout = 0;
        /// <summary>
        /// Holds the last failure and its HTTP status, set by ProcessRestAPIResponse and by derived
        /// classes, and read back through LastError.
        /// </summary>
        protected Exception _lastError;
        protected System.Net.HttpStatusCode _lastErrorStatusCode;

        public ServiceBase(string serviceUrl, int timeout, int readWriteTimeout)
        {
            _serviceUrl = serviceUrl;
            _timeout = timeout;
            _readWriteTimeout = readWriteTimeout;
        }

        public DateTime DateTimeNow
        {
            // Rebuilds the current local wall-clock time from today's date plus the time of day
            // with Kind Unspecified; at 14:30 local it yields today 14:30 without a local or UTC
            // marker.
            get { return new DateTime(DateTime.Today.Ticks, DateTimeKind.Unspecified).AddTicks(DateTime.Now.TimeOfDay.Ticks); }
        }

        public Action<string> ShowError { get; set; }

        /// <summary>
        /// Returns the employee id of the stored user, or -1 when nobody is signed in; ProcessError
        /// stamps error reports with this value.
        /// </summary>
        public int MitarbeiterId
        {
            get
            {
                var user = GetUser();
                if (user != null)
                    return user.MitarbeiterId;
                return -1;
            }
        }

        public string Mitarbeiter
        {
            get
            {
                var user = GetUser();
                if (user != null)
                    return $"{user.Vorname} {user.Nachname}";
                return null;
            }
        }

        /// <summary>
        /// Signed in only means a user row exists locally; the token is not checked here, since
        /// CheckSignInState validates it against the server.
        /// </summary>
        public bool IsSignIn
        {
            get { return GetUser() != null; }
        }

        public string LastError
        {
            get
            {
                // Message and stack trace are joined with no separator, and when no error is
                // stored both parts are null so the property returns null. With status NotFound
                // the result starts with "NotFound" followed directly by the message.
                var error = _lastError?.Message + _lastError?.StackTrace;
                if (string.IsNullOrEmpty(error))
                    return null;
                return _lastErrorStatusCode + error;
            }
        }

        public int AppVersionCode
        {
            get
            {
                // Queried without a bearer token so it works before sign-in; failures are reported
                // without user notification and yield 0.
                var request = CreateRequest("AppVersionCode", Method.GET, false);
                var response = RequestHandler.ExecuteRequest(request, ProcessError, "AppVersionCode");
                if (ProcessRestAPIResponse(response, false, "AppVersionCode"))
                {
                    return RequestHandler.GetResponseContent<int>(response, ProcessError, "AppVersionCode");
                }
                return 0;
            }
        }

        protected RequestHandler CreateRequest(string ressource, Method httpMethod = Method.GET, bool addBearerToken = true)
        {
            // When addBearerToken is true a stored user must exist, because its SignInToken is
            // read straight from GetUser().
            return RequestHandler.CreateRequest(
                _serviceUrl, 
                ressource, 
                httpMethod, 
                addBearerToken, 
                addBearerToken ? GetUser().SignInToken : null, 
                _timeout, 
                _readWriteTimeout);
        }

        /// <summary>
        /// Maps each of the four fixed data keys to whether a refresh is needed, plus the server
        /// timestamp. A non-OK response gives an empty server list, so every key then reports no
        /// refresh.
        /// </summary>
        public Dictionary<string ,Tuple<bool, DateTime?>> IsAktualisierungErforderlich()
        {
            var dic = new Dictionary<string, Tuple<bool, DateTime?>>();
            var request = CreateRequest("METASynchronisierungen", Method.GET);
            var response = RequestHandler.ExecuteRequest(request, ProcessError, nameof(IsAktualisierungErforderlich));
            var syncs = response.StatusCode == System.Net.HttpStatusCode.OK ? RequestHandler.GetResponseContent<List<META_Synchronisierungen>>(response, ProcessError, nameof(IsAktualisierungErforderlich)) : new List<META_Synchronisierungen>();
            var syncsDB = _repositoryDataSync.Get();
            SetAktualisierungErforderlich(dic, "sd_fuhrpark", syncs, syncsDB);
            SetAktualisierungErforderlich(dic, "sd_kunden", syncs, syncsDB);
            SetAktualisierungErforderlich(dic, "sd_touren", syncs, syncsDB);
            SetAktualisierungErforderlich(dic, "sd_taetigkeiten", syncs, syncsDB);
            return dic;
        }

        private void SetAktualisierungErforderlich(Dictionary<string, Tuple<bool, DateTime?>> dic, string datakey, IList<META_Synchronisierungen> syncs, IList<META_Synchronisierungen> syncsDB)
        {
            // A key absent on either side is passed on as null; Dictionary.Add throws on a
            // repeated key, which the four distinct keys avoid.
            dic.Add(datakey, IsAktualisierungErforderlich(syncs.FirstOrDefault(s => s.Id.Equals(datakey)), syncsDB.FirstOrDefault(s => s.Id.Equals(datakey))));
        }

        /// <summary>
        /// Compares in UTC. No server entry means no refresh, no local entry means refresh, and a
        /// local time older than the server's means refresh. Example: local 08:00 UTC and server
        /// 09:00 UTC give (true, 09:00 UTC), while equal times give (false, null).
        /// </summary>
        private Tuple<bool, DateTime?> IsAktualisierungErforderlich(META_Synchronisierungen sync, META_Synchronisierungen syncDB)
        {
            if(sync == null)
                return new Tuple<bool, DateTime?>(false, null);
            if(syncDB == null)
                return new Tuple<bool, DateTime?>(true, sync.LetzteAktualisierung.ToUniversalTime());
            if (syncDB.LetzteAktualisierung.ToUniversalTime() < sync.LetzteAktualisierung.ToUniversalTime())
                return new Tuple<bool, DateTime?>(true, sync.LetzteAktualisierung.ToUniversalTime());
            return new Tuple<bool, DateTime?>(false, null);
        }

        /// <summary>
        /// Single-key variant that asks the server for just that key and applies the same
        /// comparison; a non-OK response means no refresh.
        /// </summary>
        public Tuple<bool, DateTime?> IsAktualisierungErforderlich(string datakey)
        {
            var request = CreateRequest("METASynchronisierungen/{id}/parameter", Method.GET);
            request.Request.AddUrlSegment("id", datakey);
            var response = RequestHandler.ExecuteRequest(request, ProcessError, nameof(IsAktualisierungErforderlich));
            var sync = response.StatusCode == System.Net.HttpStatusCode.OK ? RequestHandler.GetResponseContent<META_Synchronisierungen>(response, ProcessError, nameof(IsAktualisierungErforderlich)) : null;
            var syncDB = _repositoryDataSync.Get(datakey);
            return IsAktualisierungErforderlich(sync, syncDB);
        }

        public void ResetAktualisierungszeitpunkt(string datakey = null)
        {
            // Null or empty removes every stored timestamp, so each key counts as never synced;
            // otherwise only the given key is removed.
            if (string.IsNullOrEmpty(datakey))
                _repositoryDataSync.DeleteAll();
            else
                _repositoryDataSync.Delete(_repositoryDataSync.Get(datakey));
        }

        public void SetAktualisierungszeitpunkt(string datakey, DateTime letzteAktualisierung)
        {
            // Upsert: creates the entry for an unknown key, otherwise overwrites its time.
            var dataSync = _repositoryDataSync.Get(datakey);
            if (dataSync == null)
            {
                dataSync = new META_Synchronisierungen { Id = datakey, LetzteAktualisierung = letzteAktualisierung };
                _repositoryDataSync.Create(dataSync);
            }
            else
            {
                dataSync.LetzteAktualisierung = letzteAktualisierung;
                _repositoryDataSync.Update(dataSync);
            }
        }

        /// <summary>
        /// All three repositories share the one connection passed in.
        /// </summary>
        public void InitRepositories(SQLiteConnection connection)
        {
            _repositoryDataSync = new METASynchronisierungenRepository(connection);
            _repositoryUser = new UserModelRepository(connection);
            _repositoryEinstellungen = new EinstellungenRepository(connection);
        }

        protected UserModel GetUser()
        {
            // The first stored row is treated as the signed-in user; SignIn reuses an existing row
            // and sign-out deletes it, so only one row is kept.
            return _repositoryUser.GetFirst();
        }

        protected void SetUser(UserModel user, bool create)
        {
            // The create flag picks insert versus update, so the caller must know whether the row
            // already exists.
            if (create)
                _repositoryUser.Create(user);
            else
                _repositoryUser.Update(user);
        }

        protected void DeleteUser()
        {
            var user = GetUser();
            if (user != null)
                _repositoryUser.Delete(user);
        }

        protected bool UploadFile(string filename, byte[] foto, string url)
        {
            // The MIME type is fixed to JPEG whatever the file name. Errors are logged without
            // user notification, and the server's boolean body is the result.
            var file = new FileUpload { FileName = filename, FileMime = "image/jpeg", FileData = foto };
            var request = CreateRequest(url, Method.PUT);
            request.Request.AddNewtonsoftJsonBody(file);
            var response = RequestHandler.ExecuteRequest(request, ProcessError, nameof(UploadFile));
            if (!ProcessRestAPIResponse(response, true, nameof(UploadFile)))
                return false;
            return RequestHandler.GetResponseContent<bool>(response, ProcessError, nameof(UploadFile));
        }

        protected bool DeleteFile(string filename, string url)
        {
            // The double braces leave a literal {id} segment that is filled with filename, so a
            // url "X" and filename "a.jpg" target "X/a.jpg".
            var request = CreateRequest($"{url}/{{id}}", Method.DELETE);
            request.Request.AddUrlSegment("id", filename);
            var response = RequestHandler.ExecuteRequest(request, ProcessError, nameof(DeleteFile));
            if (!ProcessRestAPIResponse(response, true, nameof(DeleteFile)))
                return false;
            return RequestHandler.GetResponseContent<bool>(response, ProcessError, nameof(DeleteFile));
        }

        /// <summary>
        /// Returns true only for HTTP 200. Otherwise it stores the failure for LastError, shows it
        /// unless processErrorWithoutUsernotification is set, and posts a report to the server. The
        /// caller name, filled in by CallerMemberName, becomes the report's stack trace.
        /// </summary>
        protected bool ProcessRestAPIResponse(IRestResponse response, bool processErrorWithoutUsernotification = false, [System.Runtime.CompilerServices.CallerMemberName] string caller = "")
        {
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                return true;

            _lastErrorStatusCode = response.StatusCode;
            // Without a transport exception, the response body becomes the error message.
            _lastError = response.ErrorException != null ? response.ErrorException : new Exception(response.Content);

            if (!string.IsNullOrEmpty(LastError) && !processErrorWithoutUsernotification)
                ShowError?.Invoke(LastError);

            // The report text joins the exception message, the RestSharp error message and the
            // body with "\n###". Example: a 500 with body "boom" and no exception gives
            // "[InternalServerError] \n###boom". If all three are empty, no report is sent.
            string praefix = response.ErrorException?.Message;
            if (string.IsNullOrEmpty(praefix))
                praefix = string.Empty;
            if (!string.IsNullOrEmpty(response.ErrorMessage))
                praefix += $"\n###{response.ErrorMessage}";
            if (!string.IsNullOrEmpty(response.Content))
                praefix += $"\n###{response.Content}";

            if (!string.IsNullOrEmpty(praefix))
            {
                var restError = new ErrorModel { Message = $"[{response.StatusCode.ToString()}] {praefix}", StackTrace = caller };
                if (response.ErrorException != null)
                {
                    restError.StackTrace += $"\n###{response.ErrorException?.StackTrace}";
                    CheckInnerException(restError, response.ErrorException);
                }
                ProcessError(restError);
            }
            return false;
        }

        public void ProcessError(Exception exception, string praefix = null)
        {
            // The optional prefix, such as the caller name passed by ExecuteRequest and
            // GetResponseContent, is put before the message with the same "\n###" separator.
            var restError = new ErrorModel { Message = exception.Message, StackTrace = exception.StackTrace };
            if (!string.IsNullOrEmpty(praefix))
                restError.Message = praefix + "\n###" + restError.Message;
            CheckInnerException(restError, exception);
            ProcessError(restError);
        }

        private void CheckInnerException(ErrorModel model, Exception exception)
        {
            // Recurses down the InnerException chain, building one nested ErrorModel per level.
            if (exception.InnerException != null)
            {
                model.InnerError = new ErrorModel { Message = exception.InnerException.Message, StackTrace = exception.InnerException.StackTrace };
                CheckInnerException(model.InnerError, exception.InnerException);
            }
        }

        /// <summary>
        /// Posts the report to AppFehler, adding a bearer token only when signed in so reports are
        /// also sent before login, when EmployeeId is -1. Any exception while reporting is
        /// discarded, so reporting does not throw to the caller.
        /// </summary>
        public void ProcessError(ErrorModel model)
        {
            try
            {
                model.EmployeeId = MitarbeiterId;
                model.Timestamp = DateTime.Now;
                var ressource = "AppFehler";
                var request = CreateRequest(ressource, Method.POST, IsSignIn);
                request.Request.AddNewtonsoftJsonBody(model);
                var response = RequestHandler.ExecuteRequest(request, ProcessError, nameof(ProcessError));
            }
            catch (Exception)
            {
            }
        }

        protected void SpeichereEinstellung(EinstellungModel einstellung, string schlüssel, int? wertInt = null, string wertString = null)
        {
            // A null or non-positive number together with an empty string means no value, and the
            // existing setting is deleted instead of stored. Example: wertInt 5 stores Wert 5 with
            // WertString null, and wertString "x" alone stores Wert 0.
            if (wertInt > 0 || !string.IsNullOrEmpty(wertString))
            {
                if (einstellung == null)
                    _repositoryEinstellungen.Create(new EinstellungModel { Id = schlüssel, Wert = wertInt ?? 0, WertString = wertString });
                else
                {
                    einstellung.Wert = wertInt ?? 0;
                    einstellung.WertString = wertString;
                    _repositoryEinstellungen.Update(einstellung);
                }
            }
            else if (einstellung != null)
            {
                _repositoryEinstellungen.Delete(einstellung);
            }
        }

        protected EinstellungModel GetEinstellung(string schlüssel)
        {
            return _repositoryEinstellungen.Get(schlüssel);
        }

        protected IList<EinstellungModel> GetEinstellungen()
        {
            return _repositoryEinstellungen.Get();
        }

        protected void LöscheEinstellungen(EinstellungModel model)
        {
            _repositoryEinstellungen.Delete(model);
        }

        /// <summary>
        /// Runs the request directly on the given client. It retries once, after one second, only
        /// when the failure message is one of the two ReceiveFailure stream errors, and it reports
        /// that first failure with the caller as prefix. The second response is returned whatever
        /// its status.
        /// </summary>
        protected IRestResponse ExecuteRequest(RestClient client, RestRequest request, [System.Runtime.CompilerServices.CallerMemberName] string caller = "")
        {
            IRestResponse response = client.Execute(request);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                return response;

            var praefix = response.ErrorException?.Message;
            if (string.IsNullOrEmpty(praefix))
                praefix = response.ErrorMessage;
            if (!string.IsNullOrEmpty(praefix) && (Equals(praefix, "Error getting response stream (ReadDone1): ReceiveFailure")|| Equals(praefix, "Error getting response stream (ReadDone2): ReceiveFailure")))
            {
                ProcessError(response.ErrorException != null ? response.ErrorException : new Exception(response.Content), caller);
                Thread.Sleep(1000);
                response = client.Execute(request);
            }
            return response;
        }

        /// <summary>
        /// An empty body, or a literal null in any letter case, yields default(T); malformed JSON
        /// is reported and also yields default(T).
        /// </summary>
        private T GetResponseContent<T>(IRestResponse response, [System.Runtime.CompilerServices.CallerMemberName] string caller = "")
        {
            if (string.IsNullOrEmpty(response.Content) || Equals(response.Content.ToLower(), "null"))
                return default(T);
            try
            {
                return JsonConvert.DeserializeObject<T>(response.Content);
            }
            catch (Exception ex)
            {
                ProcessError(ex, caller);
                return default(T);
            }
        }
    }
}
