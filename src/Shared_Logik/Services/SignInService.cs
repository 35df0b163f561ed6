/*
 * Manages the single locally stored user. SignIn obtains a token with a password grant, loads the
 * matching employee record and stores both. CheckSignInState asks the server whether the stored
 * token is still valid and removes the user if not, while SignOut removes it locally. When the
 * user name differs from the last signed-in one, all sync timestamps are reset so the next update
 * check reports a refresh for each key the server lists.
 */
using RestSharp;
using Shared_Logik.Interfaces;
using Shared_Logik.Models;
using System;

namespace Shared_Logik.Services
{
    public class SignInService : ServiceBase, ISignInService
    {
        public SignInService(SQLite.SQLiteConnection connection, string serviceUrl, int timeout, int readWriteTimeout) : base(serviceUrl, timeout, readWriteTimeout)
        {
            // Repositories must exist before any member runs, so they are created here on the
            // supplied connection.
            InitRepositories(connection);
        }

        public void CheckSignInState()
        {
            var user = GetUser();
            var deleteUser = false;
            if (user != null)
            {
                // Sends the user name, token and employee id to ValidateToken. A false result, or
                // any non-OK response (which is shown to the user), deletes the local user and so
                // signs the app out.
                var serviceUser = new AppServiceUser(user.Username)
                {
                    MobileServiceAuthenticationToken = user.SignInToken,
                    MitarbeiterId = user.MitarbeiterId
                };
                var request = CreateRequest("ValidateToken", Method.POST);
                request.Request.AddNewtonsoftJsonBody(serviceUser);
                var response = RequestHandler.ExecuteRequest(request, ProcessError, nameof(CheckSignInState));
                if (ProcessRestAPIResponse(response, false, nameof(CheckSignInState)))
                    deleteUser = !RequestHandler.GetResponseContent<bool>(response, ProcessError, nameof(CheckSignInState));
                else
                    deleteUser = true;
            }
            if (deleteUser && user != null)
                DeleteUser();
        }

        public bool SignIn(string username, string password)
        {
            try
            {
                // The token endpoint takes form parameters and no bearer token, since no valid
                // user may be stored yet.
                var request = CreateRequest("token", Method.POST, false);
                request.Request.AddParameter("grant_type", "password");
                request.Request.AddParameter("username", username);
                request.Request.AddParameter("password", password);
                var response = RequestHandler.ExecuteRequest(request, ProcessError, nameof(SignIn));

                IRestResponse responseMitarbeiter = null;
                LoginResponseModel loginModel = null;
                SD_Mitarbeiter mitarbeiter = null;
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    loginModel = RequestHandler.GetResponseContent<LoginResponseModel>(response, ProcessError, nameof(SignIn));
                    if (loginModel != null)
                    {
                        // The new user is not stored yet, so the fresh access token is added as an
                        // Authorization header by hand rather than through CreateRequest's token
                        // option.
                        request = CreateRequest("SDMitarbeiter/{id}/parameter", Method.GET, false);
                        request.Request.AddHeader("Authorization", $"Bearer {loginModel.access_token}");
                        request.Request.AddUrlSegment("id", loginModel.userName);
                        responseMitarbeiter = RequestHandler.ExecuteRequest(request, ProcessError, nameof(SignIn));
                        if (responseMitarbeiter.StatusCode == System.Net.HttpStatusCode.OK)
                            mitarbeiter = RequestHandler.GetResponseContent<SD_Mitarbeiter>(responseMitarbeiter, ProcessError, nameof(SignIn));
                    }
                }
                // Both the token and the employee record are required, and if either is missing
                // the login counts as failed. Only transport exceptions are shown here; an HTTP
                // error response without an exception shows no message.
                if (loginModel == null || mitarbeiter == null)
                {
                    loginModel = null;
                    if (response.ErrorException != null)
                    {
                        _lastErrorStatusCode = response.StatusCode;
                        _lastError = response.ErrorException;
                        ShowError(LastError);
                    }
                    else if (responseMitarbeiter != null && responseMitarbeiter.ErrorException != null)
                    {
                        _lastErrorStatusCode = responseMitarbeiter.StatusCode;
                        _lastError = responseMitarbeiter.ErrorException;
                        ShowError(LastError);
                    }
                }
                if (loginModel == null)
                {
                    // A failed login also removes any previously stored user.
                    DeleteUser();
                }
                else
                {
                    // Reuses the existing row when present, so only one user row is kept.
                    var user = GetUser();
                    if (user == null)
                    {
                        user = new UserModel
                        {
                            Username = loginModel.userName,
                            SignInToken = loginModel.access_token,
                            MitarbeiterId = mitarbeiter.Id,
                            Vorname = mitarbeiter.Vorname,
                            Nachname = mitarbeiter.Nachname,
                        };
                        SetUser(user, true);
                    }
                    else
                    {
                        user.Username = loginModel.userName;
                        user.SignInToken = loginModel.access_token;
                        user.MitarbeiterId = mitarbeiter.Id;
                        user.Vorname = mitarbeiter.Vorname;
                        user.Nachname = mitarbeiter.Nachname;
                        SetUser(user, false);
                    }
                    // letzterBenutzer holds the last signed-in user name. A different name resets
                    // the four sync timestamps to DateTime.MinValue, which is older than any
                    // server time, so IsAktualisierungErforderlich then reports a refresh for each
                    // key the server lists.
                    var lastUser = GetEinstellung("letzterBenutzer")?.WertString;
                    if (!Equals(lastUser, user.Username))
                    {
                        //alle Aktualisierungszeitpunkte zurücksetzen, um Aktualisierung zu erzwngen
                        SetAktualisierungszeitpunkt("sd_fuhrpark", DateTime.MinValue);
                        SetAktualisierungszeitpunkt("sd_touren", DateTime.MinValue);
                        SetAktualisierungszeitpunkt("sd_taetigkeiten", DateTime.MinValue);
                        SetAktualisierungszeitpunkt("sd_kunden", DateTime.MinValue);
                        SpeichereEinstellung(GetEinstellung("letzterBenutzer"), "letzterBenutzer", wertString: user.Username);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are stored and shown, and the result then reflects whatever user row
                // exists.
                _lastError = ex;
                ShowError(LastError);
            }
            // The result is whether a user row exists after the attempt.
            return IsSignIn;
        }

        public void SignOut()
        {
            // Only removes the local user; the server is not contacted.
            DeleteUser();
        }
    }
}
