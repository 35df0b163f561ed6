/*
 * Serves time tracking for the app. Customers, tour definitions and activity types are cached in
 * local SQLite tables and reloaded from the REST server when the refresh check asks for it or when
 * the table is empty. Open activities, open tours, running tours, weekly overviews and personnel
 * times are fetched from the server on each call. Server calls follow one chain: CreateRequest,
 * RequestHandler.ExecuteRequest, ProcessRestAPIResponse, then GetResponseContent, and a failed
 * response here returns null, zero or an empty list. Saving a tour uploads new loading photos
 * first, then sends the model, and deletes the uploaded files again if a later step fails. The
 * last chosen activity, customer and tour are stored as settings and later used to prefill a new
 * tour.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Newtonsoft.Json;
using RestSharp;
using SQLite;
using Shared_Logik.Data;
using Shared_Logik.Interfaces;
using Shared_Logik.Models;
using Formatting = Newtonsoft.Json.Formatting;

using System.Linq;
using Newtonsoft.Json.Serialization;

namespace Shared_Logik.Services
{
    internal class ZeiterfassungService : ServiceBase, IZeiterfassungService
    {
        #region Fields

        /// <summary>
        /// Local cache of customers. It is filled by KundenAktualisieren and read by GetKunden and
        /// ShowVerladeeinheiten.
        /// </summary>
        private readonly SDKundenRepository _repositoryKunden;
        /// <summary>
        /// Local cache of activity types. It is filled by SDTaetigkeitenAktualisieren and read
        /// through GetTätigkeitsarten.
        /// </summary>
        private readonly SDTaetigkeitenRepository _repositorySDTaetigkeiten;
        /// <summary>
        /// Local cache of tour definitions. It is filled by SDTourenAktualisieren and read by
        /// GetTourdefinitionen and GetSDTour.
        /// </summary>
        private readonly SDTourenRepository _repositorySDTouren;

        #endregion

        #region Constructor

        public ZeiterfassungService(SQLiteConnection connection, string serviceUrl, int timeout, int readWriteTimeout) : base(serviceUrl, timeout, readWriteTimeout)
        {
            // All three repositories share the SQLite connection that is also handed to the base
            // class below.
            _repositoryKunden = new SDKundenRepository(connection);
            _repositorySDTaetigkeiten = new SDTaetigkeitenRepository(connection);
            _repositorySDTouren = new SDTourenRepository(connection);

            InitRepositories(connection);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Sind Verladeeinheiten vorhanden
        /// </summary>
        /// <param name="kundeId"></param>
        /// <returns></returns>
        public bool ShowVerladeeinheiten(int kundeId)
        {
            // Ids of zero or less never reach the local table and give false.
            if (kundeId > 0)
            {

                // Reads only the local customer cache. This method does not refresh it from the
                // server.
                var kunde = _repositoryKunden.Get(kundeId);
                return kunde.ShowEinheiten;

            }

            return false;
        }

        /// <summary>
        /// Kundendaten aus der Datenbank oder dem Webserver
        /// </summary>
        /// <param name="kundenKostenträgerId"></param>
        /// <returns></returns>
        public SD_Kunden_Kostentraeger GetKunden(int kundenKostenträgerId)
        {
            // Goes through the cached list, which may trigger a reload. First throws
            // InvalidOperationException when no customer has this id, so callers must pass an id
            // from that list.
            return this.GetKunden().First(k => k.Id == kundenKostenträgerId);
        }

        /// <summary>
        /// Get Kundenliste aus dem Cache oder vom Server
        /// </summary>
        /// <returns></returns>
        public IList<SD_Kunden_Kostentraeger> GetKunden()
        {
            //first try to get from db
            var reloadTimeData = IsAktualisierungErforderlich("sd_kunden");
            // Item1 says a refresh is due, and Item2 carries the timestamp that is stored after a
            // successful reload. Item2 is only read when Item1 is true.
            if (reloadTimeData.Item1)
            {
                KundenAktualisieren(reloadTimeData.Item2.Value);
            }

            var kunden = _repositoryKunden.Get();
            if (kunden == null || kunden.Count == 0)
            {
                // An empty cache forces a reload without a timestamp, so this path does not record
                // a refresh time.
                KundenAktualisieren();
                kunden = _repositoryKunden.Get();
            }

            // The result is sorted by name on every call, whichever path filled the cache.
            return kunden.OrderBy(k => k.Name).ToList();
        }

        /// <summary>
        /// returns the last Task of the Mitarbek
        /// </summary>
        /// <param name="mitarbeiterId"></param>
        /// <returns></returns>
        /// Eine Tätigkeit wird nur verwendet solange der Arbeistzeit Status 0 (offen)ist. Ist eine Tätigkeit nicht offen dann muss ein neuer Datensatz angelegt werden
        /// Tätigkeiten werden für 2 Tage vorgeladen , damit alle offenen Tätigkeiten aktualisiert werden können. Tätigkeiten aus Vortagen haben kein Stopzeitpunkt
        private BD_Taetigkeiten GetAktuelleTätigkeit(int mitarbeiterId)
        {
            // Asks the server for the employee's activity on today's date, in yyyy-MM-dd format.
            var requestHandler = CreateRequest("BDTaetigkeitenMitarbeiter/{id}", Method.GET, true);
            requestHandler.Request.AddUrlSegment("id", mitarbeiterId.ToString());
            requestHandler.Request.AddParameter("datum", DateTime.Today.ToString("yyyy-MM-dd"));
            var restResponseGetAktuelleTätigkeit = RequestHandler.ExecuteRequest(requestHandler, ProcessError, nameof(GetAktuelleTätigkeit));
            if (ProcessRestAPIResponse(restResponseGetAktuelleTätigkeit, false, nameof(GetAktuelleTätigkeit)))
            {
                var tätigkeit =
                    RequestHandler.GetResponseContent<BD_Taetigkeiten>(restResponseGetAktuelleTätigkeit, ProcessError,
                        nameof(GetAktuelleTätigkeit));
                // A successful response without content means nothing is open for today. The same
                // query is then repeated for yesterday, so an activity started before midnight is
                // still found.
                if (tätigkeit == null)
                {
                    requestHandler = CreateRequest("BDTaetigkeitenMitarbeiter/{id}", Method.GET, true);
                    requestHandler.Request.AddUrlSegment("id", mitarbeiterId.ToString());
                    requestHandler.Request.AddParameter("datum", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
                    restResponseGetAktuelleTätigkeit = RequestHandler.ExecuteRequest(requestHandler, ProcessError, nameof(GetAktuelleTätigkeit));
                }
                // When today's query already returned an activity, this check runs again on the
                // same response, and its content is read a second time. When the first response
                // fails processing, yesterday is never queried and null is returned.
                if (ProcessRestAPIResponse(restResponseGetAktuelleTätigkeit, false, nameof(GetAktuelleTätigkeit)))
                {
                    return RequestHandler.GetResponseContent<BD_Taetigkeiten>(restResponseGetAktuelleTätigkeit, ProcessError,
                        nameof(GetAktuelleTätigkeit));
                }
            }

            return null;
        }

        /// <summary>
        /// Gibt die BDTour Id der zuletzt erfassten Tour zurück
        /// </summary>
        /// <param name="mitarbeiterId"></param>
        /// <returns></returns>
        public int? GetOffeneTourId(int mitarbeiterId)
        {
            // The open activity's tour id is returned. Without an open activity the result is
            // null.
            var tätigkeit = GetAktuelleTätigkeit(mitarbeiterId);
            if (tätigkeit != null) return tätigkeit.BDTour_Id.Value;
            return null;
        }

        /// <summary>
        /// Anzahl der angelegten Touren für den Mitarbeiter an einem Datum
        /// </summary>
        /// <param name="mitarbeiterId"></param>
        /// <param name="datum"></param>
        /// <returns></returns>
        public int GetAnzahlBDTouren(int mitarbeiterId, DateTime datum)
        {
            var requestHandler = CreateRequest("AnzahlBDTouren/{id}", Method.GET, true);
            requestHandler.Request.AddUrlSegment("id", mitarbeiterId.ToString());
            requestHandler.Request.AddParameter("datum", datum.Date.ToString("yyyy-MM-dd"));
            var restResponse = RequestHandler.ExecuteRequest(requestHandler, ProcessError, nameof(GetAnzahlBDTouren));
            if (ProcessRestAPIResponse(restResponse, false, nameof(GetAnzahlBDTouren)))
            {
                // A failed request gives 0, so a caller cannot tell an error from a day with no
                // tours.
                return RequestHandler.GetResponseContent<int>(restResponse, ProcessError, nameof(GetAnzahlBDTouren));
            }

            return 0;
        }

        /// <summary>
        /// Gibt die kommpletten Tour Daten (Mitarbeiterfelder und Zusatzfelder in dem child Element Tour der Tour Entität) für die zuletzt erfasste Tour zurück. 
        /// Bei Beendigung von Tour und Warten wird Mitarbeiter ID abgefragt ansonsten die falschen Arbeitszeiten zurückgegeben
        /// </summary>
        /// <param name="mitarbeiterId"></param>
        /// <returns></returns>
        public TourModel GetOffeneTour(int mitarbeiterId)
        {
            var tätigkeit = GetAktuelleTätigkeit(mitarbeiterId);
            if (tätigkeit != null)
            {
                // Tour activities are fetched from BDTouren. Every other activity type, such as
                // waiting, is fetched from BDTourenArbeitszeiten together with the employee id, so
                // that the working times belong to this employee.
                var controller = tätigkeit.Taetigkeiten_Id == (int)TaetigkeitEnum.Tour ? "BDTouren/{id}" : "BDTourenArbeitszeiten/{id}";
                var requestHandler = CreateRequest(controller, Method.GET, true);
                requestHandler.Request.AddUrlSegment("id", tätigkeit.BDTour_Id.Value.ToString());
                if (tätigkeit.Taetigkeiten_Id != (int)TaetigkeitEnum.Tour)
                    requestHandler.Request.AddParameter("mitarbeiterId", mitarbeiterId);

                var restResponseGetOffeneTour = RequestHandler.ExecuteRequest(requestHandler, ProcessError, nameof(GetOffeneTour));
                if (ProcessRestAPIResponse(restResponseGetOffeneTour, false, nameof(GetOffeneTour)))
                {
                    var model = RequestHandler.GetResponseContent<TourModel>(restResponseGetOffeneTour, ProcessError, nameof(GetOffeneTour));
                    if (model != null)
                    {
                        // WORKAROUND da die App so nicht an die Daten herangekommen ist wo der View Datensatz in BDTouren_BDTourenAktuell auf null gesetzt wird
                        if (model.Tour.Tour_Id == null)
                            model.Tour.Tour_Id = -99;
                    }
                    return model;
                }


            }

            return null;
        }

        /// <summary>
        /// Get available Tourdefinitionen (sd_touren) von Server
        /// </summary>
        /// <param name="bdTourID"></param>
        /// <param name="touren"></param>
        /// <returns></returns>
        private IList<SD_Touren> GetFiltereTourdefinitionenBlockiert(int? bdTourID, IList<SD_Touren> touren)
        {
            var blockierteTouren = GetBlockierteSDTouren(bdTourID);
            // Keeps each definition whose id is not in the blocked list. Example: definitions 1, 2
            // and 3 with blocked ids [2] give 1 and 3.
            return touren.Where(f => blockierteTouren.All(fid => fid != f.Id)).ToList();
        }

        private List<int> GetBlockierteSDTouren(int? bdTourID)
        {
            // Without a BD tour id the URL segment is an empty string.
            var id = bdTourID.HasValue ? bdTourID.Value.ToString() : string.Empty;
            var requestHandler = CreateRequest("SDTourenBlockiert/{id}", Method.GET, true);

            requestHandler.Request.AddUrlSegment("id", id);
            var restResponse = RequestHandler.ExecuteRequest(requestHandler, ProcessError, nameof(GetBlockierteSDTouren));
            if (ProcessRestAPIResponse(restResponse, false, nameof(GetBlockierteSDTouren)))
                return RequestHandler.GetResponseContent<List<int>>(restResponse, ProcessError, nameof(GetBlockierteSDTouren)) ?? new List<int>();

            return new List<int>();
        }

        public bool IstSDTourVerfuegbar(int? bdTourID, int sdTourID)
        {
            var blockierteTouren = GetBlockierteSDTouren(bdTourID);
            // Available means the id does not appear in the blocked list at all. Because errors
            // give an empty list, a failed request reports the tour as available.
            return blockierteTouren.Count(id => id == sdTourID) == 0;
        }

        public IList<SD_Touren> GetTourdefinitionen(int kundenId, DayOfWeek day, int? bdTourID)
        {
            //first try to get from db
            var reloadTimeData = IsAktualisierungErforderlich("sd_touren");
            if (reloadTimeData.Item1)
            {
                SDTourenAktualisieren(reloadTimeData.Item2.Value);
            }

            // Only definitions for this customer and weekday are read. If none exist, the whole
            // table is reloaded once and queried again.
            var touren = _repositorySDTouren.GetByKundenIdUndTag(kundenId, day);
            if (touren == null || touren.Count == 0)
            {
                SDTourenAktualisieren();
                touren = _repositorySDTouren.GetByKundenIdUndTag(kundenId, day);
            }

            // Inactive definitions (Status false) are dropped and the rest sorted by tour name
            // before the blocked ones are removed. Removing the blocked ones costs a server call.
            return GetFiltereTourdefinitionenBlockiert(bdTourID, touren.Where(t => t.Status).OrderBy(t => t.Tourname).ToList());
        }

        /// <summary>
        /// Get SDTouren
        /// </summary>
        /// <param name="sdTourId"></param>
        /// <returns></returns>
        public SD_Touren GetSDTour(int sdTourId)
        {
            var reloadTimeData = IsAktualisierungErforderlich("sd_touren");
            // Unlike the list methods, there is no reload when the cache is empty, so an unknown
            // id gives whatever the repository returns for a missing row.
            if (reloadTimeData.Item1)
                SDTourenAktualisieren(reloadTimeData.Item2.Value);

            return _repositorySDTouren.Get(sdTourId);
        }

        /// <summary>
        /// Get available Aktuelle Touren (bd_touren_aktuell) aus der DB
        /// </summary>
        /// <param name="kundenId"></param>
        /// <returns></returns>
        public IList<BD_TourenAktuell> GetLaufendeTouren(int kundenId)
        {
            var requestHandler = CreateRequest("BDTourenAktuell/{id}", Method.GET, true);
            requestHandler.Request.AddUrlSegment("id", kundenId.ToString());
            var restResponse = RequestHandler.ExecuteRequest(requestHandler, ProcessError, nameof(GetLaufendeTouren));
            // A failed request and an empty response both give an empty list, sorted by tour name
            // in the success case.
            if (!ProcessRestAPIResponse(restResponse, false, nameof(GetLaufendeTouren)))
                return new List<BD_TourenAktuell>();

            return (RequestHandler.GetResponseContent<List<BD_TourenAktuell>>(restResponse, ProcessError, nameof(GetLaufendeTouren)) ?? new List<BD_TourenAktuell>())
                .OrderBy(t => t.Tourname)
                .ToList();
        }

        /// <summary>
        /// get available contract tasks
        /// </summary>
        /// <returns></returns>
        public IList<SD_Taetigkeiten> GetTätigkeitsartenTourErfassung()
        {
            var options = GetTätigkeitsarten();
            // Keeps only the three activity types used when recording a tour: tour, waiting and
            // staff loading time.
            return options.Where(t => t.Id == (int)TaetigkeitEnum.Tour || t.Id == (int)TaetigkeitEnum.Warten ||
                                      t.Id == (int)TaetigkeitEnum.LadezeitPersonal).ToList();
        }

        /// <summary>
        /// get available contract tasks
        /// </summary>
        /// <returns></returns>
        public IList<SD_Taetigkeiten> GetTätigkeitsartenZeitErfassung()
        {
            var options = GetTätigkeitsarten();
            // Keeps the activity types whose VerwendungsartId is 3 or 4. Types without a
            // VerwendungsartId are left out.
            return options.Where(t => t.VerwendungsartId.HasValue && (t.VerwendungsartId.Value == 3 || t.VerwendungsartId.Value == 4))
                          .ToList();
        }

        private IList<SD_Taetigkeiten> GetTätigkeitsarten()
        {
            // Same cache pattern as GetKunden: a refresh when one is due, then a full reload
            // without a timestamp if the table is empty.
            var reloadTimeData = IsAktualisierungErforderlich("sd_taetigkeiten");
            if (reloadTimeData.Item1)
            {
                SDTaetigkeitenAktualisieren(reloadTimeData.Item2.Value);
            }

            var options = _repositorySDTaetigkeiten.Get();
            if (options == null || options.Count == 0)
            {
                SDTaetigkeitenAktualisieren();
                options = _repositorySDTaetigkeiten.Get();
            }

            return options;
        }
      

        /// <summary>
        /// speichert eine Tour auf dem Webserver und aktualisiert die lokale BDTour Id
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public TourModel SpeichereTour(TourModel model)
        {
            var isUploadSuccessfull = true;
            var uploadedFileNames = new List<string>();
            // The list of old photos to delete is captured before the model's lists are cleared
            // for sending. Those files are only deleted after the server has saved the tour.
            var alteDateienLoschen = model.BeladefotoLoeschenDateien;

            // lade alle neuen Lieferscheine auf den Server falls welche vorhanden sind
            if (model.BeladefotoNeuDateien != null && model.BeladefotoNeuDateien.Count > 0)
            {
                foreach (var neueDaten in model.BeladefotoNeuDateien)
                {
                    // A file name without data, or data without a name, stops the whole save
                    // before any upload of that entry.
                    if (string.IsNullOrEmpty(neueDaten.FileName) && neueDaten.FileData != null ||
                        !string.IsNullOrEmpty(neueDaten.FileName) && neueDaten.FileData == null)
                    {
                        isUploadSuccessfull = false;
                        break;
                    }

                    // Uploads run one after another and stop at the first failure. Names of files
                    // that were uploaded are collected so they can be removed again.
                    isUploadSuccessfull = UploadFile(neueDaten.FileName, neueDaten.FileData, "BDFileBlobBeladefotos");
                    if (isUploadSuccessfull)
                        uploadedFileNames.Add(neueDaten.FileName);
                    else
                        break;
                }

                // Rollback: every photo uploaded so far in this call is deleted, and the method
                // ends up returning null.
                if (!isUploadSuccessfull)
                    uploadedFileNames.ForEach((f) => DeleteFile(f, "BDFileBlobBeladefotos"));
            }


            // wenn Lieferscheine auf den Server geladen werden konnten dann schicke die TourModel Daten an den Server
            if (isUploadSuccessfull)
            {
                // Both file lists are set to null, so the JSON body is not sent with populated
                // file lists or photo data.
                model.BeladefotoLoeschenDateien = null;
                model.BeladefotoNeuDateien = null;
                // Keeps the original tour id, which may be the marker -99, so it can be restored
                // on the model the server returns.
                var bdTourId = model.Tour.Tour_Id;
                if (model.Tour.Tour_Id == -99)
                    model.Tour.Tour_Id = null;
                // An existing tour (Id above 0) is updated with PUT, and a new one is created with
                // POST.
                var restRequestHandler = CreateRequest("BDTouren",
                    model.Tour.Id > 0 ? Method.PUT : Method.POST, true);
                restRequestHandler.Request.AddNewtonsoftJsonBody(model);
                var restResponse = RequestHandler.ExecuteRequest(restRequestHandler, ProcessError, nameof(SpeichereTour));
                if (!ProcessRestAPIResponse(restResponse, false, nameof(SpeichereTour)))
                {
                    // When the server rejects the save, the photos uploaded in this call are
                    // deleted so that no orphaned files remain.
                    uploadedFileNames.ForEach((f) => DeleteFile(f, "BDFileBlobBeladefotos"));
                    return null;
                }

                // The server's response replaces the local model, so ids assigned on creation are
                // returned to the caller.
                model = RequestHandler.GetResponseContent<TourModel>(restResponse, ProcessError, nameof(SpeichereTour));
                if (model == null)
                {
                    uploadedFileNames.ForEach((f) => DeleteFile(f, "BDFileBlobBeladefotos"));
                    return null;
                }

                // Restores the tour id from before the call, including -99. The app therefore
                // keeps the value it had, rather than whatever the server sent back.
                model.Tour.Tour_Id = bdTourId;

                // aufräumen nach erfolgreichem Speichern
                model.BeladefotosLoeschen.Clear();
                model.LieferscheineLoeschen.Clear();
            
                // Only now, after a confirmed save, are the photos marked for deletion removed
                // from storage.
                if (alteDateienLoschen != null && alteDateienLoschen.Count > 0)
                {
                    alteDateienLoschen.ForEach((f) => DeleteFile(f.FileName, "BDFileBlobBeladefotos"));
                }

                // Fresh empty lists let the caller add new photos to the returned model straight
                // away.
                model.BeladefotoLoeschenDateien = new List<FileUpload>();
                model.BeladefotoNeuDateien = new List<FileUpload>();

                return model;
            }

            return null;
        }

        /// <summary>
        /// Gibt die Wochenübersicht der Arbeitszeiten für den aktuell angemeldeten Mitarbeiter zurück
        /// </summary>
        /// <param name="datum"></param>
        /// <returns></returns>
        public IEnumerable<WochenuebersichtItemModel> GetWochenuebersicht(DateTime datum)
        {
            var requestHandler = CreateRequest("BDWochenuebersicht/{id}", Method.GET, true);
            // Uses the employee id held by the base class, not a parameter, so the overview always
            // belongs to that employee.
            requestHandler.Request.AddUrlSegment("id", MitarbeiterId.ToString());
            requestHandler.Request.AddParameter("datum", datum.Date.ToString("yyyy-MM-dd"));
            var restResponse = RequestHandler.ExecuteRequest(requestHandler, ProcessError, nameof(GetWochenuebersicht));
            if (!ProcessRestAPIResponse(restResponse, false, nameof(GetWochenuebersicht)))
                return new List<WochenuebersichtItemModel>();
            return RequestHandler.GetResponseContent<List<WochenuebersichtItemModel>>(restResponse,
                       ProcessError,
                       nameof(GetWochenuebersicht)) ?? new List<WochenuebersichtItemModel>();
        }
        #endregion

        /// <summary>
        /// Reloads every customer. With a null or empty result, or a failed request, the local
        /// table is left untouched.
        /// </summary>
        private void KundenAktualisieren(DateTime? letzteAktualisierung = null)
        {
            var restRequestHandler = CreateRequest("SDKunden", Method.GET, true);
            var restResponse = RequestHandler.ExecuteRequest(restRequestHandler, ProcessError, nameof(KundenAktualisieren));
            if (!ProcessRestAPIResponse(restResponse, false, nameof(KundenAktualisieren)))
                return;

            var kunden = RequestHandler.GetResponseContent<List<SD_Kunden_Kostentraeger>>(restResponse, ProcessError, nameof(KundenAktualisieren));
            if (kunden != null && kunden.Count > 0)
            {
                // The table is recreated before inserting, so customers removed on the server also
                // disappear locally.
                _repositoryKunden.RecreateTable();

                foreach (var kunde in kunden)
                {
                    _repositoryKunden.Create(kunde);
                }

                // The refresh time is only stored when the caller passed one, which the
                // due-refresh path does and the empty-cache path does not.
                if (letzteAktualisierung != null)
                    SetAktualisierungszeitpunkt("sd_kunden", letzteAktualisierung.Value);
            }
        }
        /// <summary>
        /// Same reload pattern as KundenAktualisieren, for tour definitions. The table is replaced
        /// only when the server returns at least one entry.
        /// </summary>
        private void SDTourenAktualisieren(DateTime? letzteAktualisierung = null)
        {
            var restRequestHandler = CreateRequest("SDTouren", Method.GET, true);
            var restResponse = RequestHandler.ExecuteRequest(restRequestHandler, ProcessError, nameof(SDTourenAktualisieren));
            if (!ProcessRestAPIResponse(restResponse, false, nameof(SDTourenAktualisieren)))
                return;

            var touren = RequestHandler.GetResponseContent<List<SD_Touren>>(restResponse, ProcessError, nameof(SDTourenAktualisieren));
            if (touren != null && touren.Count > 0)
            {
                _repositorySDTouren.RecreateTable();
                foreach (var t in touren)
                {
                    _repositorySDTouren.Create(t);
                }

                if (letzteAktualisierung != null)
                    SetAktualisierungszeitpunkt("sd_touren", letzteAktualisierung.Value);
            }
        }
        /// <summary>
        /// Same reload pattern, for activity types, recording the time under sd_taetigkeiten.
        /// </summary>
        private void SDTaetigkeitenAktualisieren(DateTime? letzteAktualisierung = null)
        {
            var restRequestHandler = CreateRequest("SDTaetigkeiten", Method.GET, true);
            var restResponse = RequestHandler.ExecuteRequest(restRequestHandler, ProcessError, nameof(SDTaetigkeitenAktualisieren));
            if (!ProcessRestAPIResponse(restResponse, false, nameof(SDTaetigkeitenAktualisieren)))
                return;

            var options = RequestHandler.GetResponseContent<List<SD_Taetigkeiten>>(restResponse, ProcessError, nameof(SDTaetigkeitenAktualisieren));
            if (options != null && options.Count > 0)
            {
                _repositorySDTaetigkeiten.RecreateTable();
                foreach (var sdTaetigkeit in options)
                {
                    _repositorySDTaetigkeiten.Create(sdTaetigkeit);
                }

                if (letzteAktualisierung != null)
                    SetAktualisierungszeitpunkt("sd_taetigkeiten", letzteAktualisierung.Value);
            }
        }

        /// <summary>
        /// Merkt die vom Mitarbeiter zuletzt durchgeführten Aktivitäten
        /// </summary>
        /// <param name="taetigkeitenId"></param>
        /// <param name="kundenId"></param>
        /// <param name="tourId"></param>
        public void SetLetzteTourdaten(int taetigkeitenId, int kundenId, int? tourId)
        {
            var settings = GetEinstellungen();
            if (settings == null)
            {
                settings = new List<EinstellungModel>();
            }
            // SpeichereEinstellung receives the existing entry, which may be null, along with the
            // key and value, so it can update that entry or create a new one.
            var eintrag = settings.FirstOrDefault(e => e.Id.Equals("letzteTaetigkeit"));
            // Ids of zero or less are stored as null.
            SpeichereEinstellung(eintrag, "letzteTaetigkeit", taetigkeitenId > 0 ? taetigkeitenId : (int?)null);
            eintrag = settings.FirstOrDefault(e => e.Id.Equals("letzterKunde"));
            SpeichereEinstellung(eintrag, "letzterKunde", kundenId > 0 ? kundenId : (int?)null);
            eintrag = settings.FirstOrDefault(e => e.Id.Equals("letzteTour"));
            // A last tour is only kept for tour activities with a positive id. Example: a waiting
            // activity with tourId 5 stores null here.
            SpeichereEinstellung(eintrag, "letzteTour", taetigkeitenId == (int)TaetigkeitEnum.Tour && tourId > 0 ? tourId : (int?)null);
        }

        /// <summary>
        /// Merkt die vom Mitarbeiter zuletzt durchgeführten Aktivitäten
        /// </summary>
        /// <param name="tour"></param>
        public void SetLetzteTourdaten(TourModel tour)
        {
            var settings = GetEinstellungen();
            if (settings == null)
            {
                settings = new List<EinstellungModel>();
            }
            var tk = settings.FirstOrDefault(e => e.Id.Equals("letzteTaetigkeit"));
            var kunde = settings.FirstOrDefault(e => e.Id.Equals("letzterKunde"));
            var letzteTour = settings.FirstOrDefault(e => e.Id.Equals("letzteTour"));

            // wenn ein gültiger Datensatz dann wird aus der Einstellungen Tätigkeit und Kunde kopiert
            if (tour.TätigkeitMitarbeiter.Taetigkeiten_Id <= 0 && tk != null)
                tour.TätigkeitMitarbeiter.Taetigkeiten_Id = tk.Wert;

            if (tour.Tour.KundenKostentraeger_Id <= 0 && kunde != null)
                tour.Tour.KundenKostentraeger_Id = kunde.Wert;

            // speicher für erfassungen zur Tourbegleitung und Tourbelade die Tour Id in BDTaetigkeiten.TourId ab, löse das Problem mit der falsch gewählten BD_Tour Id wenn gewechselt wird
            // speichere für Tourdefinition Id kann nicht abgeleitet werden , nur über den viewmodel abfrage
            if (tour.TätigkeitTour == null && (tour.Tour.Sonderfahrten_Id == null || tour.Tour.Sonderfahrten_Id <= 0) && letzteTour != null)
            {
                tour.TätigkeitTour = new BD_Taetigkeiten()
                {
                    Datum = tour.Tour.Zeitstempel,
                    Tour_TK = true,
                    Tour_Id = letzteTour.Wert,
                    Taetigkeiten_Id = (int)TaetigkeitEnum.Tourbegleitung
                };
                tour.Tour.Tour_Id = letzteTour.Wert;
            }
        }

        #region Arbeistzeiten

        /// <summary>
        /// Get available personel work times
        /// </summary>
        /// <returns></returns>
        public ZeiterfassungModel GetPersonenzeiten()
        {
            // The employee id comes from the logged-in user. It is used for both queries and for
            // the empty fallback model.
            var mitarbeiterId = GetUser().MitarbeiterId;
            // get all Arbeitszeiten Datensätze des letzten Tages
            var requestHandler = CreateRequest("Zeiterfassung/{id}", Method.GET, true);
            requestHandler.Request.AddUrlSegment("id", mitarbeiterId.ToString());
            requestHandler.Request.AddParameter("datum", DateTime.Today.ToString("yyyy-MM-dd"));
            var restResponse = RequestHandler.ExecuteRequest(requestHandler, ProcessError, nameof(GetPersonenzeiten));
            if (ProcessRestAPIResponse(restResponse, false, nameof(GetPersonenzeiten)))
            {
                var model = RequestHandler.GetResponseContent<ZeiterfassungModel>(restResponse, ProcessError, nameof(GetPersonenzeiten));
                if (model != null)
                    return model;
                // When today's query succeeds without content, yesterday is tried, so times still
                // open from before midnight are found. When today's query fails, the default model
                // below is returned.
                requestHandler = CreateRequest("Zeiterfassung/{id}", Method.GET, true);
                requestHandler.Request.AddUrlSegment("id", mitarbeiterId.ToString());
                requestHandler.Request.AddParameter("datum", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
                restResponse = RequestHandler.ExecuteRequest(requestHandler, ProcessError, nameof(GetPersonenzeiten));
                if (ProcessRestAPIResponse(restResponse, false, nameof(GetPersonenzeiten)))
                {
                    model = RequestHandler.GetResponseContent<ZeiterfassungModel>(restResponse, ProcessError, nameof(GetPersonenzeiten));
                    if (model != null)
                        return model;
                }
            }
            // When nothing is found, a new model is returned with an open working time and an
            // activity for the employee, both stamped with the current time.
            return new ZeiterfassungModel()
            {
                Arbeitszeit = new BD_Arbeitszeiten()
                {
                    Mitarbeiter_Id = mitarbeiterId,
                    Datum = DateTime.Now,
                    StatusId = (int)ArbeitszeitenStatusEnum.Offen
                },
                Tätigkeit = new BD_Taetigkeiten()
                {
                    Mitarbeiter_Id = mitarbeiterId,
                    Ma_TK = true,
                    Datum = DateTime.Now
                }
            };
        }

        /// <summary>
        /// Save personel work times
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ZeiterfassungModel SpeicherePersonenzeiten(ZeiterfassungModel model)
        {
            // The activity id decides the method: above 0 updates with PUT, and anything else
            // creates with POST.
            var isUpdate = model.Tätigkeit.Id > 0;
            var restRequestHandler = CreateRequest("Zeiterfassung",
                isUpdate ? Method.PUT : Method.POST, true);
            restRequestHandler.Request.AddNewtonsoftJsonBody(model);
            var restResponse = RequestHandler.ExecuteRequest(restRequestHandler, ProcessError, nameof(SpeicherePersonenzeiten));
            // Unlike the read calls in this class, this call passes true to
            // ProcessRestAPIResponse. When processing fails, null is returned.
            if (!ProcessRestAPIResponse(restResponse, true, nameof(SpeicherePersonenzeiten)))
                return null;

            return RequestHandler.GetResponseContent<ZeiterfassungModel>(restResponse, ProcessError, nameof(SpeicherePersonenzeiten));
        }

        #endregion
    }
}
