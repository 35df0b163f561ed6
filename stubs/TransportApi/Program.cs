// Stand-in for the transport company's REST server that Shared_Logik calls below "api/": every
// route its services use, with the meaning they give it. Bearer tokens are checked on every route
// but "token", "AppVersionCode" and "AppFehler"; the data lives in memory (Datenbestand), seeded from
// seed.json. JSON in and out is written and read by Newtonsoft, as the app does.
// Start: dotnet run --project stubs/TransportApi -- --urls http://127.0.0.1:5080
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared_Logik.Models;

namespace TransportApi
{
    public static class Programm
    {
        public static void Main(string[] args)
        {
            Erstelle(args).Run();
        }

        /// <summary>
        /// Builds the server for the given arguments (--urls sets the address); the data store is
        /// the singleton Datenbestand.
        /// </summary>
        public static WebApplication Erstelle(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var db = Datenbestand.Lade(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            builder.Services.AddSingleton(db);
            var app = builder.Build();

            // One request at a time; each route but token, AppVersionCode and AppFehler (error
            // reports come before sign-in too) needs a known token.
            var sperre = new SemaphoreSlim(1);
            app.Use(async (context, next) =>
            {
                await sperre.WaitAsync();
                try
                {
                    var pfad = context.Request.Path.Value ?? string.Empty;
                    var token = context.Request.Headers.Authorization.ToString();
                    if (!pfad.Equals("/api/token", StringComparison.OrdinalIgnoreCase) && !pfad.Equals("/api/AppVersionCode", StringComparison.OrdinalIgnoreCase)
                        && !pfad.Equals("/api/AppFehler", StringComparison.OrdinalIgnoreCase)
                        && !(token.StartsWith("Bearer ") && db.Tokens.ContainsKey(token.Substring(7))))
                        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    else
                        await next(context);
                }
                finally
                {
                    sperre.Release();
                }
            });

            var api = app.MapGroup("/api");

            api.MapPost("token", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                var zugang = db.Zugaenge.FirstOrDefault(z => z.Benutzername == form["username"] && z.Passwort == form["password"]);
                if (form["grant_type"] != "password" || zugang == null)
                    return Results.BadRequest(new { error = "invalid_grant" });
                var token = Guid.NewGuid().ToString("N");
                db.Tokens[token] = zugang;
                return Json(new LoginResponseModel { access_token = token, userName = zugang.Benutzername });
            });
            api.MapGet("AppVersionCode", () => Json(db.AppVersionCode));
            api.MapGet("SDMitarbeiter/{username}/parameter", (string username) =>
                Json(db.Zugaenge.FirstOrDefault(z => z.Benutzername == username)?.Mitarbeiter));
            api.MapPost("ValidateToken", async (HttpRequest request) =>
            {
                var user = await Lies<JObject>(request);
                var token = (string)user["MobileServiceAuthenticationToken"] ?? string.Empty;
                return Json(db.Tokens.TryGetValue(token, out var zugang) && zugang.Benutzername == (string)user["UserId"]
                            && zugang.Mitarbeiter.Id == (int?)user["MitarbeiterId"]);
            });

            api.MapGet("METASynchronisierungen", () => Json(db.Synchronisierungen));
            api.MapGet("METASynchronisierungen/{id}/parameter", (string id) =>
                JsonOderNotFound(db.Synchronisierungen.FirstOrDefault(s => s.Id == id)));
            api.MapGet("SDFuhrpark", () => Json(db.Fuhrpark));
            api.MapGet("SDKunden", () => Json(db.Kunden));
            api.MapGet("SDTouren", () => Json(db.Touren));
            api.MapGet("SDTaetigkeiten", () => Json(db.Taetigkeiten));
            api.MapGet("Einstellungen", () => Json(db.Einstellungen));
            api.MapGet("SDFuhrparkBlockiert/{id?}", (int? id) => Json(db.Blockiert(id, t => t.Fuhrpark_Id)));
            api.MapGet("SDTourenBlockiert/{id?}", (int? id) => Json(db.Blockiert(id, t => t.Tour_Id)));

            api.MapGet("BDTanken/{fahrzeugId}", (int fahrzeugId) =>
                Json(db.BDTanken.Where(t => t.Fuhrpark_Id == fahrzeugId).OrderBy(t => t.Zeitstempel).ThenBy(t => t.Id).LastOrDefault()));
            api.MapPost("BDTanken", async (HttpRequest request) =>
            {
                var tanken = await Lies<BD_Tanken>(request);
                tanken.Id = db.NeueId();
                db.BDTanken.Add(tanken);
                return Json(tanken.Id);
            });

            api.MapGet("BDTaetigkeitenMitarbeiter/{id}", (int id, DateTime datum) => Json(db.AktuelleTaetigkeit(id, datum)));
            api.MapGet("AnzahlBDTouren/{id}", (int id, DateTime datum) =>
                Json(db.BDTaetigkeiten.Where(t => t.Ma_TK && t.Mitarbeiter_Id == id && t.BDTour_Id != null && t.Datum.Date == datum.Date)
                                      .Select(t => t.BDTour_Id).Distinct().Count()));
            api.MapGet("BDTouren/{id}", (int id) => JsonOderNotFound(db.LadeTour(id)));
            api.MapGet("BDTourenArbeitszeiten/{id}", (int id, int mitarbeiterId) => JsonOderNotFound(db.LadeTour(id, mitarbeiterId)));
            api.MapPost("BDTouren", async (HttpRequest request) => Json(db.SpeichereTour(await Lies<TourModel>(request))));
            api.MapPut("BDTouren", async (HttpRequest request) => JsonOderNotFound(db.SpeichereTour(await Lies<TourModel>(request))));
            api.MapGet("BDTourenAktuell/{kundenId}", (int kundenId) =>
                Json(db.BDTouren.Where(t => t.KundenKostentraeger_Id == kundenId && t.StatusId != Datenbestand.Abgeschlossen)
                       .Select(t => new BD_TourenAktuell
                       {
                           BDTourId = t.Id,
                           Tourname = db.Touren.FirstOrDefault(s => s.Id == t.Tour_Id)?.Tourname
                                      ?? db.BDSonderfahrten.FirstOrDefault(s => s.Id == t.Sonderfahrten_Id)?.Tourbeschreibung
                       }).ToList()));

            api.MapPut("BDFileBlobBeladefotos", async (HttpRequest request) => Json(Behalte(db.Beladefotos, await Lies<FileUpload>(request))));
            api.MapPut("BDFileBlobReklamationen", async (HttpRequest request) => Json(Behalte(db.Reklamationsfotos, await Lies<FileUpload>(request))));
            api.MapDelete("BDFileBlobBeladefotos/{name}", (string name) => Json(db.Beladefotos.Remove(name)));
            api.MapDelete("BDFileBlobReklamationen/{name}", (string name) => Json(db.Reklamationsfotos.Remove(name)));
            api.MapPost("BDReklamationen", async (HttpRequest request) =>
            {
                var reklamation = await Lies<BD_Reklamation>(request);
                reklamation.Id = db.NeueId();
                db.BDReklamationen.Add(reklamation);
                return Json(reklamation.Id);
            });

            api.MapGet("BDWochenuebersicht/{id}", (int id, DateTime datum) => Json(db.Wochenuebersicht(id, datum)));

            api.MapGet("Zeiterfassung/{id}", (int id, DateTime datum) => Json(db.LadePersonenzeit(id, datum)));
            api.MapPost("Zeiterfassung", async (HttpRequest request) => SpeicherePersonenzeit(db, await Lies<ZeiterfassungModel>(request), false));
            api.MapPut("Zeiterfassung", async (HttpRequest request) => SpeicherePersonenzeit(db, await Lies<ZeiterfassungModel>(request), true));

            api.MapPost("AppFehler", async (HttpRequest request) =>
            {
                var fehler = await Lies<ErrorModel>(request);
                db.AppFehler.Add(fehler);
                Console.WriteLine("AppFehler: " + JsonConvert.SerializeObject(fehler, Formatting.Indented));
                return Json(null);
            });
            return app;
        }

        private static async Task<T> Lies<T>(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body))
                return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
        }

        /// <summary>
        /// The answer as Newtonsoft writes it; null gives an empty body, which callers read as none.
        /// </summary>
        private static IResult Json(object wert)
        {
            return Results.Content(wert == null ? string.Empty : JsonConvert.SerializeObject(wert), "application/json");
        }

        private static IResult JsonOderNotFound(object wert)
        {
            return wert == null ? Results.Text("Nicht gefunden", "text/plain", statusCode: StatusCodes.Status404NotFound) : Json(wert);
        }

        private static bool Behalte(System.Collections.Generic.Dictionary<string, FileUpload> dateien, FileUpload datei)
        {
            dateien[datei.FileName] = datei;
            return true;
        }

        /// <summary>
        /// Creates (POST) or updates (PUT, the activity must exist) a personal working time; an
        /// entered end closes it.
        /// </summary>
        private static IResult SpeicherePersonenzeit(Datenbestand db, ZeiterfassungModel model, bool update)
        {
            if (update && !db.BDTaetigkeiten.Any(t => t.Id == model.Tätigkeit.Id))
                return JsonOderNotFound(null);
            if (!update)
                model.Tätigkeit.Id = model.Arbeitszeit.Id = 0;
            db.SpeichereArbeitszeit(model.Tätigkeit, model.Arbeitszeit, null, model.Arbeitszeit.Arbeitsende.HasValue);
            if (model.Nachtschicht)
                db.Nachtschichten.Add(model.Arbeitszeit.Id);
            else
                db.Nachtschichten.Remove(model.Arbeitszeit.Id);
            return Json(model);
        }
    }
}
