/*
 * Edits and validates one tour held in a TourModel. SetTourdaten supplies the model, and Init can
 * fill it with fresh tour, employee-activity and work-time records; the properties then read and
 * write straight through to those sub-records. The date, vehicle and tour setters keep the linked
 * activity records in step and create them on demand. The IsValidSchritt1–3, IsValidArbeitszeit
 * and IsValidSonderfahrt methods each return the first failing ErgebnisValidierung code or OK, and
 * some of them ask services for lookups between the progress-dialog callbacks. Delivery notes and
 * load photos added here get negative ids, and removing an entry with a positive id queues it for
 * deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared_Logik.Interfaces;
using Shared_Logik.Services;

namespace Shared_Logik.Models
{
    public class TourViewModel
    {

        #region Properties



        /// <summary>
        /// Holds the edited model. It stays null until SetTourdaten runs, so any member that
        /// dereferences it fails before then.
        /// </summary>
        TourModel _tour;



        /// <summary>
        /// The setter stores null as 0 on the tour record but passes it unchanged to the employee
        /// activity's BDTour_Id, which links that activity to the tour.
        /// </summary>
        public int? BDTourId
        {
            get => _tour.Tour.Id;
            set
            {
                _tour.Tour.Id = value ?? 0;
                _tour.TätigkeitMitarbeiter.BDTour_Id = value;
            }
        }


        public bool BDTourAbgeschlossen
        {
            get => _tour.BDTourAbgeschlossen;
            set => _tour.BDTourAbgeschlossen = value;
        }

        public bool Nachtfahrt
        {
            get => _tour.Tour.Nachtfahrt;
            set => _tour.Tour.Nachtfahrt = value;
        }

        /// <summary>
        /// Returns the model's own list, so items added through it skip AddLieferschein's
        /// negative-id numbering.
        /// </summary>
        public IList<BD_Lieferscheine> Lieferscheine
        {
            get
            {
                return _tour.Lieferscheine;
            }
        }

        /// <summary>
        /// Returns the model's own list, so items added through it are not queued in
        /// BeladefotoNeuDateien the way AddBeladefoto queues them.
        /// </summary>
        public IList<BD_Beladefotos> Beladefotos
        {
            get
            {
                return _tour.Beladefotos;
            }

        }

        /// <summary>
        /// Setting the date also re-dates every linked record through SetTourDatum.
        /// </summary>
        public DateTime TourDatum
        {
            get => _tour.Tour.Zeitstempel;
            set
            {
                SetTourDatum(value);
            }
        }

        public TimeSpan? TourBeginn
        {
            get => _tour.Tour.Tourbeginn;
            set => _tour.Tour.Tourbeginn = value;
        }

        public TimeSpan? TourEnde
        {
            get => _tour.Tour.Tourende;
            set => _tour.Tour.Tourende = value;
        }

        public TimeSpan? ArbeitszeitBeginn
        {
            get => _tour.Arbeitszeit.Arbeitsbeginn;
            set => _tour.Arbeitszeit.Arbeitsbeginn = value;
        }

        public TimeSpan? ArbeitszeitEnde
        {
            get => _tour.Arbeitszeit.Arbeitsende;
            set => _tour.Arbeitszeit.Arbeitsende = value;
        }

        public int? Pause
        {
            get => _tour.Arbeitszeit.Pause;
            set => _tour.Arbeitszeit.Pause = value;
        }

        public int? KilometerStandStart
        {
            get => _tour.Tour.KM_Stand_Beginn;
            set => _tour.Tour.KM_Stand_Beginn = value;
        }

        public int? KilometerStandEnde
        {
            get => _tour.Tour.KM_Stand_Tourende;
            set => _tour.Tour.KM_Stand_Tourende = value;
        }

        public int Kundenanzahl
        {
            get => _tour.Tour.Kundenanzahl;
            set => _tour.Tour.Kundenanzahl = value;
        }

        public int Einheiten
        {
            get => _tour.Tour.Einheiten;
            set => _tour.Tour.Einheiten = value;
        }

        public string SonderfahrtNiederlassung
        {
            get => _tour.Sonderfahrt.Niederlassung;
            set => _tour.Sonderfahrt.Niederlassung = value;
        }

        public string SonderfahrtBeschreibung
        {
            get => _tour.Sonderfahrt.Tourbeschreibung;
            set => _tour.Sonderfahrt.Tourbeschreibung = value;
        }

        /// <summary>
        /// Reports null when there is no vehicle activity or when its Fuhrpark_Id is 0 or null, so
        /// callers see no vehicle rather than id 0.
        /// </summary>
        public int? FahrzeugId
        {
            get => _tour.TätigkeitFahrzeug == null || _tour.TätigkeitFahrzeug.Fuhrpark_Id == 0 ? new int?() : _tour.TätigkeitFahrzeug.Fuhrpark_Id;
            set
            {
                SetFahrzeug(value);
            }
        }

        /// <summary>
        /// When a tour activity exists, its Tour_Id is returned. Without one, the tour record's
        /// Tour_Id is reported only if it equals -99, and null otherwise. Steps 2 and 3 and
        /// IsValidArbeitszeit use this value to fetch the SD tour.
        /// </summary>
        public int? TourId
        {
            get => _tour.TätigkeitTour == null ? _tour.Tour.Tour_Id == -99 ? _tour.Tour.Tour_Id : new int?() : _tour.TätigkeitTour.Tour_Id;
            set
            {
                SetTour(value);
            }
        }

        /// <summary>
        /// Step 1 compares this value with TaetigkeitEnum.Tour to decide whether a vehicle and an
        /// SD tour are needed.
        /// </summary>
        public int TätigkeitId
        {
            get => _tour.TätigkeitMitarbeiter.Taetigkeiten_Id;
            set => _tour.TätigkeitMitarbeiter.Taetigkeiten_Id = value;
        }

        public int KundenId
        {
            get => _tour.Tour.KundenKostentraeger_Id;
            set => _tour.Tour.KundenKostentraeger_Id = value;
        }
        #endregion



        /// <summary>
        /// Checks the first step in a fixed order and returns the first failing code. Every
        /// activity needs a tour record, an employee activity with a positive activity id, and a
        /// positive customer id. The Tour activity also needs a dated vehicle activity, a vehicle
        /// id on the tour, a vehicle and SD tour that the services report as free, and set dates.
        /// All other activities need a stored tour id instead.
        /// </summary>
        public ErgebnisValidierung IsValidSchritt1(IZeiterfassungService serviceZeit,
                                                   IFahrzeugeService serviceFuhrpark,
                                                   Action<string, string> showProgressDialog,
                                                   Action closeProgressDialog)
        {
            if (_tour.Tour == null)
                return ErgebnisValidierung.KeineBDTour;

            // Each check returns at once, so every later check can rely on the earlier ones having
            // passed.
            if (_tour.TätigkeitMitarbeiter == null)
                return ErgebnisValidierung.KeinTaetigkeitMitarbeiter;

            if (!(_tour.TätigkeitMitarbeiter.Taetigkeiten_Id > 0))
                return ErgebnisValidierung.KeineTaetigkeitPerson;

            if (!(_tour.Tour?.KundenKostentraeger_Id > 0))
                return ErgebnisValidierung.KeinKunde;


            // The Tour activity is the only one that needs a vehicle and a tour; every other
            // activity only needs an existing tour id.
            if (_tour.TätigkeitMitarbeiter.Taetigkeiten_Id == (int)TaetigkeitEnum.Tour)
            {

                if (_tour.Tour == null)
                    return ErgebnisValidierung.KeineBDTour;

                if (_tour.TätigkeitFahrzeug == null)
                    return ErgebnisValidierung.KeineTaetigkeitFahrzeug;

                if (_tour.TätigkeitFahrzeug.Fuhrpark_Id <= 0)
                    return ErgebnisValidierung.KeineFahrzeugIDTaetigkeit;

                if (!(_tour.Tour.Fuhrpark_Id > 0))
                    return ErgebnisValidierung.KeineFahrzeugIDBDTour;

                // Throughout these checks, a date equal to DateTime.MinValue counts as unset.
                if (_tour.TätigkeitFahrzeug.Datum == DateTime.MinValue)
                    return ErgebnisValidierung.TaetigkeitFahrzeugDatumUngueltig;


                // The vehicle lookup is made with the tour's own id and its Fuhrpark_Id, between
                // the dialog open and close callbacks.
                showProgressDialog.Invoke("Synchronisierung", "Daten werden geladen");
                var fahrzeugVerfuegbar = serviceFuhrpark.IstFahrzeugVerfuegbar(_tour.Tour.Id, _tour.Tour.Fuhrpark_Id);
                closeProgressDialog();

                if (!fahrzeugVerfuegbar)
                    return ErgebnisValidierung.FahrzeugBlockiert;


                if (_tour.TätigkeitTour == null)
                    return ErgebnisValidierung.KeineTaetigkeitTour;


                // Rejects ids of 0 or below except -99. For example, -99 passes here and also
                // skips the availability lookup below, while 0 returns KeineSDTourIDTaetigkeit.
                if (_tour.TätigkeitTour.Tour_Id.Value <= 0 && _tour.TätigkeitTour.Tour_Id.Value != -99)
                    return ErgebnisValidierung.KeineSDTourIDTaetigkeit;

                if (_tour.TätigkeitTour.Tour_Id.Value > 0)
                {
                    showProgressDialog.Invoke("Synchronisierung", "Daten werden geladen");
                    var tourVerfuegbar = serviceZeit.IstSDTourVerfuegbar(_tour.Tour.Id, _tour.TätigkeitTour.Tour_Id.Value);
                    closeProgressDialog();

                    if (!tourVerfuegbar)
                        return ErgebnisValidierung.SDTourBlockiert;
                }

                if (_tour.Tour.Zeitstempel == DateTime.MinValue)
                    return ErgebnisValidierung.BDTourDatumUngueltig;


                if (_tour.TätigkeitTour.Datum == DateTime.MinValue)
                    return ErgebnisValidierung.TaetigkeitTourDatumUngueltig;
            }
            else
            {
                if (!(_tour.Tour?.Id > 0))
                    return ErgebnisValidierung.KeineBDTourIDTaetigkeit;
            }


            // These employee-activity checks run for every activity, after either branch above.
            if ((_tour.TätigkeitMitarbeiter?.Datum ?? DateTime.MinValue) == DateTime.MinValue)
                return ErgebnisValidierung.TaetigkeitMitarbeiterDatumUngueltig;

            if (!(_tour.TätigkeitMitarbeiter?.Mitarbeiter_Id > 0))
                return ErgebnisValidierung.KeineMitarbeiterIDTätigkeit;


            return ErgebnisValidierung.OK;
        }

        /// <summary>
        /// Checks the tour start. The SD tour is fetched once and handed to IsValidArbeitszeit, so
        /// that method does not fetch it again. Each SD tour flag counts as true when no SD tour is
        /// found or TourId is null, so a missing SD tour enforces the strictest rules.
        /// </summary>
        public ErgebnisValidierung IsValidSchritt2(IZeiterfassungService service,
                                                   Action<string, string> showProgressDialog,
                                                   Action closeProgressDialog)
        {
            SD_Touren sdTour = null;
            if (TourId.HasValue)
            {
                showProgressDialog.Invoke("Synchronisierung", "Daten werden geladen...");
                sdTour = service.GetSDTour(TourId.Value);
                closeProgressDialog();

            }

            var resultArbeitszeit = IsValidArbeitszeit(service, showProgressDialog, closeProgressDialog, sdTour);
            if (resultArbeitszeit != ErgebnisValidierung.OK)

                return resultArbeitszeit;

            if (!_tour.Tour.Tourbeginn.HasValue)
                return ErgebnisValidierung.KeinDatumTourBeginn;

            // TimeSpan.MinValue is rejected as a time, with a separate code from a missing value.
            if (_tour.Tour.Tourbeginn == TimeSpan.MinValue)
                return ErgebnisValidierung.DatumTourBeginnUngueltig;


            if (sdTour?.ArbeitszeitErforderlich ?? true)
            {
                // Arbeitsbeginn has a value here, because IsValidArbeitszeit returned OK under the
                // same flag condition and that demands a work record with a start. For example, a
                // tour start of 06:45 against a work start of 07:00 fails.
                if (_tour.Tour.Tourbeginn.Value < _tour.Arbeitszeit.Arbeitsbeginn.Value)
                    return ErgebnisValidierung.DatumTourBeginnKleinerArbeitszeitBeginn;
            }

            if (!_tour.Tour.KM_Stand_Beginn.HasValue)
                return ErgebnisValidierung.KeinKMTourBeginn;

            if (_tour.Tour.KM_Stand_Beginn.Value < 0)
                return ErgebnisValidierung.KMTourBeginnUngueltig;


            // When Abrechnungsrelavant holds, at least one customer is required.
            if (sdTour?.Abrechnungsrelavant ?? true)
            {
                if (!(_tour.Tour.Kundenanzahl > 0))
                    return ErgebnisValidierung.KundenanzahlUngueltig;
            }

            // When photos are required, a null list and an empty list give different codes.
            if (sdTour?.FotoErforderlich ?? true)
            {

                if (_tour.Beladefotos is null)
                    return ErgebnisValidierung.BeladefotoListeFehlt;


                if (_tour.Beladefotos.Count == 0)
                    return ErgebnisValidierung.KeineBeladefotos;
            }

            return ErgebnisValidierung.OK;
        }


        /// <summary>
        /// Checks the tour end. It reads Tourbeginn and KM_Stand_Beginn through .Value, so it
        /// expects step 2 to have returned OK for the same data.
        /// </summary>
        public ErgebnisValidierung IsValidSchritt3(IZeiterfassungService service,
                                                       Action<string, string> showProgressDialog,
                                                       Action closeProgressDialog)
        {
            SD_Touren sdTour = null;
            if (TourId.HasValue)
            {
                showProgressDialog.Invoke("Synchronisierung", "Daten werden geladen...");
                sdTour = service.GetSDTour(TourId.Value);
                closeProgressDialog();

            }

            var resultArbeitszeit = IsValidArbeitszeit(service, showProgressDialog, closeProgressDialog, sdTour);
            if (resultArbeitszeit != ErgebnisValidierung.OK)

                return resultArbeitszeit;


            if (sdTour?.ArbeitszeitErforderlich ?? true)
            {
                if (!_tour.Arbeitszeit.Arbeitsende.HasValue)
                    return ErgebnisValidierung.KeinArbeitszeitEnde;

                if (_tour.Arbeitszeit.Arbeitsende == TimeSpan.MinValue)
                    return ErgebnisValidierung.ArbeitszeitEndeUngueltig;
            }

            if (!_tour.Tour.Tourende.HasValue)
                return ErgebnisValidierung.KeinDatumTourEnde;

            if (_tour.Tour.Tourende == TimeSpan.MinValue)
                return ErgebnisValidierung.DatumTourEndeUngueltig;

            if (sdTour?.ArbeitszeitErforderlich ?? true)
            {
                // Arbeitsende has a value here, because the check above requires it under the same
                // condition. For example, a tour end of 17:30 with a work end of 17:00 fails.
                if (_tour.Tour.Tourende.Value > _tour.Arbeitszeit.Arbeitsende.Value)
                    return ErgebnisValidierung.DatumTourEndeGroesserArbeitszeitEnde;
            }

            // A night drive must end at an earlier clock time than it began: 22:00 to 04:00
            // passes, and 22:00 to 23:00 fails.
            if (Nachtfahrt)
            {
                if (_tour.Tour.Tourende.Value >= _tour.Tour.Tourbeginn.Value)
                    return ErgebnisValidierung.DatumTourBeginnKleinerTourEnde;
            }
            else
            {
                // By day the end must be later than the start, but an end of exactly 00:00 is
                // accepted. For example, 20:00 to 00:00 passes, and 20:00 to 19:00 fails.
                if (_tour.Tour.Tourende.Value <= _tour.Tour.Tourbeginn.Value && _tour.Tour.Tourende.Value != new TimeSpan(0, 0, 0))
                    return ErgebnisValidierung.DatumTourEndeKleinerTourBeginn;
            }

            if (!_tour.Tour.KM_Stand_Tourende.HasValue)
                return ErgebnisValidierung.KeinKMTourEnde;

            if (_tour.Tour.KM_Stand_Tourende.Value < 0)
                return ErgebnisValidierung.KMTourEndeUngültig;

            // The end reading must be strictly greater than the start: 1000 to 1000 fails, and
            // 1000 to 1085 passes.
            if (!(_tour.Tour.KM_Stand_Tourende.Value > _tour.Tour.KM_Stand_Beginn.Value))
                return ErgebnisValidierung.KMTourEndeKleinerKMTourBeginn;

            return ErgebnisValidierung.OK;
        }

        /// <summary>
        /// Checks a Sonderfahrt locally, without service calls. It needs the record and the
        /// delivery-note list, a description, at least one note, and no note with an empty barcode.
        /// </summary>
        public ErgebnisValidierung IsValidSonderfahrt()
        {
            if (_tour.Sonderfahrt == null)
                return ErgebnisValidierung.SonderfahrtObjektFehlt;

            if (_tour.Lieferscheine == null)
                return ErgebnisValidierung.LieferscheinListeFehlt;

            if (string.IsNullOrEmpty(_tour.Sonderfahrt.Tourbeschreibung))
                return ErgebnisValidierung.KeineSonderfahrtBeschreibung;

            if (_tour.Lieferscheine.Count == 0)
                return ErgebnisValidierung.KeineLieferscheine;

            if (_tour.Lieferscheine.Any(l => string.IsNullOrEmpty(l.Barcode)))
                return ErgebnisValidierung.LeererLieferschein;

            return ErgebnisValidierung.OK;
        }

        /// <summary>
        /// Validates the work-time record. It fetches the SD tour only when none is passed in and
        /// TourId has a value. When the SD tour says no work time is required, it returns OK
        /// without checking anything. Arbeitsende may still be missing; its order against
        /// Arbeitsbeginn is checked only when it is set, and step 3 later demands it.
        /// </summary>
        public ErgebnisValidierung IsValidArbeitszeit(IZeiterfassungService service,
                                                      Action<string, string> showProgressDialog,
                                                      Action closeProgressDialog,
                                                      SD_Touren sdTour = null)
        {
            if (sdTour == null && TourId.HasValue)
            {
                showProgressDialog.Invoke("Synchronisierung", "Daten werden geladen...");
                sdTour = service.GetSDTour(TourId.Value);
                closeProgressDialog();

            }

            if (sdTour?.ArbeitszeitErforderlich ?? true)
            {
                if (_tour.Arbeitszeit == null)
                    return ErgebnisValidierung.ArbeitszeitObjektFehlt;

                if (_tour.Arbeitszeit.Datum == DateTime.MinValue)
                    return ErgebnisValidierung.ArbeitszeitDatumUngueltig;

                if (!_tour.Arbeitszeit.Arbeitsbeginn.HasValue)
                    return ErgebnisValidierung.KeinArbeitszeitBeginn;

                if (_tour.Arbeitszeit.Arbeitsbeginn.Value == TimeSpan.MinValue)
                    return ErgebnisValidierung.ArbeitszeitBeginnUngueltig;

                if (!(_tour.Arbeitszeit.Mitarbeiter_Id > 0))
                    return ErgebnisValidierung.ArbeitszeitKeineMitarbeiterID;

                // Night shifts must end at an earlier clock time than they start, for example
                // 21:00 to 05:00. Day shifts must end later, for example 07:00 to 15:30.
                if (Nachtfahrt)
                {
                    if (_tour.Arbeitszeit.Arbeitsende != null && _tour.Arbeitszeit.Arbeitsende != TimeSpan.MinValue && _tour.Arbeitszeit.Arbeitsende.Value >= _tour.Arbeitszeit.Arbeitsbeginn.Value)
                        return ErgebnisValidierung.ArbeitszeitAnfangKleinerEnde;
                }
                else
                {

                    if (_tour.Arbeitszeit.Arbeitsende != null && _tour.Arbeitszeit.Arbeitsende != TimeSpan.MinValue && _tour.Arbeitszeit.Arbeitsende.Value <= _tour.Arbeitszeit.Arbeitsbeginn.Value)
                        return ErgebnisValidierung.ArbeitszeitEndeKleinerAnfang;
                }

            }

            return ErgebnisValidierung.OK;
        }

        /// <summary>
        /// Missing readings count as 0. For example, 1200 to 1350 gives 150.
        /// </summary>
        public int KilometerTour
        {
            get
            {
                var kmEnde = _tour.Tour.KM_Stand_Tourende ?? 0;
                var kmBeginn = _tour.Tour.KM_Stand_Beginn ?? 0;

                return kmEnde - kmBeginn;
            }
        }

        /// <summary>
        /// A null pause yields 0.
        /// </summary>
        public int PauseInMinuten => _tour.Arbeitszeit.Pause ?? 0;

        /// <summary>
        /// Requires the photo list to be non-null.
        /// </summary>
        public bool HasBeladeFotos => _tour.Beladefotos.Count > 0;


        /// <summary>
        /// Replaces the tour, employee-activity and work-time records with new ones, all dated
        /// datum and tied to mitarbeiterId. The model must already be set through SetTourdaten, and
        /// the lists and the other activities are left as they were.
        /// </summary>
        public void Init(int mitarbeiterId, DateTime datum)
        {
            _tour.Tour = new BD_Touren { Zeitstempel = datum };
            _tour.TätigkeitMitarbeiter = new BD_Taetigkeiten { Mitarbeiter_Id = mitarbeiterId, Datum = datum, Ma_TK = true };

            _tour.Arbeitszeit = new BD_Arbeitszeiten
            {
                Mitarbeiter_Id = mitarbeiterId,
                Datum = datum
            };


        }


        /// <summary>
        /// Puts every dated record on the tour's date. Optional records are updated only if
        /// present, but the delivery-note list must not be null.
        /// </summary>
        private void SetTourDatum(DateTime datum)
        {
            _tour.Tour.Zeitstempel = datum;
            _tour.TätigkeitMitarbeiter.Datum = datum;
            if (_tour.TätigkeitFahrzeug != null)
                _tour.TätigkeitFahrzeug.Datum = datum;

            if (_tour.TätigkeitTour != null)
                _tour.TätigkeitTour.Datum = datum;

            if (_tour.Sonderfahrt != null)
                _tour.Sonderfahrt.Zeitstempel = datum;

            _tour.Lieferscheine.ToList().ForEach(l => l.Zeitstempel = datum);
        }

        /// <summary>
        /// Creates the vehicle activity on first use, dated like the employee activity. Clearing
        /// keeps that activity and only nulls its Fuhrpark_Id. The tour's Fuhrpark_Id mirrors the
        /// choice with null stored as 0, which step 1 rejects for the Tour activity.
        /// </summary>
        private void SetFahrzeug(int? fahrzeugId)
        {
            if (fahrzeugId.HasValue)
            {
                if (_tour.TätigkeitFahrzeug == null)
                    _tour.TätigkeitFahrzeug = new BD_Taetigkeiten { Datum = _tour.TätigkeitMitarbeiter.Datum, Lkw_TK = true, Taetigkeiten_Id = 15 };

                _tour.TätigkeitFahrzeug.Fuhrpark_Id = fahrzeugId;
            }
            else
            {
                if (_tour.TätigkeitFahrzeug != null)
                    _tour.TätigkeitFahrzeug.Fuhrpark_Id = null;
            }

            _tour.Tour.Fuhrpark_Id = fahrzeugId ?? 0;
        }

        /// <summary>
        /// Unlike SetFahrzeug, clearing removes the tour activity entirely and sets the tour
        /// record's Tour_Id to null, so TourId reads null afterwards.
        /// </summary>
        private void SetTour(int? tourId)
        {
            if (tourId.HasValue)
            {
                if (_tour.TätigkeitTour == null)
                    _tour.TätigkeitTour = new BD_Taetigkeiten { Datum = _tour.TätigkeitMitarbeiter.Datum, Tour_TK = true, Taetigkeiten_Id = (int)TaetigkeitEnum.Tourbegleitung };

                _tour.TätigkeitTour.Tour_Id = tourId;
            }
            else
            {
                if (_tour.TätigkeitTour != null)
                    _tour.TätigkeitTour = null;
            }

            _tour.Tour.Tour_Id = tourId;
        }

        /// <summary>
        /// Creates the Sonderfahrt record only once, dated like the tour; repeated calls keep the
        /// existing record.
        /// </summary>
        public void InitSonderfahrt()
        {
            if (_tour.Sonderfahrt == null)
                _tour.Sonderfahrt = new BD_Sonderfahrten { Zeitstempel = _tour.Tour.Zeitstempel };
        }

        /// <summary>
        /// A new note gets an id below every existing id and never above -1. An empty list gives
        /// -1, ids {5, 8} give -1, and ids {5, -1, -2} give -3. These negative ids keep new notes
        /// apart from the positive ones that RemoveLieferschein queues for deletion.
        /// </summary>
        public void AddLieferschein(string lieferscheinNr)
        {
            var id = _tour.Lieferscheine.Count > 0 ? _tour.Lieferscheine.Min(l => l.Id) : 0;

            if (id > 0)
                id = 0;

            id--;


            _tour.Lieferscheine.Add(new BD_Lieferscheine
            {
                Zeitstempel = _tour.Tour.Zeitstempel,
                Id = id,
                Barcode = lieferscheinNr
            });
        }

        /// <summary>
        /// Removes the note with this id if there is one. Only positive ids are added to
        /// LieferscheineLoeschen, so negative-id notes from AddLieferschein just leave the list.
        /// </summary>
        public void RemoveLieferschein(long id)
        {
            var lieferschein = _tour.Lieferscheine.FirstOrDefault(l => l.Id == id);
            if (lieferschein != null)
            {
                _tour.Lieferscheine.Remove(lieferschein);

                if (lieferschein.Id > 0)
                    _tour.LieferscheineLoeschen.Add(lieferschein.Id);
            }
        }

        /// <summary>
        /// Stores the model that every other member reads and writes; call it before Init or any
        /// property.
        /// </summary>
        public void SetTourdaten(TourModel tour)
        {

            _tour = tour;

        }

        public TourModel GetTourdaten()
        {
            return _tour;
        }

        /// <summary>
        /// Ignores an empty path. Otherwise it adds a photo numbered with the same negative-id
        /// scheme as AddLieferschein and queues the file in BeladefotoNeuDateien.
        /// </summary>
        public void AddBeladefoto(string photopath)
        {
            if (string.IsNullOrEmpty(photopath))
                return;

            var id = _tour.Beladefotos.Count > 0 ? _tour.Beladefotos.Min(l => l.Id) : 0;

            if (id > 0)
                id = 0;

            id--;

            _tour.Beladefotos.Add(new BD_Beladefotos
            {
                Id = id,
                Name = photopath
            });


            _tour.BeladefotoNeuDateien.Add(new FileUpload
            {
                FileName = photopath
            });
        }

        /// <summary>
        /// A photo with a positive id queues both its id and its file name for deletion; a photo
        /// with a negative id is only dropped from the list.
        /// </summary>
        public void RemoveBeladefoto(long id)
        {
            var beladefoto = _tour.Beladefotos.FirstOrDefault(l => l.Id == id);
            if (beladefoto != null)
            {
                _tour.Beladefotos.Remove(beladefoto);

                if (beladefoto.Id > 0)
                {
                    _tour.BeladefotosLoeschen.Add(beladefoto.Id);
                    _tour.BeladefotoLoeschenDateien.Add(new FileUpload
                    {
                        FileName = beladefoto.Name
                    });
                }
            }
        }
    }
}
