/*
 * Supplies the vehicle list, vehicle availability, refuelling records and the last-used vehicle.
 * Vehicles are cached in a local SQLite table that is refilled from the SDFuhrpark endpoint when
 * IsAktualisierungErforderlich reports a refresh or the table is empty. Every list returned is
 * then narrowed by a live call to SDFuhrparkBlockiert. Refuelling data goes straight to and from
 * the BDTanken endpoint, while the last vehicle is kept as a local setting keyed
 * "letztesFahrzeug".
 */
using Shared_Logik.Data;
using Shared_Logik.Interfaces;
using Shared_Logik.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using RestSharp;
using SQLite;

namespace Shared_Logik.Services
{
    class FahrzeugeService : ServiceBase, IFahrzeugeService
    {
        private readonly SDFuhrparkRepository _repositoryFuhrpark;

        public FahrzeugeService(SQLiteConnection connection, string serviceUrl, int timeout, int readWriteTimeout) : base(serviceUrl, timeout, readWriteTimeout)
        {
            _repositoryFuhrpark = new SDFuhrparkRepository(connection);

            InitRepositories(connection);
        }

        public IList<SD_Fuhrpark> GetFahrzeuge(int? bdTourId = null)
        {
            // Item1 says whether a refresh is due, and Item2 carries the timestamp that
            // FahrzeugeAktualisieren records after a successful reload.
            var aktVersion = IsAktualisierungErforderlich("sd_fuhrpark");
            IList<SD_Fuhrpark> fahrzeuge;
            if (aktVersion.Item1)
            {
                FahrzeugeAktualisieren(aktVersion.Item2.Value);
            }

            fahrzeuge = _repositoryFuhrpark.Get();
            // Reloading here without a timestamp fills an empty cache but records no update time.
            if (fahrzeuge == null || fahrzeuge.Count == 0)
            {
                FahrzeugeAktualisieren();
                fahrzeuge = _repositoryFuhrpark.Get();
            }

            // Keeps only vehicles whose Status is true, with null counting as inactive, sorts them
            // by Kennzeichen and then drops those the server reports as blocked.
            return GetFiltereFahrzeugeBlockiert(bdTourId, fahrzeuge.Where(f => f.Status ?? false).OrderBy(f => f.Kennzeichen).ToList());
        }

        public bool IstFahrzeugVerfuegbar(int? bdTourID, int fuhrparkId)
        {
            var blockierteFahrzeuge = GetBlockierteFahrzeuge(bdTourID);
            // A vehicle counts as available when its id is not in the blocked list. Because a
            // failed request yields an empty list, the vehicle then also counts as available.
            return blockierteFahrzeuge.Count(id => id == fuhrparkId) == 0;
        }

        private List<int> GetBlockierteFahrzeuge(int? bdTourID)
        {
            // Without a tour id the URL segment is an empty string, so the request carries no id.
            var idString = (bdTourID.HasValue) ? bdTourID.Value.ToString() : string.Empty;
            var requestFahrzeuge = CreateRequest(@"SDFuhrparkBlockiert/{id}");
            requestFahrzeuge.Request.AddUrlSegment("id", idString);
            var responseFahrzeuge = RequestHandler.ExecuteRequest(requestFahrzeuge, ProcessError, "GetBlockierteFahrzeuge");
            // A failed response or a null body both give an empty list, so callers never receive
            // null.
            if (ProcessRestAPIResponse(responseFahrzeuge, false, "GetBlockierteFahrzeuge"))
                return RequestHandler.GetResponseContent<List<int>>(responseFahrzeuge, ProcessError, "GetBlockierteFahrzeuge") ?? new List<int>();
            return new List<int>();
        }

        private IList<SD_Fuhrpark> GetFiltereFahrzeugeBlockiert(int? bdTourID, IList<SD_Fuhrpark> fahrzeuge)
        {
            var blockierteFahrzeuge = GetBlockierteFahrzeuge(bdTourID);
            return fahrzeuge.Where(f => blockierteFahrzeuge.All(fid => fid != f.Id)).ToList();
        }
        private void FahrzeugeAktualisieren(DateTime? letzteAktualisierung = null)
        {
            var request = CreateRequest(@"SDFuhrpark");
            var response = RequestHandler.ExecuteRequest(request, ProcessError, "FahrzeugeAktualisieren");
            if (ProcessRestAPIResponse(response, false, "FahrzeugeAktualisieren"))
            {
                var fahrzeuge = RequestHandler.GetResponseContent<List<SD_Fuhrpark>>(response, ProcessError, "FahrzeugeAktualisieren");
                if (fahrzeuge != null && fahrzeuge.Count > 0)
                {
                    // The table is dropped and refilled only when the server sent at least one
                    // vehicle, so a failed or empty response leaves the old cache intact.
                    _repositoryFuhrpark.RecreateTable();
                    foreach (var fahrzeug in fahrzeuge)
                    {
                        _repositoryFuhrpark.Create(fahrzeug);
                    }

                    if (letzteAktualisierung.HasValue) 
                        SetAktualisierungszeitpunkt("sd_fuhrpark", letzteAktualisierung.Value);
                }
            }
        }

        public BD_Tanken GetLetzteBetankung(int fahrzeugID)
        {
            var request = CreateRequest(@"BDTanken/{id}");
            request.Request.AddUrlSegment("id", fahrzeugID.ToString());
            var response = RequestHandler.ExecuteRequest(request, ProcessError, "GetLetzteBetankung");
            if (!ProcessRestAPIResponse(response, false, "GetLetzteBetankung")) return null;
            return RequestHandler.GetResponseContent<BD_Tanken>(response, ProcessError, "GetLetzteBetankung");
        }

        public bool SpeichereBetankung(BD_Tanken betankung)
        {
            var request = CreateRequest(@"BDTanken", Method.POST);
            request.Request.AddNewtonsoftJsonBody(betankung);
            var response = RequestHandler.ExecuteRequest(request, ProcessError, "SpeichereBetankung");
            if (!ProcessRestAPIResponse(response, true, "SpeichereBetankung")) return false;
            // The save counts as successful only when the server answers with a positive id.
            return RequestHandler.GetResponseContent<int>(response, ProcessError, "SpeichereBetankung") > 0;
        }

        public int? GetLetztesFahrzeug()
        {
            var einstellung = GetEinstellung("letztesFahrzeug");
            return einstellung?.Wert;
        }

        public void SetLetztesFahrzeug(int fahrzeugId)
        {
            var einstellung = GetEinstellung("letztesFahrzeug");
            SpeichereEinstellung(einstellung, "letztesFahrzeug", fahrzeugId, null);
        }

        public void SetLetztesFahrzeug(TourModel tour)
        {
            var einstellung = GetEinstellung("letztesFahrzeug");
            // Fills in a vehicle activity only when the tour has none yet and a last vehicle is
            // stored, and sets the tour's own Fuhrpark_Id to that same id. An existing activity is
            // never overwritten.
            if (tour.TätigkeitFahrzeug == null && einstellung != null)
            {
                tour.TätigkeitFahrzeug = new BD_Taetigkeiten
                {
                    Datum = tour.Tour.Zeitstempel,
                    Lkw_TK = true,
                    Fuhrpark_Id = einstellung.Wert,
                    Taetigkeiten_Id = 15
                };

                tour.Tour.Fuhrpark_Id = einstellung.Wert;
            }
        }
    }
}
