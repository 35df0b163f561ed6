/*
 * Service contract for recording tours and personal times: it reads customers and cost carriers,
 * open and running tours, tour definitions for a weekday, activity types and a weekly overview.
 * Tours and times are saved through the two save calls, and each of them returns a model of the
 * type it receives. Every implementer also carries IServiceBase's error handling and sign-in
 * state.
 */
using Shared_Logik.Models;
using System;
using System.Collections.Generic;

namespace Shared_Logik.Interfaces
{
    public interface IZeiterfassungService : IServiceBase
    {
        bool ShowVerladeeinheiten(int kundeId);

        IList<SD_Kunden_Kostentraeger> GetKunden();

        int? GetOffeneTourId(int mitarbeiterId);

        int GetAnzahlBDTouren(int mitarbeiterId, DateTime datum);

        TourModel GetOffeneTour(int mitarbeiterId);

        bool IstSDTourVerfuegbar(int? bdTourID, int sdTourID);

        IList<SD_Touren> GetTourdefinitionen(int kundenId, DayOfWeek day, int? bdTourID);

        SD_Touren GetSDTour(int sdTourId);

        IList<BD_TourenAktuell> GetLaufendeTouren(int kundenId);

        IList<SD_Taetigkeiten> GetTätigkeitsartenTourErfassung();

        IList<SD_Taetigkeiten> GetTätigkeitsartenZeitErfassung();

        TourModel SpeichereTour(TourModel model);

        IEnumerable<WochenuebersichtItemModel> GetWochenuebersicht(DateTime datum);

        /// <summary>
        /// One overload takes activity, customer and tour ids separately; the other takes a whole
        /// TourModel.
        /// </summary>
        void SetLetzteTourdaten(int taetigkeitenId, int kundenId, int? tourId);

        void SetLetzteTourdaten(TourModel tour);

        ZeiterfassungModel GetPersonenzeiten();

        ZeiterfassungModel SpeicherePersonenzeiten(ZeiterfassungModel model);
    }
}
