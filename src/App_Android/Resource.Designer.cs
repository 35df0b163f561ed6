#pragma warning disable 1591

namespace App_Android {
    
    
    /// <summary>
    ///  Resource Designer
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public class Resource {
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }

        public static void UpdateIdValues() {
            global::ZXing.Mobile.Resource.Id.contentFrame = global::App_Android.Resource.Id.contentFrame;
            global::ZXing.Mobile.Resource.Layout.zxingscanneractivitylayout = global::App_Android.Resource.Layout.zxingscanneractivitylayout;
            global::ZXing.Mobile.Resource.Layout.zxingscannerfragmentlayout = global::App_Android.Resource.Layout.zxingscannerfragmentlayout;
        }

        public class Array {
            
            public const int androidcolors = 2131034112;
            
            static Array() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Array() {
            }
        }
        
        public class Attribute {
            
            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
        
        public class Color {
            
            public const int backgroundColor = 2130968581;
            
            public const int bg_input = 2130968583;
            
            public const int bg_input_dark = 2130968584;
            
            public const int bg_label = 2130968582;
            
            public const int buttonTextColor = 2130968577;
            
            public const int devider = 2130968576;
            
            public const int editTextColor = 2130968579;
            
            public const int error = 2130968589;
            
            public const int errorTextColor = 2130968580;
            
            public const int labelTextColor = 2130968578;
            
            public const int tc_input = 2130968587;
            
            public const int tc_input_error = 2130968588;
            
            public const int tc_label = 2130968586;
            
            public const int tc_labelDefault = 2130968585;
            
            static Color() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color() {
            }
        }
        
        public class Drawable {
            
            public const int barcode = 2130837504;
            
            public const int circle_shape = 2130837505;
            
            public const int circular_progress_bar = 2130837506;
            
            public const int custom_btn_arsenic = 2130837507;
            
            public const int custom_btn_menu = 2130837508;
            
            public const int custom_btn_red = 2130837509;
            
            public const int ic_add_a_photo_black_48dp = 2130837510;
            
            public const int ic_assignment_black_48dp = 2130837511;
            
            public const int ic_create_black_48dp = 2130837512;
            
            public const int ic_directions_walk_black_48dp = 2130837513;
            
            public const int ic_explicit_black_48dp = 2130837514;
            
            public const int ic_group_black_48dp = 2130837515;
            
            public const int ic_image_black_48dp = 2130837516;
            
            public const int ic_local_gas_station_black_48dp = 2130837517;
            
            public const int ic_local_shipping_black_48dp = 2130837518;
            
            public const int ic_network_check_black_48dp = 2130837519;
            
            public const int ic_person_black_48dp = 2130837520;
            
            public const int ic_restaurant_black_48dp = 2130837521;
            
            public const int ic_schedule_black_48dp = 2130837522;
            
            public const int ic_timeline_black_48dp = 2130837523;
            
            public const int Icon = 2130837524;
            
            public const int mh_trans_logo = 2130837525;
            
            public const int personalzeiterfassung = 2130837526;
            
            public const int reklamation = 2130837527;
            
            public const int tanken = 2130837528;
            
            public const int tourzeiterfassung = 2130837529;
            
            public const int wochenuebersicht = 2130837530;
            
            public const int NoPhoto = 2130837531;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public class Id {
            
            public const int BtnColorPickerCancel = 2131230841;
            
            public const int BtnColorPickerOk = 2131230842;
            
            public const int ViewColorPickerHelper = 2131230766;
            
            public const int buttonEinstellungenSpeichern = 2131230735;
            
            public const int buttonLogin = 2131230806;
            
            public const int buttonPZEMenu = 2131230767;
            
            public const int buttonPZESchritt1Weiter = 2131230768;
            
            public const int buttonPZESchritt2Weiter = 2131230776;
            
            public const int buttonPersonalZeiterfassung = 2131230738;
            
            public const int buttonReklamation = 2131230739;
            
            public const int buttonReklamationBarcode = 2131230783;
            
            public const int buttonReklamationBeenden = 2131230795;
            
            public const int buttonReklamationFoto = 2131230793;
            
            public const int buttonReklamationGalerie = 2131230794;
            
            public const int buttonTanken = 2131230740;
            
            public const int buttonTankenBeenden = 2131230828;
            
            public const int buttonTourZeiterfassung = 2131230737;
            
            public const int buttonUpdateAktualisieren = 2131230846;
            
            public const int buttonWocheneubersicht = 2131230741;
            
            public const int buttonZEArbeitszeitWeiter = 2131230899;
            
            public const int buttonZEBarcode = 2131230965;
            
            public const int buttonZEFoto = 2131230931;
            
            public const int buttonZEGalerie = 2131230932;
            
            public const int buttonZELieferscheinHinzu = 2131230970;
            
            public const int buttonZEMenu = 2131230898;
            
            public const int buttonZESchritt1Weiter = 2131230916;
            
            public const int buttonZESchritt2Weiter = 2131230934;
            
            public const int buttonZESchritt3Weiter = 2131230943;
            
            public const int buttonZESchritt4Weiter = 2131230959;
            
            public const int buttonZESonderfahrtWeiter = 2131230980;
            
            public const int checkboxPZENachtschicht = 2131230753;
            
            public const int checkboxSignInPasswortSichtbar = 2131230803;
            
            public const int checkboxZENachtfahrt = 2131230890;
            
            public const int contentFrame = 2131230981;
            
            public const int deviderBottomZELieferscheinHinzu = 2131230971;
            
            public const int deviderLeftZELieferscheinHinzu = 2131230968;
            
            public const int deviderRightZELieferscheinHinzu = 2131230969;
            
            public const int deviderTopZELieferscheinHinzu = 2131230967;
            
            public const int editTextEinstellungenReadWriteTimeout = 2131230734;
            
            public const int editTextEinstellungenTimeout = 2131230731;
            
            public const int editTextEinstellungenUrl = 2131230728;
            
            public const int editTextReklamationBeschreibung = 2131230788;
            
            public const int editTextReklamationLieferscheinnummer = 2131230784;
            
            public const int editTextSignInBenutzername = 2131230799;
            
            public const int editTextSignInPasswort = 2131230802;
            
            public const int editTextTankenAktuellerKMStand = 2131230817;
            
            public const int editTextTankenLiter = 2131230821;
            
            public const int editTextZEEinheiten = 2131230927;
            
            public const int editTextZEKMTourbeginn = 2131230918;
            
            public const int editTextZEKMTourende = 2131230942;
            
            public const int editTextZEKundenanzahl = 2131230923;
            
            public const int editTextZENeuerLieferschein = 2131230966;
            
            public const int editTextZENiederlassung = 2131230975;
            
            public const int editTextZETourbeschreibung = 2131230979;
            
            public const int fotofuctions = 2131230792;
            
            public const int gridLayoutPZETopPanel = 2131230742;
            
            public const int gridLayoutReklamationTopPanel = 2131230777;
            
            public const int gridLayoutTankenTopPanel = 2131230807;
            
            public const int gridLayoutWochenuebersichtTopPanel = 2131230847;
            
            public const int gridLayoutZETopPanel = 2131230887;
            
            public const int imageViewCustomListViewItem = 2131230736;
            
            public const int imageViewEinstellungenLogo = 2131230725;
            
            public const int imageViewPZEArbeitsbeginnIcon = 2131230756;
            
            public const int imageViewPZEArbeitsendeIcon = 2131230764;
            
            public const int imageViewPZEKundeIcon = 2131230751;
            
            public const int imageViewPZELogo = 2131230744;
            
            public const int imageViewPZEPauseIcon = 2131230760;
            
            public const int imageViewPZETaetigkeitIcon = 2131230747;
            
            public const int imageViewReklamationBeschreibungIcon = 2131230787;
            
            public const int imageViewReklamationFoto = 2131230791;
            
            public const int imageViewReklamationLieferscheinnummerIcon = 2131230782;
            
            public const int imageViewReklamationLogo = 2131230779;
            
            public const int imageViewSignInLogo = 2131230796;
            
            public const int imageViewSonderfahrtLogo = 2131230960;
            
            public const int imageViewTankenAktuellerKMStandIcon = 2131230816;
            
            public const int imageViewTankenFahrzeugIcon = 2131230812;
            
            public const int imageViewTankenLiterIcon = 2131230820;
            
            public const int imageViewTankenLogo = 2131230809;
            
            public const int imageViewWochenuebersichtLogo = 2131230849;
            
            public const int imageViewZEArbeitsbeginnIcon = 2131230831;
            
            public const int imageViewZEArbeitsendeIcon = 2131230896;
            
            public const int imageViewZEEinheitenIcon = 2131230926;
            
            public const int imageViewZEFahrzeugIcon = 2131230914;
            
            public const int imageViewZEKMTourbeginIcon = 2131230837;
            
            public const int imageViewZEKMTourbeginnIcon = 2131230917;
            
            public const int imageViewZEKMTourendeIcon = 2131230941;
            
            public const int imageViewZEKundeIcon = 2131230906;
            
            public const int imageViewZEKundenanzahlIcon = 2131230922;
            
            public const int imageViewZELieferscheinnummerIcon = 2131230964;
            
            public const int imageViewZELogo = 2131230889;
            
            public const int imageViewZENiederlassungIcon = 2131230974;
            
            public const int imageViewZEPauseIcon = 2131230892;
            
            public const int imageViewZETaetigkeitIcon = 2131230902;
            
            public const int imageViewZETourIcon = 2131230910;
            
            public const int imageViewZETourbeginIcon = 2131230919;
            
            public const int imageViewZETourbeginnIcon = 2131230833;
            
            public const int imageViewZETourbeschreibungIcon = 2131230978;
            
            public const int imageViewZETourendeIcon = 2131230937;
            
            public const int listviewZEBeladefotos = 2131230930;
            
            public const int listviewZELieferscheinNummern = 2131230963;
            
            public const int menuItemSignOut = 2131230720;
            
            public const int menuItemVersion = 2131230721;
            
            public const int navigationButtons = 2131230933;
            
            public const int progressBarUpdate = 2131230845;
            
            public const int scroll = 2131230724;
            
            public const int spinnerPZEKunde = 2131230752;
            
            public const int spinnerPZETaetigkeit = 2131230748;
            
            public const int spinnerTankenFahrzeug = 2131230813;
            
            public const int spinnerZEFahrzeug = 2131230915;
            
            public const int spinnerZEKunde = 2131230907;
            
            public const int spinnerZETaetigkeit = 2131230903;
            
            public const int spinnerZETour = 2131230911;
            
            public const int tableLayoutWochenuebersicht = 2131230850;
            
            public const int textViewCustomListViewItem = 2131230722;
            
            public const int textViewCustomSpinnerItem = 2131230723;
            
            public const int textViewEinstellgungenReadWriteTimeout = 2131230732;
            
            public const int textViewEinstellgungenReadWriteTimeoutDevider = 2131230733;
            
            public const int textViewEinstellgungenTimeout = 2131230729;
            
            public const int textViewEinstellgungenTimeoutDevider = 2131230730;
            
            public const int textViewEinstellungenUrl = 2131230726;
            
            public const int textViewEinstellungenUrlDevider = 2131230727;
            
            public const int textViewPZEArbeitsbeginn = 2131230754;
            
            public const int textViewPZEArbeitsbeginnDevider = 2131230755;
            
            public const int textViewPZEArbeitsbeginnValue = 2131230757;
            
            public const int textViewPZEArbeitsende = 2131230762;
            
            public const int textViewPZEArbeitsendeDevider = 2131230763;
            
            public const int textViewPZEArbeitsendeValue = 2131230765;
            
            public const int textViewPZEArbeitszeitNetto = 2131230773;
            
            public const int textViewPZEArbeitszeitNettoValue = 2131230774;
            
            public const int textViewPZEDatum = 2131230743;
            
            public const int textViewPZEKunde = 2131230749;
            
            public const int textViewPZEKundeDevider = 2131230750;
            
            public const int textViewPZEKundeValue = 2131230770;
            
            public const int textViewPZEPause = 2131230758;
            
            public const int textViewPZEPauseDevider = 2131230759;
            
            public const int textViewPZEPauseValue = 2131230761;
            
            public const int textViewPZETaetigkeit = 2131230745;
            
            public const int textViewPZETaetigkeitDevider = 2131230746;
            
            public const int textViewPZETaetigkeitValue = 2131230769;
            
            public const int textViewReklamationBeschreibung = 2131230785;
            
            public const int textViewReklamationBeschreibungDevider = 2131230786;
            
            public const int textViewReklamationDatum = 2131230778;
            
            public const int textViewReklamationFoto = 2131230789;
            
            public const int textViewReklamationFotoDevider = 2131230790;
            
            public const int textViewReklamationLieferscheinnummer = 2131230780;
            
            public const int textViewReklamationLieferscheinnummerDevider = 2131230781;
            
            public const int textViewSignInBenutzername = 2131230797;
            
            public const int textViewSignInBenutzernameDevider = 2131230798;
            
            public const int textViewSignInFehlgeschlagen = 2131230804;
            
            public const int textViewSignInPasswort = 2131230800;
            
            public const int textViewSignInPasswortDevider = 2131230801;
            
            public const int textViewSignInProzess = 2131230805;
            
            public const int textViewTankenAktuellerKMStand = 2131230814;
            
            public const int textViewTankenAktuellerKMStandDevider = 2131230815;
            
            public const int textViewTankenDatum = 2131230808;
            
            public const int textViewTankenFahrzeug = 2131230810;
            
            public const int textViewTankenFahrzeugDevider = 2131230811;
            
            public const int textViewTankenKMStandLetzteBetankung = 2131230822;
            
            public const int textViewTankenKMStandLetzteBetankungDevider = 2131230823;
            
            public const int textViewTankenKMStandLetzteBetankungWert = 2131230824;
            
            public const int textViewTankenLiter = 2131230818;
            
            public const int textViewTankenLiterDevider = 2131230819;
            
            public const int textViewTankenVerbrauch = 2131230825;
            
            public const int textViewTankenVerbrauchDevider = 2131230826;
            
            public const int textViewTankenVerbrauchWert = 2131230827;
            
            public const int textViewUpdateBeschreibung = 2131230843;
            
            public const int textViewUpdateFehlgeschlagen = 2131230844;
            
            public const int textViewWochenuebersichtDatum = 2131230848;
            
            public const int textViewWochenuebersichtDi = 2131230859;
            
            public const int textViewWochenuebersichtDiKM = 2131230861;
            
            public const int textViewWochenuebersichtDiKunden = 2131230862;
            
            public const int textViewWochenuebersichtDiStunden = 2131230860;
            
            public const int textViewWochenuebersichtDo = 2131230867;
            
            public const int textViewWochenuebersichtDoKM = 2131230869;
            
            public const int textViewWochenuebersichtDoKunden = 2131230870;
            
            public const int textViewWochenuebersichtDoStunden = 2131230868;
            
            public const int textViewWochenuebersichtFr = 2131230871;
            
            public const int textViewWochenuebersichtFrKM = 2131230873;
            
            public const int textViewWochenuebersichtFrKunden = 2131230874;
            
            public const int textViewWochenuebersichtFrStunden = 2131230872;
            
            public const int textViewWochenuebersichtKM = 2131230853;
            
            public const int textViewWochenuebersichtKunden = 2131230854;
            
            public const int textViewWochenuebersichtMi = 2131230863;
            
            public const int textViewWochenuebersichtMiKM = 2131230865;
            
            public const int textViewWochenuebersichtMiKunden = 2131230866;
            
            public const int textViewWochenuebersichtMiStunden = 2131230864;
            
            public const int textViewWochenuebersichtMo = 2131230855;
            
            public const int textViewWochenuebersichtMoKM = 2131230857;
            
            public const int textViewWochenuebersichtMoKunden = 2131230858;
            
            public const int textViewWochenuebersichtMoStunden = 2131230856;
            
            public const int textViewWochenuebersichtSa = 2131230875;
            
            public const int textViewWochenuebersichtSaKM = 2131230877;
            
            public const int textViewWochenuebersichtSaKunden = 2131230878;
            
            public const int textViewWochenuebersichtSaStunden = 2131230876;
            
            public const int textViewWochenuebersichtSo = 2131230879;
            
            public const int textViewWochenuebersichtSoKM = 2131230881;
            
            public const int textViewWochenuebersichtSoKunden = 2131230882;
            
            public const int textViewWochenuebersichtSoStunden = 2131230880;
            
            public const int textViewWochenuebersichtStunden = 2131230852;
            
            public const int textViewWochenuebersichtSumme = 2131230883;
            
            public const int textViewWochenuebersichtSummeKM = 2131230885;
            
            public const int textViewWochenuebersichtSummeKunden = 2131230886;
            
            public const int textViewWochenuebersichtSummeStunden = 2131230884;
            
            public const int textViewWochenuebersichtTag = 2131230851;
            
            public const int textViewZEArbeitsbeginn = 2131230829;
            
            public const int textViewZEArbeitsbeginnDevider = 2131230830;
            
            public const int textViewZEArbeitsbeginnValue = 2131230832;
            
            public const int textViewZEArbeitsende = 2131230894;
            
            public const int textViewZEArbeitsendeDevider = 2131230895;
            
            public const int textViewZEArbeitsendeValue = 2131230897;
            
            public const int textViewZEArbeitszeitNetto = 2131230957;
            
            public const int textViewZEArbeitszeitNettoDevider1 = 2131230955;
            
            public const int textViewZEArbeitszeitNettoDevider2 = 2131230956;
            
            public const int textViewZEArbeitszeitNettoValue = 2131230958;
            
            public const int textViewZEBeladefotos = 2131230928;
            
            public const int textViewZEBeladefotosDevider = 2131230929;
            
            public const int textViewZEBeladezeit = 2131230951;
            
            public const int textViewZEBeladezeitValue = 2131230952;
            
            public const int textViewZEDatum = 2131230888;
            
            public const int textViewZEEinheiten = 2131230924;
            
            public const int textViewZEEinheitenDevider = 2131230925;
            
            public const int textViewZEEinheitenValue = 2131230950;
            
            public const int textViewZEFahrzeug = 2131230912;
            
            public const int textViewZEFahrzeugDevider = 2131230913;
            
            public const int textViewZEKMTourbeginn = 2131230838;
            
            public const int textViewZEKMTourbeginnDevider = 2131230839;
            
            public const int textViewZEKMTourbeginnValue = 2131230840;
            
            public const int textViewZEKMTourende = 2131230939;
            
            public const int textViewZEKMTourendeDevider = 2131230940;
            
            public const int textViewZEKMTourendeValue = 2131230946;
            
            public const int textViewZEKunde = 2131230904;
            
            public const int textViewZEKundeDevider = 2131230905;
            
            public const int textViewZEKundenDevider1 = 2131230771;
            
            public const int textViewZEKundenDevider2 = 2131230772;
            
            public const int textViewZEKundenanzahl = 2131230920;
            
            public const int textViewZEKundenanzahlDevider = 2131230921;
            
            public const int textViewZEKundenanzahlValue = 2131230949;
            
            public const int textViewZELieferscheinnummer = 2131230961;
            
            public const int textViewZELieferscheinnummerDevider = 2131230962;
            
            public const int textViewZENiederlassung = 2131230972;
            
            public const int textViewZENiederlassungDevider = 2131230973;
            
            public const int textViewZEPause = 2131230775;
            
            public const int textViewZEPauseDevider = 2131230891;
            
            public const int textViewZEPauseValue = 2131230893;
            
            public const int textViewZETaetigkeit = 2131230900;
            
            public const int textViewZETaetigkeitDevider = 2131230901;
            
            public const int textViewZETageskilometer = 2131230947;
            
            public const int textViewZETageskilometerValue = 2131230948;
            
            public const int textViewZETour = 2131230908;
            
            public const int textViewZETourDevider = 2131230909;
            
            public const int textViewZETourbeginn = 2131230834;
            
            public const int textViewZETourbeginnDevider = 2131230835;
            
            public const int textViewZETourbeginnValue = 2131230836;
            
            public const int textViewZETourbeschreibung = 2131230976;
            
            public const int textViewZETourbeschreibungDevider = 2131230977;
            
            public const int textViewZETourende = 2131230935;
            
            public const int textViewZETourendeDevider = 2131230936;
            
            public const int textViewZETourendeValue = 2131230938;
            
            public const int textViewZETourname = 2131230944;
            
            public const int textViewZETournameValue = 2131230945;
            
            public const int textViewZETourzeit = 2131230953;
            
            public const int textViewZETourzeitValue = 2131230954;
            
            public const int Beschreibung = 2131230982;
            
            public const int ButtonSonderfahrtWeiter = 2131230983;
            
            public const int ButtonWeiter = 2131230984;
            
            public const int Kennzeichen = 2131230985;
            
            public const int Niederlassung = 2131230986;
            
            public const int addLieferschein = 2131230987;
            
            public const int labBDTour = 2131230988;
            
            public const int labFahrzeug = 2131230989;
            
            public const int lieferscheinList = 2131230990;
            
            public const int lieferscheinNr = 2131230991;
            
            public const int menuItemEinstellungen = 2131230992;
            
            public const int reklamationAnpassenBeschreibung = 2131230993;
            
            public const int reklamationAnpassenDatum = 2131230994;
            
            public const int reklamationAnpassenImagePreview = 2131230995;
            
            public const int reklamationAnpassenLieferscheinButton = 2131230996;
            
            public const int reklamationAnpassenLieferscheinnummer = 2131230997;
            
            public const int reklamationAnpassenLinkeButton = 2131230998;
            
            public const int reklamationAnpassenMenueButton = 2131230999;
            
            public const int reklamationAnpassenRechteButton = 2131231000;
            
            public const int scan_button = 2131231001;
            
            public const int scnKunden = 2131231002;
            
            public const int scnTaetigkeiten = 2131231003;
            
            public const int scnTouren = 2131231004;
            
            public const int searchBDTour = 2131231005;
            
            public const int tankenMenuButton = 2131231006;
            
            public const int tankenautocomplete = 2131231007;
            
            public const int tankendatum = 2131231008;
            
            public const int tankendurchschnittVerbrauch = 2131231009;
            
            public const int tankenkmStand = 2131231010;
            
            public const int tankenkmStandLetzteBetankung = 2131231011;
            
            public const int tankenliter = 2131231012;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public class Layout {
            
            public const int AppMenu = 2130903040;
            
            public const int CustomListViewEditItem = 2130903041;
            
            public const int CustomSpinnerItem = 2130903042;
            
            public const int EinstellungenAnonym = 2130903043;
            
            public const int ImageViewListViewItem = 2130903044;
            
            public const int Main = 2130903045;
            
            public const int PersonenzeiterfassungSchritt1 = 2130903046;
            
            public const int PersonenzeiterfassungSchritt2 = 2130903047;
            
            public const int Reklamation = 2130903048;
            
            public const int SignIn = 2130903049;
            
            public const int Tanken = 2130903050;
            
            public const int trash = 2130903051;
            
            public const int Update = 2130903052;
            
            public const int Wochenuebersicht = 2130903053;
            
            public const int ZeiterfassungArbeitszeit = 2130903054;
            
            public const int ZeiterfassungSchritt1 = 2130903055;
            
            public const int ZeiterfassungSchritt2 = 2130903056;
            
            public const int ZeiterfassungSchritt3 = 2130903057;
            
            public const int ZeiterfassungSchritt4 = 2130903058;
            
            public const int ZeiterfassungSonderfahrt = 2130903059;
            
            public const int zxingscanneractivitylayout = 2130903060;

            public const int zxingscannerfragmentlayout = 2130903061;
            
            public const int ReklamationLayout = 2130903062;
            
            public const int SignInMenu = 2130903063;
            
            public const int TankenLayout = 2130903064;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }

        public class String {
            
            public const int alertEinstellungenSpeichern = 2131099806;
            
            public const int alertReklamationUngueltigeDatenBeschreibung = 2131099791;
            
            public const int alertReklamationUngueltigeDatenDatum = 2131099794;
            
            public const int alertReklamationUngueltigeDatenFoto = 2131099792;
            
            public const int alertReklamationUngueltigeDatenLieferschein = 2131099793;
            
            public const int alertTankenSpeichernFehlgeschlagen = 2131099668;
            
            public const int alertTankenUngueltigeDatenDatum = 2131099672;
            
            public const int alertTankenUngueltigeDatenFahrzeug = 2131099671;
            
            public const int alertTankenUngueltigeDatenKM = 2131099669;
            
            public const int alertTankenUngueltigeDatenLiter = 2131099670;
            
            public const int alertValidierungArbeitszeitAnfangKleinerEnde = 2131099725;
            
            public const int alertValidierungArbeitszeitBeginnUngueltig = 2131099722;
            
            public const int alertValidierungArbeitszeitDatumUngueltig = 2131099720;
            
            public const int alertValidierungArbeitszeitEndeKleinerAnfang = 2131099724;
            
            public const int alertValidierungArbeitszeitEndeUngueltig = 2131099752;
            
            public const int alertValidierungArbeitszeitKeineMitarbeiterID = 2131099723;
            
            public const int alertValidierungArbeitszeitObjektFehlt = 2131099719;
            
            public const int alertValidierungBDTourDatumUngueltig = 2131099730;
            
            public const int alertValidierungBeladefotoListeFehlt = 2131099750;
            
            public const int alertValidierungDatumTourBeginnKleinerArbeitszeitBeginn = 2131099745;
            
            public const int alertValidierungDatumTourBeginnKleinerTourEnde = 2131099760;
            
            public const int alertValidierungDatumTourBeginnUngueltig = 2131099744;
            
            public const int alertValidierungDatumTourEndeGroesserArbeitszeitEnde = 2131099758;
            
            public const int alertValidierungDatumTourEndeKleinerTourBeginn = 2131099759;
            
            public const int alertValidierungDatumTourEndeUngueltig = 2131099757;
            
            public const int alertValidierungFahrzeugBlockiert = 2131099741;
            
            public const int alertValidierungKMTourBeginnUngueltig = 2131099747;
            
            public const int alertValidierungKMTourEndeKleinerKMTourBeginn = 2131099755;
            
            public const int alertValidierungKMTourEndeUngültig = 2131099754;
            
            public const int alertValidierungKeinArbeitszeitBeginn = 2131099721;
            
            public const int alertValidierungKeinArbeitszeitEnde = 2131099751;
            
            public const int alertValidierungKeinDatumTourBeginn = 2131099743;
            
            public const int alertValidierungKeinDatumTourEnde = 2131099756;
            
            public const int alertValidierungKeinKMTourBeginn = 2131099746;
            
            public const int alertValidierungKeinKMTourEnde = 2131099753;
            
            public const int alertValidierungKeinKunde = 2131099737;
            
            public const int alertValidierungKeinTaetigkeitMitarbeiter = 2131099726;
            
            public const int alertValidierungKeineBDTour = 2131099727;
            
            public const int alertValidierungKeineBDTourIDTaetigkeit = 2131099736;
            
            public const int alertValidierungKeineBeladefotos = 2131099749;
            
            public const int alertValidierungKeineFahrzeugIDBDTour = 2131099734;
            
            public const int alertValidierungKeineFahrzeugIDTaetigkeit = 2131099733;
            
            public const int alertValidierungKeineLieferscheine = 2131099717;
            
            public const int alertValidierungKeineMitarbeiterIDTätigkeit = 2131099739;
            
            public const int alertValidierungKeineSDTourIDTaetigkeit = 2131099735;
            
            public const int alertValidierungKeineSonderfahrtBeschreibung = 2131099716;
            
            public const int alertValidierungKeineTaetigkeitFahrzeug = 2131099728;
            
            public const int alertValidierungKeineTaetigkeitPerson = 2131099740;
            
            public const int alertValidierungKeineTaetigkeitTour = 2131099729;
            
            public const int alertValidierungKundenanzahlUngueltig = 2131099748;
            
            public const int alertValidierungLeererLieferschein = 2131099718;
            
            public const int alertValidierungLieferscheinListeFehlt = 2131099715;
            
            public const int alertValidierungSDTourBlockiert = 2131099742;
            
            public const int alertValidierungSonderfahrtObjektFehlt = 2131099714;
            
            public const int alertValidierungTaetigkeitFahrzeugDatumUngueltig = 2131099731;
            
            public const int alertValidierungTaetigkeitMitarbeiterDatumUngueltig = 2131099738;
            
            public const int alertValidierungTaetigkeitTourDatumUngueltig = 2131099732;
            
            public const int alertValidierungUnbekannt = 2131099797;
            
            public const int alertZERueckfrageSpeichern = 2131099796;
            
            public const int alertZESchritt1AnlegenRueckfrageErsteBDTour = 2131099701;
            
            public const int alertZESchritt1AnlegenRueckfrageWeitereBDTour = 2131099702;
            
            public const int alertZESpeichernFehlgeschlagen = 2131099795;
            
            public const int buttonAbbrechen = 2131099712;
            
            public const int buttonEinstellungenSpeichern = 2131099805;
            
            public const int buttonOK = 2131099713;
            
            public const int buttonPZEMenu = 2131099768;
            
            public const int buttonPZESchritt1Weiter = 2131099769;
            
            public const int buttonPZESchritt2Weiter = 2131099770;
            
            public const int buttonPersonalZeiterfassung = 2131099658;
            
            public const int buttonReklamation = 2131099660;
            
            public const int buttonReklamationBeenden = 2131099787;
            
            public const int buttonReklamationFoto = 2131099789;
            
            public const int buttonReklamationGalerie = 2131099790;
            
            public const int buttonSignIn = 2131099651;
            
            public const int buttonTanken = 2131099659;
            
            public const int buttonTankenBeenden = 2131099667;
            
            public const int buttonTourZeiterfassung = 2131099657;
            
            public const int buttonUpdateAktualisieren = 2131099798;
            
            public const int buttonWocheneubersicht = 2131099661;
            
            public const int buttonWochenuebersichtBeenden = 2131099783;
            
            public const int buttonZEArbeitszeitWeiter = 2131099709;
            
            public const int buttonZEFoto = 2131099678;
            
            public const int buttonZEGalerie = 2131099679;
            
            public const int buttonZELieferscheinHinzu = 2131099710;
            
            public const int buttonZEMenu = 2131099677;
            
            public const int buttonZESchritt1AnlegenRueckfrageAbbruch = 2131099704;
            
            public const int buttonZESchritt1AnlegenRueckfrageJa = 2131099703;
            
            public const int buttonZESchritt1Weiter = 2131099705;
            
            public const int buttonZESchritt2Weiter = 2131099706;
            
            public const int buttonZESchritt3Weiter = 2131099707;
            
            public const int buttonZESchritt4Weiter = 2131099708;
            
            public const int buttonZESonderfahrtWeiter = 2131099711;
            
            public const int checkboxPZENachtschicht = 2131099767;
            
            public const int checkboxSignInPasswortSichtbar = 2131099654;
            
            public const int checkboxZENachtfahrt = 2131099700;
            
            public const int itemBitteWaehlen = 2131099648;
            
            public const int labelSignInBenutzername = 2131099652;
            
            public const int labelSignInFehlgeschlagen = 2131099655;
            
            public const int labelSignInPasswort = 2131099653;
            
            public const int labelSignInProzess = 2131099656;
            
            public const int menuItemSignOut = 2131099650;
            
            public const int menuItemVersion = 2131099649;
            
            public const int textViewEinstellgungenReadWriteTimeout = 2131099804;
            
            public const int textViewEinstellgungenTimeout = 2131099803;
            
            public const int textViewEinstellungenUrl = 2131099802;
            
            public const int textViewPZEArbeitsbeginn = 2131099763;
            
            public const int textViewPZEArbeitsende = 2131099764;
            
            public const int textViewPZEArbeitszeitNetto = 2131099766;
            
            public const int textViewPZEKunde = 2131099762;
            
            public const int textViewPZEPause = 2131099765;
            
            public const int textViewPZETaetigkeit = 2131099761;
            
            public const int textViewReklamationBeschreibung = 2131099786;
            
            public const int textViewReklamationFoto = 2131099788;
            
            public const int textViewReklamationLieferscheinnummer = 2131099785;
            
            public const int textViewTankenAktuellerKMStand = 2131099663;
            
            public const int textViewTankenFahrzeug = 2131099662;
            
            public const int textViewTankenKMStandLetzteBetankung = 2131099665;
            
            public const int textViewTankenLiter = 2131099664;
            
            public const int textViewTankenVerbrauch = 2131099666;
            
            public const int textViewUpdateBeschreibung = 2131099800;
            
            public const int textViewUpdateFehlgeschlagen = 2131099801;
            
            public const int textViewUpdateTitel = 2131099799;
            
            public const int textViewWochenuebersichtDi = 2131099776;
            
            public const int textViewWochenuebersichtDo = 2131099778;
            
            public const int textViewWochenuebersichtFr = 2131099779;
            
            public const int textViewWochenuebersichtKM = 2131099773;
            
            public const int textViewWochenuebersichtKunden = 2131099774;
            
            public const int textViewWochenuebersichtMi = 2131099777;
            
            public const int textViewWochenuebersichtMo = 2131099775;
            
            public const int textViewWochenuebersichtSa = 2131099780;
            
            public const int textViewWochenuebersichtSo = 2131099781;
            
            public const int textViewWochenuebersichtStunden = 2131099772;
            
            public const int textViewWochenuebersichtSumme = 2131099782;
            
            public const int textViewWochenuebersichtTag = 2131099771;
            
            public const int textViewZEArbeitsbeginn = 2131099683;
            
            public const int textViewZEArbeitsende = 2131099684;
            
            public const int textViewZEArbeitszeitNetto = 2131099695;
            
            public const int textViewZEBeladefoto = 2131099690;
            
            public const int textViewZEBeladefotos = 2131099680;
            
            public const int textViewZEBeladezeit = 2131099692;
            
            public const int textViewZEEinheiten = 2131099689;
            
            public const int textViewZEFahrzeug = 2131099676;
            
            public const int textViewZEKMTourbeginn = 2131099681;
            
            public const int textViewZEKMTourende = 2131099682;
            
            public const int textViewZEKunde = 2131099674;
            
            public const int textViewZEKundenanzahl = 2131099688;
            
            public const int textViewZELieferscheinnummer = 2131099697;
            
            public const int textViewZENiederlassung = 2131099698;
            
            public const int textViewZEPause = 2131099687;
            
            public const int textViewZETaetigkeit = 2131099673;
            
            public const int textViewZETageskilometer = 2131099691;
            
            public const int textViewZETour = 2131099675;
            
            public const int textViewZETourbeginn = 2131099685;
            
            public const int textViewZETourbeschreibung = 2131099699;
            
            public const int textViewZETourende = 2131099686;
            
            public const int textViewZETourname = 2131099696;
            
            public const int textViewZETourzeit = 2131099693;
            
            public const int textViewZETourzeitKeineArbeitszeit = 2131099694;
            
            public const int wochenuebersichtKeinWert = 2131099784;
            
            public const int Dialog_FirstBDTour = 2131099807;
            
            public const int Dialog_QuestionAblehnung = 2131099808;
            
            public const int Dialog_QuestionBestaetigung = 2131099809;
            
            public const int Dialog_SelectDefaultValue = 2131099810;
            
            public const int Dialog_TodayBDTour = 2131099811;
            
            public const int Meldung_KeinKunde = 2131099812;
            
            public const int Meldung_KeinSonderfahrtBeschreibung = 2131099813;
            
            public const int Meldung_KeinSonderfahrtLieferscheine = 2131099814;
            
            public const int Meldung_KeineBDTourIDTaetigkeit = 2131099815;
            
            public const int Meldung_KeineBewegungsdaten = 2131099816;
            
            public const int Meldung_KeineBewegungsdatenAktuell = 2131099817;
            
            public const int Meldung_KeineFahrzeugIDBDTour = 2131099818;
            
            public const int Meldung_KeineFahrzeugIDTaetigkeit = 2131099819;
            
            public const int Meldung_KeineMitarbeiterIDTätigkeit = 2131099820;
            
            public const int Meldung_KeineSDTourIDTaetigkeit = 2131099821;
            
            public const int Meldung_KeineSonderfahrtDefinition = 2131099822;
            
            public const int Meldung_KeineTaetigkeitFahrzeug = 2131099823;
            
            public const int Meldung_KeineTaetigkeitFahrzeugAktuell = 2131099824;
            
            public const int Meldung_KeineTaetigkeitMitarbeiter = 2131099825;
            
            public const int Meldung_KeineTaetigkeitMitarbeiterAktuell = 2131099826;
            
            public const int Meldung_KeineTaetigkeitPersonVergabe = 2131099827;
            
            public const int Meldung_KeineTaetigkeitTour = 2131099828;
            
            public const int Meldung_KeineTaetigkeitTourAktuell = 2131099829;
            
            public const int Meldung_SonderfahrtLeererLieferschein = 2131099830;
            
            public const int Meldung_SonderfahrtLieferscheinListeFehlt = 2131099831;
            
            public const int Meldung_TechnischerFehler = 2131099832;
            
            public const int Messages_ResourceLocked_Fahrzeug = 2131099833;
            
            public const int Messages_ResourceLocked_SDTour = 2131099834;
            
            public const int abbrechen = 2131099835;
            
            public const int generierRueckmeldung_BelieferungZeitFehlt = 2131099836;
            
            public const int generierRueckmeldung_ReklamationBeschreibungFehlt = 2131099837;
            
            public const int generierRueckmeldung_ReklamationFotoFehlt = 2131099838;
            
            public const int generierRueckmeldung_ReklamationLieferscheinFehlt = 2131099839;
            
            public const int generierRueckmeldung_SpeichernFehlgeschlagen = 2131099840;
            
            public const int generierRueckmeldung_TankenBetankungFahrzeugUngueltig = 2131099841;
            
            public const int generierRueckmeldung_TankenDatenSpeichernFehlgeschlagen = 2131099842;
            
            public const int generierRueckmeldung_TankenDatumUngueltig = 2131099843;
            
            public const int generierRueckmeldung_TankenKMStandUngueltig = 2131099844;
            
            public const int generierRueckmeldung_TankenLiterUngueltig = 2131099845;
            
            public const int menuItemEinstellungen = 2131099846;
            
            public const int nichtaktuell_safe_beforeExit = 2131099847;
            
            public const int ok = 2131099848;
            
            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
        }
        
        public class Style {
            
            public const int ActionBarTheme = 2131165189;
            
            public const int CustomTheme_ActionBar_TitleTextStyle = 2131165191;
            
            public const int CustomTheme_ActionBarStyle = 2131165190;
            
            public const int btnImageStyleArsenic = 2131165187;
            
            public const int btnImageStyleRed = 2131165186;
            
            public const int btnStyleArsenic = 2131165185;
            
            public const int btnStyleMenu = 2131165188;
            
            public const int btnStyleRed = 2131165184;
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
    }
}
#pragma warning restore 1591
