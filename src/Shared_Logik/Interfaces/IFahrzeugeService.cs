/*
 * Vehicle services: the vehicle list, optionally for a tour, availability per tour, refuelling
 * records, and the last used vehicle, which can be set by id or from a tour.
 */
using Shared_Logik.Models;
using System.Collections.Generic;

namespace Shared_Logik.Interfaces
{
    public interface IFahrzeugeService : IServiceBase
    {
        IList<SD_Fuhrpark> GetFahrzeuge(int? bdTourId = null);

        bool IstFahrzeugVerfuegbar(int? bdTourID, int fuhrparkId);

        BD_Tanken GetLetzteBetankung(int fahrzeugID);

        bool SpeichereBetankung(BD_Tanken betankung);

        int? GetLetztesFahrzeug();

        void SetLetztesFahrzeug(int fahrzeugId);

        void SetLetztesFahrzeug(TourModel tour);
    }
}
