// Stand-in for the company's server database behind the REST API: master data seeded from
// seed.json, movement data (tours, activities, working times, refuelling, complaints, photos)
// kept in memory only. Callers serialise access (one request at a time).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Shared_Logik.Models;

namespace TransportApi
{
    /// <summary>
    /// A seeded employee with the user name and password that the token route accepts.
    /// </summary>
    public class Zugang
    {
        public string Benutzername { get; set; }

        public string Passwort { get; set; }

        public SD_Mitarbeiter Mitarbeiter { get; set; }
    }

    public class Datenbestand
    {
        /// <summary>
        /// StatusId of a closed tour or working time; open is ArbeitszeitenStatusEnum.Offen (0).
        /// </summary>
        public const int Abgeschlossen = 1;

        private int _letzteId;

        public int AppVersionCode { get; set; }
        public List<Zugang> Zugaenge { get; set; } = new List<Zugang>();
        public List<SD_Fuhrpark> Fuhrpark { get; set; } = new List<SD_Fuhrpark>();
        public List<SD_Kunden_Kostentraeger> Kunden { get; set; } = new List<SD_Kunden_Kostentraeger>();
        public List<SD_Touren> Touren { get; set; } = new List<SD_Touren>();
        public List<SD_Taetigkeiten> Taetigkeiten { get; set; } = new List<SD_Taetigkeiten>();
        public List<EinstellungModel> Einstellungen { get; set; } = new List<EinstellungModel>();
        public List<META_Synchronisierungen> Synchronisierungen { get; set; } = new List<META_Synchronisierungen>();

        /// <summary>
        /// Bearer token → employee; a restart forgets every token.
        /// </summary>
        public Dictionary<string, Zugang> Tokens { get; } = new Dictionary<string, Zugang>();
        public List<BD_Touren> BDTouren { get; } = new List<BD_Touren>();
        public List<BD_Taetigkeiten> BDTaetigkeiten { get; } = new List<BD_Taetigkeiten>();
        public List<BD_Arbeitszeiten> BDArbeitszeiten { get; } = new List<BD_Arbeitszeiten>();
        public List<BD_Sonderfahrten> BDSonderfahrten { get; } = new List<BD_Sonderfahrten>();
        public List<BD_Lieferscheine> BDLieferscheine { get; } = new List<BD_Lieferscheine>();
        public List<BD_Beladefotos> BDBeladefotos { get; } = new List<BD_Beladefotos>();
        public List<BD_Tanken> BDTanken { get; } = new List<BD_Tanken>();
        public List<BD_Reklamation> BDReklamationen { get; } = new List<BD_Reklamation>();
        /// <summary>
        /// Ids of personal working times entered as night shift.
        /// </summary>
        public HashSet<int> Nachtschichten { get; } = new HashSet<int>();
        public Dictionary<string, FileUpload> Beladefotos { get; } = new Dictionary<string, FileUpload>();
        public Dictionary<string, FileUpload> Reklamationsfotos { get; } = new Dictionary<string, FileUpload>();
        public List<ErrorModel> AppFehler { get; } = new List<ErrorModel>();

        public static Datenbestand Lade(string pfad)
        {
            return JsonConvert.DeserializeObject<Datenbestand>(File.ReadAllText(pfad));
        }

        public int NeueId() => ++_letzteId;

        private static void Ersetze<T>(List<T> liste, T neu, Predicate<T> gleich)
        {
            liste.RemoveAll(gleich);
            liste.Add(neu);
        }

        /// <summary>
        /// Ids of the vehicles (or tour definitions) held by open tours other than tour id.
        /// </summary>
        public List<int> Blockiert(int? id, Func<BD_Touren, int?> belegt)
        {
            return BDTouren.Where(t => t.StatusId != Abgeschlossen && t.Id != id && belegt(t) > 0)
                           .Select(t => belegt(t).Value).Distinct().ToList();
        }

        /// <summary>
        /// The employee's activity of that day on an open tour whose working time is still open.
        /// </summary>
        public BD_Taetigkeiten AktuelleTaetigkeit(int mitarbeiterId, DateTime datum)
        {
            return BDTaetigkeiten.LastOrDefault(t => t.Ma_TK && t.Mitarbeiter_Id == mitarbeiterId && t.Datum.Date == datum.Date
                && BDTouren.Any(b => b.Id == t.BDTour_Id && b.StatusId != Abgeschlossen)
                && !BDArbeitszeiten.Any(a => a.BDTaetigkeit_Id == t.Id && a.StatusId == Abgeschlossen));
        }

        /// <summary>
        /// The tour with its parts; the employee activity is the tour driver's (activity Tour) or,
        /// with mitarbeiterId, that employee's latest one on the tour. Null for an unknown id.
        /// </summary>
        public TourModel LadeTour(int id, int? mitarbeiterId = null)
        {
            var tour = BDTouren.FirstOrDefault(t => t.Id == id);
            if (tour == null)
                return null;
            var taetigkeiten = BDTaetigkeiten.Where(t => t.BDTour_Id == id).ToList();
            var mitarbeiter = taetigkeiten.LastOrDefault(t => t.Ma_TK &&
                (mitarbeiterId.HasValue ? t.Mitarbeiter_Id == mitarbeiterId : t.Taetigkeiten_Id == (int)TaetigkeitEnum.Tour));
            return new TourModel
            {
                Tour = tour,
                TätigkeitMitarbeiter = mitarbeiter,
                Arbeitszeit = BDArbeitszeiten.FirstOrDefault(a => a.BDTaetigkeit_Id == mitarbeiter?.Id),
                TätigkeitFahrzeug = taetigkeiten.FirstOrDefault(t => t.Lkw_TK),
                TätigkeitTour = taetigkeiten.FirstOrDefault(t => t.Tour_TK),
                Sonderfahrt = BDSonderfahrten.FirstOrDefault(s => s.Id == tour.Sonderfahrten_Id),
                Lieferscheine = BDLieferscheine.Where(l => l.Sonderfahrten_Id == tour.Sonderfahrten_Id).ToList(),
                Beladefotos = BDBeladefotos.Where(f => f.BD_Touren_Id == id).ToList(),
                BDTourAbgeschlossen = tour.StatusId == Abgeschlossen
            };
        }

        /// <summary>
        /// Creates or updates a tour with all its parts. An employee activity other than Tour on an
        /// existing tour only adds or updates that activity and its working time. Null when the
        /// tour to update does not exist.
        /// </summary>
        public TourModel SpeichereTour(TourModel model)
        {
            var tour = model.Tour;
            if (tour.Id > 0 && !BDTouren.Any(t => t.Id == tour.Id))
                return null;
            if (tour.Id > 0 && model.TätigkeitMitarbeiter.Taetigkeiten_Id != (int)TaetigkeitEnum.Tour)
            {
                SpeichereArbeitszeit(model.TätigkeitMitarbeiter, model.Arbeitszeit, tour.Id, model.BDTourAbgeschlossen);
                return LadeTour(tour.Id, model.TätigkeitMitarbeiter.Mitarbeiter_Id);
            }

            if (tour.Id <= 0)
                tour.Id = NeueId();
            if (model.BDTourAbgeschlossen)
                tour.StatusId = Abgeschlossen;
            if (model.Sonderfahrt != null)
            {
                if (model.Sonderfahrt.Id <= 0)
                    model.Sonderfahrt.Id = NeueId();
                Ersetze(BDSonderfahrten, model.Sonderfahrt, s => s.Id == model.Sonderfahrt.Id);
                tour.Sonderfahrten_Id = model.Sonderfahrt.Id;
            }
            Ersetze(BDTouren, tour, t => t.Id == tour.Id);

            BDLieferscheine.RemoveAll(l => model.LieferscheineLoeschen.Contains(l.Id));
            foreach (var lieferschein in model.Lieferscheine)
            {
                if (lieferschein.Id <= 0)
                    lieferschein.Id = NeueId();
                lieferschein.Sonderfahrten_Id = tour.Sonderfahrten_Id ?? 0;
                Ersetze(BDLieferscheine, lieferschein, l => l.Id == lieferschein.Id);
            }

            BDBeladefotos.RemoveAll(f => model.BeladefotosLoeschen.Contains(f.Id));
            foreach (var foto in model.Beladefotos)
            {
                if (foto.Id <= 0)
                    foto.Id = NeueId();
                foto.BD_Touren_Id = tour.Id;
                Ersetze(BDBeladefotos, foto, f => f.Id == foto.Id);
            }

            BDTaetigkeiten.RemoveAll(t => t.BDTour_Id == tour.Id && (t.Lkw_TK || t.Tour_TK));
            foreach (var taetigkeit in new[] { model.TätigkeitFahrzeug, model.TätigkeitTour }.Where(t => t != null))
            {
                if (taetigkeit.Id <= 0)
                    taetigkeit.Id = NeueId();
                taetigkeit.BDTour_Id = tour.Id;
                BDTaetigkeiten.Add(taetigkeit);
            }

            SpeichereArbeitszeit(model.TätigkeitMitarbeiter, model.Arbeitszeit, tour.Id, model.BDTourAbgeschlossen);
            return LadeTour(tour.Id, model.TätigkeitMitarbeiter.Mitarbeiter_Id);
        }

        /// <summary>
        /// Stores an employee activity and its working time (on a tour, or personal with no tour).
        /// </summary>
        public void SpeichereArbeitszeit(BD_Taetigkeiten taetigkeit, BD_Arbeitszeiten arbeitszeit, int? bdTourId, bool abgeschlossen)
        {
            if (taetigkeit.Id <= 0)
                taetigkeit.Id = NeueId();
            taetigkeit.BDTour_Id = bdTourId;
            Ersetze(BDTaetigkeiten, taetigkeit, t => t.Id == taetigkeit.Id);

            if (arbeitszeit.Id <= 0)
                arbeitszeit.Id = NeueId();
            arbeitszeit.BDTaetigkeit_Id = taetigkeit.Id;
            if (abgeschlossen)
                arbeitszeit.StatusId = Abgeschlossen;
            Ersetze(BDArbeitszeiten, arbeitszeit, a => a.Id == arbeitszeit.Id);
        }

        /// <summary>
        /// The employee's open personal working time (activity without tour) of that day, or null.
        /// </summary>
        public ZeiterfassungModel LadePersonenzeit(int mitarbeiterId, DateTime datum)
        {
            var arbeitszeit = BDArbeitszeiten.LastOrDefault(a => a.Mitarbeiter_Id == mitarbeiterId && a.Datum.Date == datum.Date
                && a.StatusId != Abgeschlossen && BDTaetigkeiten.Any(t => t.Id == a.BDTaetigkeit_Id && t.BDTour_Id == null));
            if (arbeitszeit == null)
                return null;
            return new ZeiterfassungModel
            {
                Arbeitszeit = arbeitszeit,
                Tätigkeit = BDTaetigkeiten.First(t => t.Id == arbeitszeit.BDTaetigkeit_Id),
                Nachtschicht = Nachtschichten.Contains(arbeitszeit.Id)
            };
        }

        /// <summary>
        /// Monday to Sunday of the week of datum, then the sum row. Hours: end - begin - pause of
        /// each working time (tours and personal); km and customers: the employee's own tours.
        /// </summary>
        public List<WochenuebersichtItemModel> Wochenuebersicht(int mitarbeiterId, DateTime datum)
        {
            var montag = datum.Date.AddDays(-(((int)datum.DayOfWeek + 6) % 7));
            var zeilen = Enumerable.Range(0, 7).Select(i => montag.AddDays(i)).Select(tag =>
            {
                var zeiten = BDArbeitszeiten.Where(a => a.Mitarbeiter_Id == mitarbeiterId && a.Datum.Date == tag
                                                        && a.Arbeitsbeginn.HasValue && a.Arbeitsende.HasValue).ToList();
                var touren = BDTouren.Where(b => b.Zeitstempel.Date == tag && BDTaetigkeiten.Any(t => t.BDTour_Id == b.Id && t.Ma_TK
                    && t.Mitarbeiter_Id == mitarbeiterId && t.Taetigkeiten_Id == (int)TaetigkeitEnum.Tour)).ToList();
                return new WochenuebersichtItemModel
                {
                    Tag = tag.DayOfWeek,
                    Arbeitszeit = zeiten.Count == 0 ? (decimal?)null : Math.Round(zeiten.Sum(Stunden), 2),
                    Kilometer = touren.Count == 0 ? (int?)null : touren.Sum(b => (b.KM_Stand_Tourende - b.KM_Stand_Beginn) ?? 0),
                    Kunden = touren.Count == 0 ? (int?)null : touren.Sum(b => b.Kundenanzahl)
                };
            }).ToList();
            zeilen.Add(new WochenuebersichtItemModel
            {
                Summe = true,
                Arbeitszeit = zeilen.Sum(z => z.Arbeitszeit),
                Kilometer = zeilen.Sum(z => z.Kilometer),
                Kunden = zeilen.Sum(z => z.Kunden)
            });
            return zeilen;
        }

        private static decimal Stunden(BD_Arbeitszeiten arbeitszeit)
        {
            var dauer = arbeitszeit.Arbeitsende.Value - arbeitszeit.Arbeitsbeginn.Value;
            // An end before the begin is a night shift that ends the next day.
            if (dauer < TimeSpan.Zero)
                dauer += TimeSpan.FromDays(1);
            return (decimal)dauer.TotalHours - (arbeitszeit.Pause ?? 0) / 60m;
        }
    }
}
