/*
 * Checks sign-in on the device: a wrong password is rejected, a correct one leads to the main menu
 * and survives an app restart, and after the server drops its tokens, fingerprint sign-in uses the
 * stored credentials.
 */
using Xunit;

namespace App.Tests
{
    public class SignInGeraetTests : GeraetTest
    {
        [Fact]
        public void PasswortFalschWirdAbgewiesenRichtigFuehrtZumHauptmenueAuchNachNeustart()
        {
            Starte();
            var bildschirm = Aktionen("menu menuItemEinstellungen", "type editTextEinstellungenUrl " + Server.Url,
                "tap buttonEinstellungenSpeichern", "yes", "type editTextSignInBenutzername fahrer1",
                "type editTextSignInPasswort falsch", "tap buttonLogin");
            Assert.Contains("== SignInActivity", bildschirm);
            Assert.Contains("textViewSignInFehlgeschlagen: TextView \"Anmeldung fehlgeschlagen. Bitte Benutzername und Passwort prüfen.\"\n", bildschirm);

            Assert.Contains("== MainActivity", Aktionen("type editTextSignInPasswort geheim1", "tap buttonLogin"));
            // Restarting on the same data folder goes straight to the main menu, so the sign-in is
            // kept.
            Assert.Contains("== MainActivity", Starte());

            bildschirm = Aktionen("menu menuItemSignOut");
            Assert.Contains("== SignInActivity", bildschirm);
            // After signing out, the user name stays filled in, but the fingerprint is not
            // offered.
            Assert.Contains("editTextSignInBenutzername: EditText \"fahrer1\"", bildschirm);
            Assert.DoesNotContain("fingerprint: listening", bildschirm);
        }

        [Fact]
        public void FingerabdruckMeldetMitGespeichertenDatenAn()
        {
            Assert.Contains("== MainActivity", Angemeldet());
            // The server restarts: its tokens are gone, so the app's restart shows sign-in.
            Server.Daten.Tokens.Clear();
            var bildschirm = Starte();
            Assert.Contains("== SignInActivity", bildschirm);
            Assert.Contains("fingerprint: listening", bildschirm);

            // A failed finger only reports the failure. The next good finger signs in.
            Assert.Contains("OnAuthenticationFailed", Aktionen("finger fail"));
            Assert.Contains("== MainActivity", Aktionen("finger ok"));
        }
    }
}
