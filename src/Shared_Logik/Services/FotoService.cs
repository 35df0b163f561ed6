/*
 * Keeps three photo settings, quality, maximum width and maximum height, in the local settings
 * table. RefreshEinstellungen pulls the full settings list from the Einstellungen endpoint and
 * picks out the three photo keys. It replaces missing or out-of-range values with defaults, then
 * inserts or updates each local row. GetEinstellungenFoto reads those rows back, so it relies on
 * RefreshEinstellungen having stored them first.
 */
using System;
using SQLite;
using Shared_Logik.Data;
using Shared_Logik.Interfaces;
using Shared_Logik.Models;
using RestSharp;
using System.Collections.Generic;
using System.Linq;

namespace Shared_Logik.Services
{
    class FotoService : ServiceBase, IFotoService
    {
        private readonly EinstellungenRepository _repository;

        public FotoService(SQLiteConnection connection, string serviceUrl, int timeout, int readWriteTimeout) : base(serviceUrl, timeout, readWriteTimeout)
        {
            _repository = new EinstellungenRepository(connection);

            InitRepositories(connection);
        }

        public void RefreshEinstellungen()
        {
            var request = CreateRequest(@"Einstellungen");
            var response = RequestHandler.ExecuteRequest(request, ProcessError, "RefreshEinstellungen");

            // All three start as null so that a failed request falls through to the defaults
            // below.
            EinstellungModel einstellungFotoQuality = null, einstellungFotoMaxWidth = null, einstellungFotoMaxHeight = null;
            if (ProcessRestAPIResponse(response, false, "RefreshEinstellungen"))
            {
                var einstellungen = RequestHandler.GetResponseContent<List<EinstellungModel>>(response, ProcessError, "RefreshEinstellungen");
                // SingleOrDefault yields null when a key is absent and throws when the server
                // lists the same key twice.
                einstellungFotoQuality = einstellungen.SingleOrDefault(e => e.Id.Equals("foto_quality"));
                einstellungFotoMaxWidth = einstellungen.SingleOrDefault(e => e.Id.Equals("foto_maxWidth"));
                einstellungFotoMaxHeight = einstellungen.SingleOrDefault(e => e.Id.Equals("foto_maxHeight"));
            }

            // Wenn beim Service das Zeug fehlt, hier Default verweden (analog zum PM).
            if (einstellungFotoQuality == null)
                einstellungFotoQuality = new EinstellungModel { Id = "foto_quality", Wert = 80 };
            // An out-of-range value is reset to its default, not to the nearest limit: a quality
            // of 120 becomes 80, a width of 700 becomes 1024 and a height of 2400 becomes 768.
            if (einstellungFotoQuality.Wert <= 0 || einstellungFotoQuality.Wert > 100)
                einstellungFotoQuality.Wert = 80;

            if (einstellungFotoMaxWidth == null)
                einstellungFotoMaxWidth = new EinstellungModel { Id = "foto_maxWidth", Wert = 1024 };
            if (einstellungFotoMaxWidth.Wert < 800 || einstellungFotoMaxWidth.Wert > 4096)
                einstellungFotoMaxWidth.Wert = 1024;

            if (einstellungFotoMaxHeight == null)
                einstellungFotoMaxHeight = new EinstellungModel { Id = "foto_maxHeight", Wert = 768 };
            if (einstellungFotoMaxHeight.Wert < 600 || einstellungFotoMaxHeight.Wert > 2304)
                einstellungFotoMaxHeight.Wert = 768;

            // The local rows are read only to choose between Create and Update. The values written
            // always come from the server or the defaults.
            var qualityEinstellungLokal = _repository.Get("foto_quality");
            var maxWidthEinstellungLokal = _repository.Get("foto_maxWidth");
            var maxHeightEinstellungLokal = _repository.Get("foto_maxHeight");

            if (qualityEinstellungLokal == null)
                _repository.Create(einstellungFotoQuality);
            else
                _repository.Update(einstellungFotoQuality);

            if (maxWidthEinstellungLokal == null)
                _repository.Create(einstellungFotoMaxWidth);
            else
                _repository.Update(einstellungFotoMaxWidth);

            if (maxHeightEinstellungLokal == null)
                _repository.Create(einstellungFotoMaxHeight);
            else
                _repository.Update(einstellungFotoMaxHeight);
        }

        public Dictionary<string, int> GetEinstellungenFoto()
        {
            var einstellungen = new Dictionary<string, int>(3);
            // The dictionary holds exactly these three keys, each filled from its local row.
            einstellungen.Add("foto_quality", _repository.Get("foto_quality").Wert);
            einstellungen.Add("foto_maxWidth", _repository.Get("foto_maxWidth").Wert);
            einstellungen.Add("foto_maxHeight", _repository.Get("foto_maxHeight").Wert);

            return einstellungen;
        }
    }
}
