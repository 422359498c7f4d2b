/*
 * Looks up popup help texts by string screen id. Each text is returned as a HelpMessageItem with
 * an id, a title and a message, built by joining localised sentences from Loc.ByKey with ". " or
 * blank lines. The one shared state is a static dictionary, filled once in the static constructor
 * before any member is used. Callers enter through GetHelpItem, which checks that dictionary
 * first. It then asks TryGetDynamicContentHelpItem, which builds one entry from IConfig on every
 * request. When neither source knows the id, GetHelpItem returns null.
 */
using System;
using System.Collections.Generic;
using  Fenrorex.Mobile.Common.Localize;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    /// <summary>
    /// Klasa ta pomaga w wslwietlaniu pomocniczego komunikatu w oknie popup na danej stronie
    /// </summary>
    public static class HelpMessageHelper
    {
        /// <summary>
        /// Lookup table of static help texts, keyed by help id. The keys are compared with the
        /// default ordinal string comparer, so "1" and "01" are different ids.
        /// </summary>
        private static readonly Dictionary<string, HelpMessageItem> helps;
     
        /// <summary>
        /// Runs once, on the first access to the class. Every Loc.ByKey call below is evaluated
        /// here, so the static texts stay in the language that was active at that moment. Only the
        /// dynamic entry in TryGetDynamicContentHelpItem is rebuilt on each request.
        /// </summary>
        static HelpMessageHelper()
        {
            // Entries go in with Add, which throws on a duplicate key. An exception in a static
            // constructor makes the type unusable for the rest of the process, so every new id
            // must be unique across the whole constructor. That includes "22", which is served
            // dynamically and must not be added here.
            helps = new Dictionary<string, HelpMessageItem>();

            //Modul PAKOWANIE ZAMOWIENSPAKOWANIE oraz PAKOWANIE ZAMOWInsPAKOWANIEZWERYFIKACJA
            helps.Add("40", new HelpMessageItem
            {
                HelpId = "40",
                Title = Loc.ByKey("ZmianaStatusuZamowieniaNaSpakowane"),
                Message = $"{Loc.ByKey("ZeskanujKodZamowieniaLubNumerPaczkiAbyZmienicJegoStatusNaSpakowane")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PoZmianieStatusuDlaJednegoZamowieniaBedzieszMoglZmienicStatusNastepnego")}.",
            });

            // The HelpId inside each item repeats its dictionary key. Keep the two equal, because
            // callers may read the id back from the returned item.
            helps.Add("41", new HelpMessageItem
            {
                HelpId = "41",
                Title = Loc.ByKey("ZmianaStatusuZamowieniaNaSpakowaneZWeryfikacja"),
                Message = $"{Loc.ByKey("ZeskanujKodZamowieniaANastepnieKodyTowarowAbyZweryfikowacPoprawnoscZamowieniaIZmienicJegoStatusNaPakowane")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyNaZamowieniuLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikat")}. "
                          + $"{Loc.ByKey("ZadecydujeszWtedyCzyChceszKontynuowacWeryfikacjeCzyJaPrzerwac")}. "
                          + $"{Loc.ByKey("PozytywnyWynikWeryfikacjiLubJejPrzerwaniePozwoliNaRozpoczecieWeryfikacjiKolejnegoZamowienia")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliWZamowieniuZostalZapamietanyNumerSeryjnyDlaTowaruToPoZeskanowaniuKoduTegoTowaruPojawiSieDodatkowePoleWKtorymZeskanujeszNumerSeryjnyWCeluZweryfikowaniaJegoPoprawnosci")}. "
                          + $"{Loc.ByKey("ZeskanujTakaLiczbeNumerowSeryjnychIleZostaloZapamietanychDlaDanegoTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ZeskanowanieBlednegoKoduLubZeskanowanieTowaruZWymaganymNumeremSeryjnymDlaKtoregoNieZostalZapamietanyNumerSeryjnySpowodujeWyswietlenieStosownegoKomunikatuAKontynuowanieWeryfikacjiNieBedzieMozliwe")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("MozeszWKazdejChwiliPominacWeryfikacjeZamowieniaIPrzejscDoSkanowaniaKolejnegoKoduZamowienia")}. "
                          + $"{Loc.ByKey("PoZmianieStatusuDlaJednegoZamowieniaBedzieszMoglZmienicStatusNastepnego")}."
            });

            //Modul DOSTAWA PZ
            helps.Add("14", new HelpMessageItem
            {
                HelpId = "14",
                Title = Loc.ByKey("NowyDokumentPZ"),
                Message = $"{Loc.ByKey("UtworzDokumentDostawyWProgramieDodajDoNiegoTowaryWrazZIchCenamiZakupuPoprzezZeskanowanieIchKodowKreskowychUstawAtrybutyNaglowkaDokumentuOrazJegoNotatkeANastepnieWyslijGotowyDokumentDoPaneluIdoSellShop")}.{Environment.NewLine}{Environment.NewLine}"
                                + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                                + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNDOSTAWAPZNOWYDOKUMENTProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacTworzenieGoOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                                + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                                + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaEdycjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                                + $"{Loc.ByKey("AbySkorygowacStanCeneZakupuLubLokalizacjeMagazynowaTowarowZnajdujacychSieNaDokumencieKliknijPrzyciskKORYGUJDANETOWARU")}. "
                                + $"{Loc.ByKey("OperacjaKorektyBedzieWowczasMozliwaPoZeskanowanieKoduKreskowegoWlasciwegoTowaru")}. "
                                + $"{Loc.ByKey("MozeszJaRowniezWykonacZPoziomuListyTowarow")}.{Environment.NewLine}{Environment.NewLine}"
                                + $"{Loc.ByKey("AbyPrzyjacNaMagazynWprowadzonyDokumentKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMPRZYJETYDOMAGAZYNUDOCELOWEGO")}.{Environment.NewLine}{Environment.NewLine}"
                                + $"{Loc.ByKey("AbyZapisacPostepSwoichPracWPaneluIdoSellShopZMozliwosciaDalszejEdycjiKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTOTWARTYZMOZLIWOSCIADALSZEJJEGOEDYCJI")}.{Environment.NewLine}{Environment.NewLine}"
                                + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaStworzenieKolejnegoDokumentu")}."
            });

            // The edit variant differs from "14" in its first paragraph, its resume prompt, the
            // extra delete sentence and its closing line, which points to the document list
            // instead of creating a new document.
            helps.Add("15", new HelpMessageItem
            {
                HelpId = "15",
                Title = Loc.ByKey("EdycjaDokumentuPZ"),
                Message = $"{Loc.ByKey("WskazKodOtwartegoDokumentuMagazynowegoWPaneluIdoSellShopAbyPodejrzecLubZmienicJegoUstawieniaOrazStanyICenyZakupuPrzypisanychDoNiegoTowarow")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNDOSTAWAPZEDYCJADOKUMENTUProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacJegoEdycjeOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaEdycjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbySkorygowacStanCeneZakupuLubLokalizacjeMagazynowaTowarowZnajdujacychSieNaDokumencieKliknijPrzyciskKORYGUJDANETOWARU")}. "
                          + $"{Loc.ByKey("OperacjaKorektyBedzieWowczasMozliwaPoZeskanowanieKoduKreskowegoWlasciwegoTowaru")}. "
                          + $"{Loc.ByKey("MozeszJaRowniezWykonacZPoziomuListyTowarow")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyPrzyjacNaMagazynWprowadzonyDokumentKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMPRZYJETYDOMAGAZYNUDOCELOWEGO")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezUsunacZPaneluIdoSellShopKlikajacPrzyciskDOKUMENTUSUNIETY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyZapisacPostepSwoichPracWPaneluIdoSellShopZMozliwosciaDalszejEdycjiKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTOTWARTYZMOZLIWOSCIADALSZEJJEGOEDYCJI")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

            // In the verification variants, the item-marking paragraph ends with "." and the blank
            // line is appended as a separate piece. The rendered text is the same as "." followed
            // by the new lines.
            helps.Add("16", new HelpMessageItem
            {
                HelpId = "16",
                Title = Loc.ByKey("WeryfikacjaDokumentuPZ"),
                Message = $"{Loc.ByKey("WskazKodOtwartegoDokumentuMagazynowegoWPaneluIdoSellShopAbyPodejrzecOrazZweryfikowacPrzypisaneDoNiegoTowaryOrazIchStany")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNDOSTAWAPZWERYFIKACJADOKUMENTUProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacJegoWeryfikacjeOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaWeryfikacjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyOznaczycTowarJakoZweryfikowanyNaDokumencieWskazNajpierwWlasciwaLiczbeSztukANastepnieZeskanujKodKreskowyTowaru")}."
                          + $"{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("MozeszRowniezKliknacPrzyciskLISTATOWAROWANastepnieBedacNaZakladceDOWERYFIKACJISkorzystacZPrzyciskuOZNACZTOWARJAKOZWERYFIKOWANY")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaPrzechodzacNaZakladkeZWERYFIKOWANEMozeszRowniezCofnacWeryfikacjeWybranejPozycjiKlikajacPrzyciskOZNACZTOWARJAKONIEZWERYFIKOWANY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyOznaczycDokumentJakoZweryfikowanyWPaneluIdoSellShopZeskanujWszystkieZnajdujaceSieNaNimTowary")}. "
                          + $"{Loc.ByKey("ProgramAutomatycznieZapiszeWHistoriiDokumentuWPaneluIdoSellShopKtoKiedyIOKtorejGodziniePrzeprowadzilProcesWeryfikacji")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyPrzyjacNaMagazynWprowadzonyDokumentKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMPRZYJETYDOMAGAZYNUDOCELOWEGO")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezUsunacZPaneluIdoSellShopKlikajacPrzyciskDOKUMENTUSUNIETY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

            //Modul DOSTAWA PW
            helps.Add("28", new HelpMessageItem
            {
                HelpId = "28",
                Title = Loc.ByKey("NowyDokumentPW"),
                Message = $"{Loc.ByKey("UtworzDokumentDostawyWProgramieDodajDoNiegoTowaryWrazZIchCenamiZakupuPoprzezZeskanowanieIchKodowKreskowychUstawAtrybutyNaglowkaDokumentuOrazJegoNotatkeANastepnieWyslijGotowyDokumentDoPaneluIdoSellShop")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNDOSTAWAPWNOWYDOKUMENTProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacTworzenieGoOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaEdycjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbySkorygowacStanCeneZakupuLubLokalizacjeMagazynowaTowarowZnajdujacychSieNaDokumencieKliknijPrzyciskKORYGUJDANETOWARU")}. "
                          + $"{Loc.ByKey("OperacjaKorektyBedzieWowczasMozliwaPoZeskanowanieKoduKreskowegoWlasciwegoTowaru")}. "
                          + $"{Loc.ByKey("MozeszJaRowniezWykonacZPoziomuListyTowarow")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyPrzyjacNaMagazynWprowadzonyDokumentKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMPRZYJETYDOMAGAZYNUDOCELOWEGO")}. "
                          + $"{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyZapisacPostepSwoichPracWPaneluIdoSellShopZMozliwosciaDalszejEdycjiKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTOTWARTYZMOZLIWOSCIADALSZEJJEGOEDYCJI")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaStworzenieKolejnegoDokumentu")}."
            });

            // The delivery PW entries follow the same layout as the PZ entries "14", "15" and
            // "16". The ids are not in module order: "28" is new, "29" is edit and "27" is verify.
            helps.Add("29", new HelpMessageItem
            {
                HelpId = "29",
                Title = Loc.ByKey("EdycjaDokumentuPW"),
                Message = $"{Loc.ByKey("WskazKodOtwartegoDokumentuMagazynowegoWPaneluIdoSellShopAbyPodejrzecLubZmienicJegoUstawieniaOrazStanyICenyZakupuPrzypisanychDoNiegoTowarow")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNDOSTAWAPWEDYCJADOKUMENTUProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacJegoEdycjeOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaEdycjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbySkorygowacStanCeneZakupuLubLokalizacjeMagazynowaTowarowZnajdujacychSieNaDokumencieKliknijPrzyciskKORYGUJDANETOWARU")}. "
                          + $"{Loc.ByKey("OperacjaKorektyBedzieWowczasMozliwaPoZeskanowanieKoduKreskowegoWlasciwegoTowaru")}. "
                          + $"{Loc.ByKey("MozeszJaRowniezWykonacZPoziomuListyTowarow")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyPrzyjacNaMagazynWprowadzonyDokumentKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMPRZYJETYDOMAGAZYNUDOCELOWEGO")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezUsunacZPaneluIdoSellShopKlikajacPrzyciskDOKUMENTUSUNIETY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyZapisacPostepSwoichPracWPaneluIdoSellShopZMozliwosciaDalszejEdycjiKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTOTWARTYZMOZLIWOSCIADALSZEJJEGOEDYCJI")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

            // This verification text has no synchronise-and-accept paragraph. The history sentence
            // is followed directly by the delete sentence, with no separating space.
            helps.Add("27", new HelpMessageItem
            {
                HelpId = "27",
                Title = Loc.ByKey("WeryfikacjaDokumentuPW"),
                Message = $"{Loc.ByKey("WskazKodOtwartegoDokumentuMagazynowegoWPaneluIdoSellShopAbyPodejrzecOrazZweryfikowacPrzypisaneDoNiegoTowaryOrazIchStany")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNDOSTAWAPWWERYFIKACJADOKUMENTUProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacJegoWeryfikacjeOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaWeryfikacjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyOznaczycTowarJakoZweryfikowanyNaDokumencieWskazNajpierwWlasciwaLiczbeSztukANastepnieZeskanujKodKreskowyTowaru")}. "
                          + $"{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("MozeszRowniezKliknacPrzyciskLISTATOWAROWANastepnieBedacNaZakladceDOWERYFIKACJISkorzystacZPrzyciskuOZNACZTOWARJAKOZWERYFIKOWANY")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaPrzechodzacNaZakladkeZWERYFIKOWANEMozeszRowniezCofnacWeryfikacjeWybranejPozycjiKlikajacPrzyciskOZNACZTOWARJAKONIEZWERYFIKOWANY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyOznaczycDokumentJakoZweryfikowanyWPaneluIdoSellShopZeskanujWszystkieZnajdujaceSieNaNimTowary")}. "
                          + $"{Loc.ByKey("ProgramAutomatycznieZapiszeWHistoriiDokumentuWPaneluIdoSellShopKtoKiedyIOKtorejGodziniePrzeprowadzilProcesWeryfikacji")}."
                          + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezUsunacZPaneluIdoSellShopKlikajacPrzyciskDOKUMENTUSUNIETY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

            //Modul PRZESUNIECIE MM
            helps.Add("25", new HelpMessageItem
            {
                HelpId = "25",
                Title = Loc.ByKey("NowyDokumentMM"),
                Message = $"{Loc.ByKey("UtworzDokumentPrzesunieciaMiedzyMagazynamiWlasnymiWProgramieDodajDoNiegoTowaryPoprzezZeskanowanieIchKodowKreskowychUstawAtrybutyNaglowkaDokumentuOrazJegoNotatkeANastepnieWyslijGotowyDokumentDoPaneluIdoSellShop")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNPRZESUNIECIEMMNOWYDOKUMENTProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacTworzenieGoOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaWeryfikacjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbySkorygowacStanTowarowZnajdujacychSieNaDokumencieKliknijPrzyciskKORYGUJDANETOWARU")}. "
                          + $"{Loc.ByKey("OperacjaKorektyBedzieWowczasMozliwaPoZeskanowanieKoduKreskowegoWlasciwegoTowaru")}. "
                          + $"{Loc.ByKey("MozeszJaRowniezWykonacZPoziomuListyTowaruKlikajacPrzyciskKORYGUJSTANTOWARU")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyWprowadzonyDokumentWyslacNaMagazynDocelowyKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMWDRODZEDOMAGAZYNUDOCELOWEGO")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyZapisacPostepSwoichPracWPaneluIdoSellShopZMozliwosciaDalszejEdycjiKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTOTWARTYZMOZLIWOSCIADALSZEJJEGOEDYCJI")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyPrzyjacDokumentNaMagazynDocelowyPrzejdxDoModuluMAGAZYNPRZESUNIECIEMMWERYFIKACJAPRZYJECIA")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

            // Both ways of sending the document are listed here: through the additional options
            // and through synchronising with the panel.
            helps.Add("26", new HelpMessageItem
            {
                HelpId = "26",
                Title = Loc.ByKey("EdycjaDokumentuMM"),
                Message = $"{Loc.ByKey("WskazKodOtwartegoDokumentuMagazynowegoWPaneluIdoSellShopAbyPodejrzecLubZmienicJegoUstawieniaOrazStanyPrzypisanychDoNiegoTowarow")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNPRZESUNIECIEMMEDYCJADOKUMENTUProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacJegoEdycjeOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaEdycjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbySkorygowacStanTowarowZnajdujacychSieNaDokumencieKliknijPrzyciskKORYGUJDANETOWARU")}. "
                          + $"{Loc.ByKey("OperacjaKorektyBedzieWowczasMozliwaPoZeskanowanieKoduKreskowegoWlasciwegoTowaru")}. "
                          + $"{Loc.ByKey("MozeszJaRowniezWykonacZPoziomuListyTowaruKlikajacPrzyciskKORYGUJSTANTOWARU")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyWprowadzonyDokumentWyslacNaMagazynDocelowyKliknijPrzyciskOPCJEDODATKOWEANastepnieZAMKNIJDOKUMENTZESTATUSEMWDRODZEDOMAGAZYNUDOCELOWEGO")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezUsunacZPaneluIdoSellShopKlikajacPrzyciskDOKUMENTUSUNIETY")}. "
                          + $"{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyWprowadzonyDokumentWyslacNaMagazynDocelowyKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMWDRODZEDOMAGAZYNUDOCELOWEGO")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyZapisacPostepSwoichPracWPaneluIdoSellShopZMozliwosciaDalszejEdycjiKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTOTWARTYZMOZLIWOSCIADALSZEJJEGOEDYCJI")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyPrzyjacDokumentNaMagazynDocelowyPrzejdxDoModuluMAGAZYNPRZESUNIECIEMMWERYFIKACJAPRZYJECIA")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

            // Ids "23" and "24" share the same title. The first line of the message tells them
            // apart, with this one covering issue from the source warehouse.
            helps.Add("23", new HelpMessageItem
            {
                HelpId = "23",
                Title = Loc.ByKey("WeryfikacjaDokumentuMM"),
                Message = $"{Loc.ByKey("WeryfikacjaDokumentuMM")} - {Loc.ByKey("wydanieZMagazynuXrodlowego")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("WskazKodOtwartegoDokumentuMagazynowegoWPaneluIdoSellShopAbyPodejrzecOrazZweryfikowacPrzypisaneDoNiegoTowaryOrazIchStany")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNPRZESUNIECIEMMWERYFIKACJAWYDANIAProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacJegoEdycjeOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaWeryfikacjaZostanieWstrzymana")}."
                          + $"{Loc.ByKey("AbyOznaczycTowarJakoZweryfikowanyNaDokumencieWskazNajpierwWlasciwaLiczbeSztukANastepnieZeskanujKodKreskowyTowaru")}. "
                          + $"{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("MozeszRowniezKliknacPrzyciskLISTATOWAROWANastepnieBedacNaZakladceDOWERYFIKACJISkorzystacZPrzyciskuOZNACZTOWARJAKOZWERYFIKOWANY")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaPrzechodzacNaZakladkeZWERYFIKOWANEMozeszRowniezCofnacWeryfikacjeWybranejPozycjiKlikajacPrzyciskOZNACZTOWARJAKONIEZWERYFIKOWANY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyOznaczycDokumentJakoZweryfikowanyWPaneluIdoSellShopZeskanujWszystkieZnajdujaceSieNaNimTowary")}. "
                          + $"{Loc.ByKey("ProgramAutomatycznieZapiszeWHistoriiDokumentuWPaneluIdoSellShopKtoKiedyIOKtorejGodziniePrzeprowadzilProcesWeryfikacji")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyWprowadzonyDokumentWyslacNaMagazynDocelowyKliknijPrzyciskOPCJEDODATKOWEANastepnieZAMKNIJDOKUMENTZESTATUSEMWDRODZEDOMAGAZYNUDOCELOWEGO")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezUsunacZPaneluIdoSellShopKlikajacPrzyciskDOKUMENTUSUNIETY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyPrzyjacDokumentNaMagazynDocelowyPrzejdxDoModuluMAGAZYNPRZESUNIECIEMMWERYFIKACJAPRZYJECIA")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

            // This is receipt into the target warehouse. It offers withdrawing the document back
            // to the source warehouse instead of deleting it.
            helps.Add("24", new HelpMessageItem
            {
                HelpId = "24",
                Title = Loc.ByKey("WeryfikacjaDokumentuMM"),
                Message = $"{Loc.ByKey("WeryfikacjaDokumentuMM")} - {Loc.ByKey("przyjecieDoMagazynuDocelowego")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("WskazKodDokumentuMagazynowegoWDrodzeWPaneluIdoSellShopAbyPodejrzecOrazZweryfikowacPrzypisaneDoNiegoTowaryOrazIchStany")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNPRZESUNIECIEMMWERYFIKACJAPRZYJECIAProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacJegoEdycjeOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaWeryfikacjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyOznaczycTowarJakoZweryfikowanyNaDokumencieWskazNajpierwWlasciwaLiczbeSztukANastepnieZeskanujKodKreskowyTowaru")}."
                          + $"{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("MozeszRowniezKliknacPrzyciskLISTATOWAROWANastepnieBedacNaZakladceDOWERYFIKACJISkorzystacZPrzyciskuOZNACZTOWARJAKOZWERYFIKOWANY")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaPrzechodzacNaZakladkeZWERYFIKOWANEMozeszRowniezCofnacWeryfikacjeWybranejPozycjiKlikajacPrzyciskOZNACZTOWARJAKONIEZWERYFIKOWANY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyOznaczycDokumentJakoZweryfikowanyWPaneluIdoSellShopZeskanujWszystkieZnajdujaceSieNaNimTowary")}. "
                          + $"{Loc.ByKey("ProgramAutomatycznieZapiszeWHistoriiDokumentuWPaneluIdoSellShopKtoKiedyIOKtorejGodziniePrzeprowadzilProcesWeryfikacji")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyPrzyjacNaMagazynWprowadzonyDokumentKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMPRZYJETYDOMAGAZYNUDOCELOWEGO")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezWycofacDoMagazynuXrodlowegoKlikajacPrzyciskZAMKNIJDOKUMENTZESTATUSEMWYCOFANYDOMAGAZYNUZRODLOWEGO")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

          
            // The RW, PX and RX groups each use three ids in the order new, edit and verify. The
            // verify entry has the lowest id of its group: "30", "33" and "36".
            helps.Add("31", new HelpMessageItem
            {
                HelpId = "31",
                Title = Loc.ByKey("NowyDokumentRW"),
                Message = $"{Loc.ByKey("UtworzDokumentRozchoduWewnetrznegoWProgramieDodajDoNiegoTowaryPoprzezZeskanowanieIchKodowKreskowychUstawAtrybutyNaglowkaDokumentuOrazJegoNotatkeANastepnieWyslijGotowyDokumentDoPaneluIdoSellShop")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNROZCHODWEWNETRZNYRWNOWYDOKUMENTProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacTworzenieGoOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaWeryfikacjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("AbySkorygowacStanTowarowZnajdujacychSieNaDokumencieKliknijPrzyciskKORYGUJDANETOWARU")}. "
                              + $"{Loc.ByKey("OperacjaKorektyBedzieWowczasMozliwaPoZeskanowanieKoduKreskowegoWlasciwegoTowaru")}. "
                              + $"{Loc.ByKey("MozeszJaRowniezWykonacZPoziomuListyTowaruKlikajacPrzyciskKORYGUJSTANTOWARU")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("AbyPrzyjacNaMagazynWprowadzonyDokumentKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMPRZYJETYDOMAGAZYNUDOCELOWEGO")}. "
                              + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezUsunacZPaneluIdoSellShopKlikajacPrzyciskDOKUMENTUSUNIETY")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("AbyZapisacPostepSwoichPracWPaneluIdoSellShopZMozliwosciaDalszejEdycjiKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTOTWARTYZMOZLIWOSCIADALSZEJJEGOEDYCJI")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

            // This follows the same layout as the other edit entries, with the stock-only
            // correction sentences because RW carries no purchase price.
            helps.Add("32", new HelpMessageItem
            {
                HelpId = "32",
                Title = Loc.ByKey("EdycjaDokumentuRW"),
                Message = $"{Loc.ByKey("WskazKodOtwartegoDokumentuMagazynowegoWPaneluIdoSellShopAbyPodejrzecLubZmienicJegoUstawieniaOrazStanyPrzypisanychDoNiegoTowarow")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNROZCHODWEWNETRZNYRWEDYCJADOKUMENTUProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacJegoEdycjeOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaEdycjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbySkorygowacStanTowarowZnajdujacychSieNaDokumencieKliknijPrzyciskKORYGUJDANETOWARU")}. "
                          + $"{Loc.ByKey("OperacjaKorektyBedzieWowczasMozliwaPoZeskanowanieKoduKreskowegoWlasciwegoTowaru")}. "
                          + $"{Loc.ByKey("MozeszJaRowniezWykonacZPoziomuListyTowaruKlikajacPrzyciskKORYGUJSTANTOWARU")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyPrzyjacNaMagazynWprowadzonyDokumentKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMPRZYJETYDOMAGAZYNUDOCELOWEGO")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezUsunacZPaneluIdoSellShopKlikajacPrzyciskDOKUMENTUSUNIETY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyZapisacPostepSwoichPracWPaneluIdoSellShopZMozliwosciaDalszejEdycjiKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTOTWARTYZMOZLIWOSCIADALSZEJJEGOEDYCJI")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

            // This follows the same layout as the other verification entries: it marks items,
            // records verification history, then offers accept or delete.
            helps.Add("30", new HelpMessageItem
            {
                HelpId = "30",
                Title = Loc.ByKey("WeryfikacjaDokumentuRW"),
                Message = $"{Loc.ByKey("WskazKodOtwartegoDokumentuMagazynowegoWPaneluIdoSellShopAbyPodejrzecOrazZweryfikowacPrzypisaneDoNiegoTowaryOrazIchStany")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNROZCHODWEWNETRZNYRWWERYFIKACJADOKUMENTUProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacJegoWeryfikacjeOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaWeryfikacjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("AbyOznaczycTowarJakoZweryfikowanyNaDokumencieWskazNajpierwWlasciwaLiczbeSztukANastepnieZeskanujKodKreskowyTowaru")}."
                              + $"{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("MozeszRowniezKliknacPrzyciskLISTATOWAROWANastepnieBedacNaZakladceDOWERYFIKACJISkorzystacZPrzyciskuOZNACZTOWARJAKOZWERYFIKOWANY")}. "
                              + $"{Loc.ByKey("ZTegoMiejscaPrzechodzacNaZakladkeZWERYFIKOWANEMozeszRowniezCofnacWeryfikacjeWybranejPozycjiKlikajacPrzyciskOZNACZTOWARJAKONIEZWERYFIKOWANY")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("AbyOznaczycDokumentJakoZweryfikowanyWPaneluIdoSellShopZeskanujWszystkieZnajdujaceSieNaNimTowary")}. "
                              + $"{Loc.ByKey("ProgramAutomatycznieZapiszeWHistoriiDokumentuWPaneluIdoSellShopKtoKiedyIOKtorejGodziniePrzeprowadzilProcesWeryfikacji")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("AbyPrzyjacNaMagazynWprowadzonyDokumentKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMPRZYJETYDOMAGAZYNUDOCELOWEGO")}. "
                              + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezUsunacZPaneluIdoSellShopKlikajacPrzyciskDOKUMENTUSUNIETY")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

            // This follows the same layout as the RW new-document entry, with the PX-specific
            // opening and resume prompt keys.
            helps.Add("34", new HelpMessageItem
            {
                HelpId = "34",
                Title = Loc.ByKey("NowyDokumentPX"),
                Message = $"{Loc.ByKey("UtworzDokumentKorektyPrzyjeciaWProgramieDodajDoNiegoTowaryPoprzezZeskanowanieIchKodowKreskowychUstawAtrybutyNaglowkaDokumentuOrazJegoNotatkeANastepnieWyslijGotowyDokumentDoPaneluIdoSellShop")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNKOREKTAPRZYJECIAPXNOWYDOKUMENTProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacTworzenieGoOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaWeryfikacjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("AbySkorygowacStanTowarowZnajdujacychSieNaDokumencieKliknijPrzyciskKORYGUJDANETOWARU")}. "
                              + $"{Loc.ByKey("OperacjaKorektyBedzieWowczasMozliwaPoZeskanowanieKoduKreskowegoWlasciwegoTowaru")}. "
                              + $"{Loc.ByKey("MozeszJaRowniezWykonacZPoziomuListyTowaruKlikajacPrzyciskKORYGUJSTANTOWARU")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("AbyPrzyjacNaMagazynWprowadzonyDokumentKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMPRZYJETYDOMAGAZYNUDOCELOWEGO")}. "
                              + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezUsunacZPaneluIdoSellShopKlikajacPrzyciskDOKUMENTUSUNIETY")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("AbyZapisacPostepSwoichPracWPaneluIdoSellShopZMozliwosciaDalszejEdycjiKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTOTWARTYZMOZLIWOSCIADALSZEJJEGOEDYCJI")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

            // This follows the same layout as the other edit entries, with the PX-specific resume
            // prompt key.
            helps.Add("35", new HelpMessageItem
            {
                HelpId = "35",
                Title = Loc.ByKey("EdycjaDokumentuPX"),
                Message = $"{Loc.ByKey("WskazKodOtwartegoDokumentuMagazynowegoWPaneluIdoSellShopAbyPodejrzecLubZmienicJegoUstawieniaOrazStanyPrzypisanychDoNiegoTowarow")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNKOREKTAPRZYJECIAPXEDYCJADOKUMENTUProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacJegoEdycjeOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaEdycjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbySkorygowacStanTowarowZnajdujacychSieNaDokumencieKliknijPrzyciskKORYGUJDANETOWARU")}. "
                          + $"{Loc.ByKey("OperacjaKorektyBedzieWowczasMozliwaPoZeskanowanieKoduKreskowegoWlasciwegoTowaru")}. "
                          + $"{Loc.ByKey("MozeszJaRowniezWykonacZPoziomuListyTowaruKlikajacPrzyciskKORYGUJSTANTOWARU")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyPrzyjacNaMagazynWprowadzonyDokumentKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMPRZYJETYDOMAGAZYNUDOCELOWEGO")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezUsunacZPaneluIdoSellShopKlikajacPrzyciskDOKUMENTUSUNIETY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyZapisacPostepSwoichPracWPaneluIdoSellShopZMozliwosciaDalszejEdycjiKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTOTWARTYZMOZLIWOSCIADALSZEJJEGOEDYCJI")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });
          
            // This follows the same layout as the other verification entries, with the PX-specific
            // resume prompt key.
            helps.Add("33", new HelpMessageItem
            {
                HelpId = "33",
                Title = Loc.ByKey("WeryfikacjaDokumentuPX"),
                Message = $"{Loc.ByKey("WskazKodOtwartegoDokumentuMagazynowegoWPaneluIdoSellShopAbyPodejrzecOrazZweryfikowacPrzypisaneDoNiegoTowaryOrazIchStany")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNKOREKTAPRZYJECIAPXWERYFIKACJADOKUMENTUProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacJegoWeryfikacjeOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaWeryfikacjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyOznaczycTowarJakoZweryfikowanyNaDokumencieWskazNajpierwWlasciwaLiczbeSztukANastepnieZeskanujKodKreskowyTowaru")}."
                          + $"{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("MozeszRowniezKliknacPrzyciskLISTATOWAROWANastepnieBedacNaZakladceDOWERYFIKACJISkorzystacZPrzyciskuOZNACZTOWARJAKOZWERYFIKOWANY")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaPrzechodzacNaZakladkeZWERYFIKOWANEMozeszRowniezCofnacWeryfikacjeWybranejPozycjiKlikajacPrzyciskOZNACZTOWARJAKONIEZWERYFIKOWANY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyOznaczycDokumentJakoZweryfikowanyWPaneluIdoSellShopZeskanujWszystkieZnajdujaceSieNaNimTowary")}. "
                          + $"{Loc.ByKey("ProgramAutomatycznieZapiszeWHistoriiDokumentuWPaneluIdoSellShopKtoKiedyIOKtorejGodziniePrzeprowadzilProcesWeryfikacji")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyPrzyjacNaMagazynWprowadzonyDokumentKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMPRZYJETYDOMAGAZYNUDOCELOWEGO")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezUsunacZPaneluIdoSellShopKlikajacPrzyciskDOKUMENTUSUNIETY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

            // This follows the same layout as the other new-document entries, with the RX-specific
            // opening and resume prompt keys. The resume key is spelled differently from its
            // siblings and must match the localisation resource exactly as written.
            helps.Add("37", new HelpMessageItem
            {
                HelpId = "37",
                Title = Loc.ByKey("NowyDokumentRX"),
                Message = $"{Loc.ByKey("UtworzDokumentKorektyRozchoduWProgramieDodajDoNiegoTowaryPoprzezZeskanowanieIchKodowKreskowychUstawAtrybutyNaglowkaDokumentuOrazJegoNotatkeANastepnieWyslijGotowyDokumentDoPaneluIdoSellShop")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PodczasPonownegoWawolaniaModuluMAGAZYNKOREKTAROZCHODURXNOWYDOKUMENTProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacTworzenieGoOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaWeryfikacjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbySkorygowacStanTowarowZnajdujacychSieNaDokumencieKliknijPrzyciskKORYGUJDANETOWARU")}. "
                          + $"{Loc.ByKey("OperacjaKorektyBedzieWowczasMozliwaPoZeskanowanieKoduKreskowegoWlasciwegoTowaru")}. "
                          + $"{Loc.ByKey("MozeszJaRowniezWykonacZPoziomuListyTowaruKlikajacPrzyciskKORYGUJSTANTOWARU")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyPrzyjacNaMagazynWprowadzonyDokumentKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMPRZYJETYDOMAGAZYNUDOCELOWEGO")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezUsunacZPaneluIdoSellShopKlikajacPrzyciskDOKUMENTUSUNIETY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyZapisacPostepSwoichPracWPaneluIdoSellShopZMozliwosciaDalszejEdycjiKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTOTWARTYZMOZLIWOSCIADALSZEJJEGOEDYCJI")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

            // This follows the same layout as the other edit entries, with the RX-specific resume
            // prompt key.
            helps.Add("38", new HelpMessageItem
            {
                HelpId = "38",
                Title = Loc.ByKey("EdycjaDokumentuRX"),
                Message = $"{Loc.ByKey("WskazKodOtwartegoDokumentuMagazynowegoWPaneluIdoSellShopAbyPodejrzecLubZmienicJegoUstawieniaOrazStanyPrzypisanychDoNiegoTowarow")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNKOREKTAROZCHODURXEDYCJADOKUMENTUProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacJegoEdycjeOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaEdycjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbySkorygowacStanTowarowZnajdujacychSieNaDokumencieKliknijPrzyciskKORYGUJDANETOWARU")}. "
                          + $"{Loc.ByKey("OperacjaKorektyBedzieWowczasMozliwaPoZeskanowanieKoduKreskowegoWlasciwegoTowaru")}. "
                          + $"{Loc.ByKey("MozeszJaRowniezWykonacZPoziomuListyTowaruKlikajacPrzyciskKORYGUJSTANTOWARU")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyPrzyjacNaMagazynWprowadzonyDokumentKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMPRZYJETYDOMAGAZYNUDOCELOWEGO")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezUsunacZPaneluIdoSellShopKlikajacPrzyciskDOKUMENTUSUNIETY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyZapisacPostepSwoichPracWPaneluIdoSellShopZMozliwosciaDalszejEdycjiKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTOTWARTYZMOZLIWOSCIADALSZEJJEGOEDYCJI")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

            // This follows the same layout as the other verification entries, with the RX-specific
            // resume prompt key.
            helps.Add("36", new HelpMessageItem
            {
                HelpId = "36",
                Title = Loc.ByKey("WeryfikacjaDokumentuRX"),
                Message = $"{Loc.ByKey("WskazKodOtwartegoDokumentuMagazynowegoWPaneluIdoSellShopAbyPodejrzecOrazZweryfikowacPrzypisaneDoNiegoTowaryOrazIchStany")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ProgramZadbaOToAbyStanTwojejPracyBylNaBiezacoZapisywanyDziekiCzemuWKazdejChwiliBedzieszMoglPrzerwacDalszeSkanowanieTowarowIWyjscZDokumentu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PodczasPonownegoWywolaniaModuluMAGAZYNKOREKTAROZCHODURXWERYFIKACJADOKUMENTUProgramZapytaCieCzyChceszPrzywrocicPoprzednioZapisanyStanDokumentuCzyRozpoczacJegoWeryfikacjeOdNowa")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWDokumencieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatADalszaWeryfikacjaZostanieWstrzymana")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyOznaczycTowarJakoZweryfikowanyNaDokumencieWskazNajpierwWlasciwaLiczbeSztukANastepnieZeskanujKodKreskowyTowaru")}."
                          + $"{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("MozeszRowniezKliknacPrzyciskLISTATOWAROWANastepnieBedacNaZakladceDOWERYFIKACJISkorzystacZPrzyciskuOZNACZTOWARJAKOZWERYFIKOWANY")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaPrzechodzacNaZakladkeZWERYFIKOWANEMozeszRowniezCofnacWeryfikacjeWybranejPozycjiKlikajacPrzyciskOZNACZTOWARJAKONIEZWERYFIKOWANY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyOznaczycDokumentJakoZweryfikowanyWPaneluIdoSellShopZeskanujWszystkieZnajdujaceSieNaNimTowary")}. "
                          + $"{Loc.ByKey("ProgramAutomatycznieZapiszeWHistoriiDokumentuWPaneluIdoSellShopKtoKiedyIOKtorejGodziniePrzeprowadzilProcesWeryfikacji")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AbyPrzyjacNaMagazynWprowadzonyDokumentKliknijPrzyciskZSYNCHRONIZUJDANEZPANELEMANastepnieDOKUMENTZAMKNIETYZESTATUSEMPRZYJETYDOMAGAZYNUDOCELOWEGO")}. "
                          + $"{Loc.ByKey("ZTegoMiejscaMozeszTenDokumentRowniezUsunacZPaneluIdoSellShopKlikajacPrzyciskDOKUMENTUSUNIETY")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikOperacjiLubJejPrzerwaniePozwoliNaWybranieKolejnegoDokumentuZListy")}."
            });

            //Modul INWENTARYZACJA
            helps.Add("18", new HelpMessageItem
            {
                HelpId = "18",
                Title = Loc.ByKey("Inwentaryzacja"),
                Message = $"{Loc.ByKey("ModulInwentaryzacjiPozwalaZarownoNaTworzenieNowejJakIKontynuowanieJuzWczesniejRozpoczetejInwentaryzacjiTowarowWPaneluIdoSellShop")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliNaDanymMagazynieNieZostalaJeszczeOtwartaInwentaryzacjaToWMomencieUzyciaPrzezCiebiePrzyciskuInwentaryzacjaF5ProgramZapytaCieCzyJaOtworzyc")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("WPrzypadkuGdyNaDanymMagazynieIstniejeJuzOtwartaInwentaryzacjaToWejscieDoModuluInwentaryzacjiSpowodujePobranieWynikuDotychczasowegoSkanowaniaKodyTowarowIIchIlosciDanegoUzytkownikaZChmuryIdoSellShop")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("UwagaPrzedPierwszymUzyciemModuluInwentaryzacjiZPaneluIdoSellShopNaDanymUrzadzeniuZostanaPobraneInformacjeOWszystkichTowarach")}. "
                          + $"{Loc.ByKey("JestToNiezbedneDoDzialaniaModuluInwentaryzacji")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("WCeluDokonaniaInwentaryzacjiSkanujPoKoleiKodyTowarowZnajdujacychSieNaDanymMagazynie")}. "
                          + $"{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("WPrzypadkuZeskanowaniaZbytDuzejIlosciTowaruMozeszSkorygowacJegoIlosc")}. "
                          + $"{Loc.ByKey("WTymCeluUzyjPrzyciskuKorygujZeskanowanyTowarF3")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("UwagaKorektaDostepnaJestTylkoDlaTowarowKtoreZostalyWczesniejZeskanowaneWPrzynajmniej1SztPrzezDanegoUzytkownikaWRamachInwentaryzacjiDlaDanegoMagazynu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliZeskanujeszKodKtoryNieZostanieOdnalezionyWPaneluIdoSellShopToOtrzymaszStosownyKomunikat")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("OtwartaInwentaryzacjeMozeszWKazdejChwiliPrzerwacZaPomocaPrzyciskuPrzeslijWynikiIZakonczF1CoSpowodujePrzeslanieDotychczasowegoWynikuSkanowaniaDoBuforaInwentaryzacjiWPaneluIdoSellShop")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("UwagaZamkniecieInwentaryzacjiMozliweJestTylkoZPoziomuPaneluIdoSellShop")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("WKazdejChwiliMozeszKontynuowacInwentaryzacjeJesliNaDanymMagazynieIstniejeOtwartaInwentaryzacjaNaTymSamymBadxInnymUrzadzeniu")}. "
                          + $"{Loc.ByKey("PonowneWejscieDoModuluInwentaryzacjiSpowodujePobranieWynikuDotychczasowegoSkanowaniaKodyTowarowIIchIlosciDanegoUzytkownikaZChmuryIdoSellShop")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("UwagaZmianaMagazynuNaInnyDlaKtoregoNieZostalaJeszczeOtwartaInwentaryzacjaSpowodujeZePoWejsciuWModulInwentaryzacjiMozliweBedzieWybranieTylkoOpcjiOtwarciaNowejInwentaryzacji")}."
            });
          
            //Modul MAGAZYN ZAMOWIENIA
            //ZMIANA STATUSOW ZAMOWIEN.
            //Gotowe
            helps.Add("1", new HelpMessageItem
            {
                HelpId = "1",
                Title = Loc.ByKey("ZmianaStatusuZamowieniaNaGotowe"),
                Message = $"{Loc.ByKey("ZeskanujKodZamowieniaLubNumerPaczkiAbyZmienicJegoStatusNaGotoweDoWyslania")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PoZmianieStatusuDlaJednegoZamowieniaBedzieszMoglZmienicStatusNastepnego")}."
            });

            //Spakowane, Spakowane i przyjete
            helps.Add("3", new HelpMessageItem
            {
                HelpId = "3",
                Title = Loc.ByKey("ZmianaStatusuZamowieniaNaPakowane"),
                Message = $"{Loc.ByKey("ZeskanujKodZamowieniaLubNumerPaczkiAbyZmienicJegoStatusNaPakowane")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PoZmianieStatusuDlaJednegoZamowieniaBedzieszMoglZmienicStatusNastepnego")}."
            });

            //Realizowane
            helps.Add("5", new HelpMessageItem
            {
                HelpId = "5",
                Title = Loc.ByKey("ZmianaStatusuZamowieniaNaRealizowane"),
                Message = $"{Loc.ByKey("ZeskanujKodZamowieniaLubNumerPaczkiAbyZmienicJegoStatusNaRealizowane")}.{Environment.NewLine}{Environment.NewLine}"
                                            + $"{Loc.ByKey("PoZmianieStatusuDlaJednegoZamowieniaBedzieszMoglZmienicStatusNastepnego")}."
            });

            //WERYFIKACJA
            //Gotowe
            helps.Add("2", new HelpMessageItem
            {
                HelpId = "2",
                Title = Loc.ByKey("ZmianaStatusuZamowieniaNaGotoweZWeryfikacja"),
                Message = $"{Loc.ByKey("ZeskanujKodZamowieniaANastepnieKodyTowarowAbyZweryfikowacPoprawnoscZamowieniaIZmienicJegoStatusNaGotoweDoWyslania")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyNaZamowieniuLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikat")}. "
                          + $"{Loc.ByKey("ZadecydujeszWtedyCzyChceszKontynuowacWeryfikacjeCzyJaPrzerwac")}. "
                          + $"{Loc.ByKey("PozytywnyWynikWeryfikacjiLubJejPrzerwaniePozwoliNaRozpoczecieWeryfikacjiKolejnegoZamowienia")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliWZamowieniuZostalZapamietanyNumerSeryjnyDlaTowaruToPoZeskanowaniuKoduTegoTowaruPojawiSieDodatkowePoleWKtorymZeskanujeszNumerSeryjnyWCeluZweryfikowaniaJegoPoprawnosci")}. "
                          + $"{Loc.ByKey("ZeskanujTakaLiczbeNumerowSeryjnychIleZostaloZapamietanychDlaDanegoTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ZeskanowanieBlednegoKoduLubZeskanowanieTowaruZWymaganymNumeremSeryjnymDlaKtoregoNieZostalZapamietanyNumerSeryjnySpowodujeWyswietlenieStosownegoKomunikatuAKontynuowanieWeryfikacjiNieBedzieMozliwe")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("MozeszWKazdejChwiliPominacWeryfikacjeZamowieniaIPrzejscDoSkanowaniaKolejnegoKoduZamowienia")}. "
                          + $"{Loc.ByKey("PoZmianieStatusuDlaJednegoZamowieniaBedzieszMoglZmienicStatusNastepnego")}."
            });

            //Spakowane
            helps.Add("4", new HelpMessageItem
            {
                HelpId = "4",
                Title = Loc.ByKey("ZmianaStatusuZamowieniaNaPakowaneZWeryfikacja"),
                Message = $"{Loc.ByKey("ZeskanujKodZamowieniaANastepnieKodyTowarowAbyZweryfikowacPoprawnoscZamowieniaIZmienicJegoStatusNaPakowane")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyNaZamowieniuLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikat")}. "
                          + $"{Loc.ByKey("ZadecydujeszWtedyCzyChceszKontynuowacWeryfikacjeCzyJaPrzerwac")}. "
                          + $"{Loc.ByKey("PozytywnyWynikWeryfikacjiLubJejPrzerwaniePozwoliNaRozpoczecieWeryfikacjiKolejnegoZamowienia")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliWZamowieniuZostalZapamietanyNumerSeryjnyDlaTowaruToPoZeskanowaniuKoduTegoTowaruPojawiSieDodatkowePoleWKtorymZeskanujeszNumerSeryjnyWCeluZweryfikowaniaJegoPoprawnosci")}. "
                          + $"{Loc.ByKey("ZeskanujTakaLiczbeNumerowSeryjnychIleZostaloZapamietanychDlaDanegoTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ZeskanowanieBlednegoKoduLubZeskanowanieTowaruZWymaganymNumeremSeryjnymDlaKtoregoNieZostalZapamietanyNumerSeryjnySpowodujeWyswietlenieStosownegoKomunikatuAKontynuowanieWeryfikacjiNieBedzieMozliwe")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("MozeszWKazdejChwiliPominacWeryfikacjeZamowieniaIPrzejscDoSkanowaniaKolejnegoKoduZamowienia")}. "
                          + $"{Loc.ByKey("PoZmianieStatusuDlaJednegoZamowieniaBedzieszMoglZmienicStatusNastepnego")}."
            });

            //Realizowane
            helps.Add("6", new HelpMessageItem
            {
                HelpId = "6",
                Title = Loc.ByKey("ZmianaStatusuZamowieniaNaRealizowaneZWeryfikacja"),
                Message = $"{Loc.ByKey("ZeskanujKodZamowieniaANastepnieKodyTowarowAbyZweryfikowacPoprawnoscZamowieniaIZmienicJegoStatusNaRealizowane")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyNaZamowieniuLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikat")}. "
                          + $"{Loc.ByKey("ZadecydujeszWtedyCzyChceszKontynuowacWeryfikacjeCzyJaPrzerwac")}. "
                          + $"{Loc.ByKey("PozytywnyWynikWeryfikacjiLubJejPrzerwaniePozwoliNaRozpoczecieWeryfikacjiKolejnegoZamowienia")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliWZamowieniuZostalZapamietanyNumerSeryjnyDlaTowaruToPoZeskanowaniuKoduTegoTowaruPojawiSieDodatkowePoleWKtorymZeskanujeszNumerSeryjnyWCeluZweryfikowaniaJegoPoprawnosci")}. "
                          + $"{Loc.ByKey("ZeskanujTakaLiczbeNumerowSeryjnychIleZostaloZapamietanychDlaDanegoTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ZeskanowanieBlednegoKoduLubZeskanowanieTowaruZWymaganymNumeremSeryjnymDlaKtoregoNieZostalZapamietanyNumerSeryjnySpowodujeWyswietlenieStosownegoKomunikatuAKontynuowanieWeryfikacjiNieBedzieMozliwe")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("MozeszWKazdejChwiliPominacWeryfikacjeZamowieniaIPrzejscDoSkanowaniaKolejnegoKoduZamowienia")}. "
                          + $"{Loc.ByKey("PoZmianieStatusuDlaJednegoZamowieniaBedzieszMoglZmienicStatusNastepnego")}."
            });

            //WYSLANE
            helps.Add("7", new HelpMessageItem
            {
                HelpId = "7",
                Title = Loc.ByKey("ZmianaStatusuZamowieniaNaWyslane"),
                Message =
                    $"{Loc.ByKey("ZeskanujKodZamowieniaLubNumerPaczkiAbyZmienicJegoStatusNaWyslane")}.{Environment.NewLine}{Environment.NewLine}"
                    + $"{Loc.ByKey("PoZmianieStatusuDlaJednegoZamowieniaBedzieszMoglZmienicStatusNastepnego")}.{Environment.NewLine}{Environment.NewLine}"
                    + $"{Loc.ByKey("PamietajZeZmianaStatusuNaInnyDlaZamowieniaZeStatusemWyslaneNieBedzieJuzMozliwa")}."
            });

            // Unlike "7", this verification text has no closing warning that the sent status
            // cannot be changed again.
            helps.Add("8", new HelpMessageItem
            {
                HelpId = "8",
                Title = Loc.ByKey("ZmianaStatusuZamowieniaNaWyslaneZWeryfikacja"),
                Message =
                    $"{Loc.ByKey("ZeskanujKodZamowieniaANastepnieKodyTowarowAbyZweryfikowacPoprawnoscZamowieniaIZmienicJegoStatusNaWyslaneOdebrane")}.{Environment.NewLine}{Environment.NewLine}"
                    + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyNaZamowieniuLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikat")}. "
                    + $"{Loc.ByKey("ZadecydujeszWtedyCzyChceszKontynuowacWeryfikacjeCzyJaPrzerwac")}. "
                    + $"{Loc.ByKey("PozytywnyWynikWeryfikacjiLubJejPrzerwaniePozwoliNaRozpoczecieWeryfikacjiKolejnegoZamowienia")}.{Environment.NewLine}{Environment.NewLine}"
                    + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                    + $"{Loc.ByKey("JesliWZamowieniuZostalZapamietanyNumerSeryjnyDlaTowaruToPoZeskanowaniuKoduTegoTowaruPojawiSieDodatkowePoleWKtorymZeskanujeszNumerSeryjnyWCeluZweryfikowaniaJegoPoprawnosci")}. "
                    + $"{Loc.ByKey("ZeskanujTakaLiczbeNumerowSeryjnychIleZostaloZapamietanychDlaDanegoTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                    + $"{Loc.ByKey("ZeskanowanieBlednegoKoduLubZeskanowanieTowaruZWymaganymNumeremSeryjnymDlaKtoregoNieZostalZapamietanyNumerSeryjnySpowodujeWyswietlenieStosownegoKomunikatuAKontynuowanieWeryfikacjiNieBedzieMozliwe")}.{Environment.NewLine}{Environment.NewLine}"
                    + $"{Loc.ByKey("MozeszWKazdejChwiliPominacWeryfikacjeZamowieniaIPrzejscDoSkanowaniaKolejnegoKoduZamowienia")}. "
                    + $"{Loc.ByKey("PoZmianieStatusuDlaJednegoZamowieniaBedzieszMoglZmienicStatusNastepnego")}."
            });

            //PRZYPISYWANIE NUMERU PACZKI
            helps.Add("10", new HelpMessageItem
            {
                HelpId = "10",
                Title = Loc.ByKey("PrzypisywanieNumeruPaczki"),
                Message = $"{Loc.ByKey("ZeskanujKodZamowieniaANastepniePrzypiszDoNiegoNumeryPaczek")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PoZeskanowaniuWszystkichPaczekDlaDanegoZamowieniaBedzieszMoglOdRazuZeskanowacKodKolejnegoZamowienia")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("MozeszWKazdejChwiliPominacPrzypisywanieNumerowPaczekDlaDanegoZamowieniaIPrzejscDoSkanowaniaKolejnegoKoduZamowienia")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliSiePomylilesToMozeszUsunacNumerNadaniaPaczkiWPaneluIdoSellShop")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("AplikacjaNieNadpisujeNumerowPaczekKtoreZostalyWczesniejDodaneDoZamowieniaZPoziomuPaneluIdoSellShopLubPoPrzezKolektor")}.{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliWDanymZamowieniuZostalyPrzypisaneWszystkieNumeryPaczekToPoZeskanowaniuKoduZamowieniaAplikacjaPodaInformacjeOTymZeWszystkieNumeryPaczekZostalyJuzPrzypisaneDlaTegoZamowienia")}."
            });

            //WERYFIKACJA zamowien
            helps.Add("9", new HelpMessageItem
            {
                HelpId = "9",
                Title = Loc.ByKey("WeryfikacjaZamowienia"),
                Message = $"{Loc.ByKey("ZeskanujKodZamowieniaANastepnieKodyTowarow")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("DodatkowoDlaUlatwieniaSystemPodpowieCiWJakiejLokalizacjiMagazynowejZeskanowanyTowarPowinienSieZnajdowac")}. "
                          + $"{Loc.ByKey("WPrzypadkuStwierdzeniaNiewystarczajacejIloscBadxCalkowityJegoBrakWeWskazanejDlaNiegoGlownejLokalizacjiMagazynowejBedzieszMialMozliwoscDokonaniaJejZmiany")}. "
                          + $"{Loc.ByKey("KlikniecieNaCzerwonyPrzyciskBrakTowaruPrzestawiJaNaKolejnaLokalizacjeZListyLokalizacjiDodatkowychPoprzedniaLokalizacjaGlownaZostanieZastapionaPrzezPierwszaLokalizacjeDodatkowa")}. "
                          + $"{Loc.ByKey("JesliZeskanowanyTowarNieBedziePosiadalZadnychLokalizacjiDodatkowychWowczasPoKliknieciuPrzyciskuBrakTowaruDotychczasowaLokalizacjaGlownaZostanieZTowaruUsunietaIPojawiSieMozliwoscPrzypisaniaDoNiegoNowejLokalizacjiIJegoZweryfikowaniaBadxMozliwoscJegoZweryfik")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyNaZamowieniuLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikat")}. "
                          + $"{Loc.ByKey("WTakimPrzypadkuKontynuowanieWeryfikacjiNieBedzieMozliwe")}. "
                          + $"{Loc.ByKey("PozytywnyWynikWeryfikacjiLubJejPrzerwaniePozwoliNaRozpoczecieWeryfikacjiKolejnegoZamowienia")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliWZamowieniuZostalZapamietanyNumerSeryjnyDlaTowaruToPoZeskanowaniuKoduTegoTowaruPojawiSieDodatkowePoleWKtorymZeskanujeszNumerSeryjnyWCeluZweryfikowaniaJegoPoprawnosci")}. "
                          + $"{Loc.ByKey("ZeskanujTakaLiczbeNumerowSeryjnychIleZostaloZapamietanychDlaDanegoTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("ZeskanowanieBlednegoKoduLubZeskanowanieTowaruZWymaganymNumeremSeryjnymDlaKtoregoNieZostalZapamietanyNumerSeryjnySpowodujeWyswietlenieStosownegoKomunikatuAKontynuowanieWeryfikacjiNieBedzieMozliwe")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("MozeszWKazdejChwiliPominacWeryfikacjeZamowieniaIPrzejscDoSkanowaniaKolejnegoKoduZamowienia")}."
            });

            //SZCZEGOLY TOWARU
            helps.Add("11", new HelpMessageItem
            {
                HelpId = "11",
                Title = Loc.ByKey("SzczegolyTowaru"),
                Message = $"{Loc.ByKey("ZeskanujKodTowaruIZobaczJegoSzczegolyTjDaneTechniczneOpisStanMagazynowyItp")}."
            });

            //SPRAWDZANIE/PRZYPISYWANIE LOKALIZACJI TOWARU
            helps.Add("12", new HelpMessageItem
            {
                HelpId = "12",
                Title = Loc.ByKey("SprawdzanieLokalizacjiTowaru"),
                Message = $"{Loc.ByKey("ZeskanujKodTowaruISprawdxPrzypisanaDoNiegoLokalizacjeMagazynowaOrazJejKod")}.{Environment.NewLine}{Environment.NewLine}"
                              + $"{Loc.ByKey("JesliDanyTowarNieMaPrzypisanejLokalizacjiLubTaJestBlednaToMozeszOdRazuPrzejscDoPrzypisywaniaLokalizacji")}."
            });

            //Przypisywanie lokalizacji towaru
            helps.Add("13", new HelpMessageItem
            {
                HelpId = "13",
                Title = Loc.ByKey("PrzypisywanieLokalizacjiTowaru"),
                Message = $"{Loc.ByKey("ZeskanujKodTowaruANastepniePrzypiszMuOdpowiedniaLokalizacjeWMagazynieSkanujacKodLokalizacjiLubWskazujacJejSciezkeBadxPodajacJejNazwe")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliZeskanowanyTowarBedziePosiadalPrzypisanaJuzLokalizacjeGlownaWowczasBedzieszMoglWybracCzyNowoPrzypisywanaLokalizacjaMaNadpisacObecnaLokalizacjeGlownaCzyMaZostacDodanaJakoLokalizacjaDodatkowaWInnymWypadkuNowoPrzypisywanaLokalizacjaAutomatycznieZostanie")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PonownePrzypisanieLokalizacjiGlownejDoTowaruSpowodujeNadpisanieWczesniejPrzypisanejWartosciNatomiastPonownePrzypisanieLokalizacjiDodatkowejSpowodujeDodanieJejNaKoncuListyLokalizacjiDodatkowyWskazanegoTowaru")}."
            });

            //PRZYPISYWANIE NUMEROW SERYJNYCH
            helps.Add("19", new HelpMessageItem
            {
                HelpId = "19",
                Title = Loc.ByKey("PrzypiszNumerySeryjneDlaTowaru"),
                Message = $"{Loc.ByKey("ZeskanujKodTowaruANastepniePrzypiszDoNiegoNumerySeryjne")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("MozeszWKazdejChwiliPominacPrzypisywanieNumerowSeryjnychDlaDanegoTowaruIPrzejscDoSkanowaniaKolejnegoKoduTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliSiePomylilesToMozeszUsunacNumerSeryjnyTowaruZDanegoZamowieniaWPaneluIdoSellShop")}."
            });

            //OBSLUGA ZWROTOW SPRZEDANYCH TOWAROW
            //Zmiana statusu zwrotu
            helps.Add("20", new HelpMessageItem
            {
                HelpId = "20",
                Title = Loc.ByKey("ZmianaStatusuZwrotu"),
                Message = $"{Loc.ByKey("ZeskanujKodZwrotuLubNumerNadaniaPaczki")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("NastepnieWybierzStatusJakiChceszUstawicDlaZeskanowanegoZwrotu")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("StatusZostanieZmienionyZgodnieZUstawieniemWSekcjiADMINISTRACJAAutomatyzacjaProcesowAutomatyzacjaZwrotowSprzedanychTowarowWPaneluIdoSellShop")}."
            });

            // The outcome of return verification depends on the return automation settings in the
            // panel, not on anything in the app.
            helps.Add("21", new HelpMessageItem
            {
                HelpId = "21",
                Title = Loc.ByKey("WeryfikacjaZwrotu"),
                Message = $"{Loc.ByKey("ZeskanujKodZwrotuANastepnieKodyTowarow")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyWeZwrocieLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikatIBedzieszMoglZadecydowacCzyChceszPrzerwacCzyKontynuowacWeryfikacje")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("PozytywnyWynikWeryfikacjiLubJejPrzerwanieZmieniStatusZwrotuZgodnieZUstawieniemWSekcjiADMINISTRACJAAutomatyzacjaProcesowAutomatyzacjaZwrotowSprzedanychTowarowWPaneluIdoSellShop")}."
            });

            //LISTA TOWAROW W MAGAZYNIE
            helps.Add("39", new HelpMessageItem
            {
                HelpId = "39",
                Title = Loc.ByKey("ListaTowarowWDanejLokalizacji"),
                Message = $"{Loc.ByKey("ModulListaTowarowWDanejLokalizacjiUmozliwiaSprawdzenieIleSztukDanegoTowaruWDanymRozmiarzePowinnoZnajdowacSieWeWskazanejLokalizacjiWObslugiwanymMagazynie")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("WybierzZListyLubPodajInteresujacaCieLokalizacjeWMagazynieISprawdxListePrzypisanychDoNiejTowarowOrazIchSzczegoloweDane")}.{Environment.NewLine}{Environment.NewLine}"
                          + $"{Loc.ByKey("WPodsumowanieUzyskaszInformacjeOLacznejLiczbieTowarowRozmiarowOrazIchStanow")}."
            });
        }
     
        /// <summary>
        /// Builds help items whose text depends on runtime configuration, so they are built on
        /// every request instead of once in the static constructor. Returns true and a new item
        /// only for id "22". For any other id it returns false and sets helpItem to null.
        /// </summary>
        private static bool TryGetDynamicContentHelpItem(string helpId, out HelpMessageItem helpItem)
        {
            // Id "22" is served only here. Adding it to the static dictionary would shadow this
            // branch, because GetHelpItem checks the dictionary first.
            if (helpId == HelpMessageIdents.PackageOrder)
            {
                // This requires an IConfig implementation registered with the Xamarin.Forms
                // DependencyService. It is resolved on each call, so a change in configuration is
                // picked up the next time help is opened.
                var config = DependencyService.Get<IConfig>();
                // The configured packed status is mapped to its display name before it is inserted
                // into the last sentence of the message.
                var packedStatus = config.MapStatusName(config.PackedStatus);
                // The text follows the same paragraph pattern as the static entries. Each
                // localised sentence ends in "." and is followed by either a space, which keeps
                // the next sentence in the same paragraph, or two new lines, which start a new
                // paragraph. Loc.ByKey runs here on every call, so this entry follows the language
                // active at that moment, while the static entries do not. Only the final sentence
                // uses the Loc.ByKey overload that also takes packedStatus. HelpId is set to the
                // literal "22" rather than to helpId, so it must stay equal to the id this branch
                // checks.
                helpItem = new HelpMessageItem()
                {
                    HelpId = "22",
                    Title = Loc.ByKey("PakowanieZamowienia"),
                    Message = $"{Loc.ByKey("ZeskanujKodZamowieniaBadxWybierzZamowienieZListyANastepnieSkanujKodyTowarowAbyOznaczycJeJakoSpakowaneWDanymZamowieniu")}.{Environment.NewLine}{Environment.NewLine}"
                    + $"{Loc.ByKey("DodatkowoDlaUlatwieniaSystemPodpowieCiWJakiejLokalizacjiMagazynowejZeskanowanyTowarPowinienSieZnajdowac")}. "
                    + $"{Loc.ByKey("WPrzypadkuStwierdzeniaNiewystarczajacejIloscBadxCalkowityJegoBrakWeWskazanejDlaNiegoGlownejLokalizacjiMagazynowejBedzieszMialMozliwoscDokonaniaJejZmiany")}. "
                    + $"{Loc.ByKey("KlikniecieNaCzerwonyPrzyciskBrakTowaruPrzestawiJaNaKolejnaLokalizacjeZListyLokalizacjiDodatkowychPoprzedniaLokalizacjaGlownaZostanieZastapionaPrzezPierwszaLokalizacjeDodatkowa")}. "
                    + $"{Loc.ByKey("JesliZeskanowanyTowarNieBedziePosiadalZadnychLokalizacjiDodatkowychWowczasPoKliknieciuPrzyciskuBrakTowaruDotychczasowaLokalizacjaGlownaZostanieZTowaruUsunietaIPojawiSieMozliwoscPrzypisaniaDoNiegoNowejLokalizacjiIJegoSpakowaniaBadxMozliwoscJegoSpakowaniaBe")}.{Environment.NewLine}{Environment.NewLine}"
                    + $"{Loc.ByKey("JesliJakisTowarNieZostanieOdnalezionyNaZamowieniuLubZostanieZeskanowanaZbytDuzaJegoIloscToOtrzymaszStosownyKomunikat")}.{Environment.NewLine}{Environment.NewLine}"
                    + $"{Loc.ByKey("WTakimPrzypadkuKontynuowaniePakowaniaZamowienBedzieMozliweJedynieNaTwojeZadanie")}. "
                    + $"{Loc.ByKey("SpakowanieZamowieniaLubPrzeslanieWynikowPakowaniaZamowieniaPozwoliNaRozpoczeciePakowaniaKolejnegoZamowienia")}.{Environment.NewLine}{Environment.NewLine}"
                    + $"{Loc.ByKey("JesliChceszZaJednymRazemZeskanowacWiekszaLiczbeSztukTowaruNiz1ToNajpierwEdytujLiczbeSztukAPotemZeskanujKodTowaru")}.{Environment.NewLine}{Environment.NewLine}"
                    + $"{Loc.ByKey("MozeszWKazdejChwiliPrzeslacDotychczasoweWynikiPakowaniaZamowienia")}. "
                    + $"{Loc.ByKey("MozeszRowniezSkorzystacZOpcjiOznaczeniaWszystkichTowarowZZamowieniaJakoSpakowaneNiespakowane")}.{Environment.NewLine}{Environment.NewLine}"
                    + $"{Loc.ByKey("PoSpakowaniuWszystkichTowarowZZamowieniaStatusZamowieniaZostanieZmienionyNaX", packedStatus)}.",
                };
                // A new instance is returned on each call, so a caller cannot change a shared
                // cached item.
                return true;
            }
            else
            {
                // The out parameter must be assigned on every path. Null together with false
                // signals that the id is unknown.
                helpItem = null;
                // False with a null item sends GetHelpItem on to its own null result. A caller
                // therefore receives no help item at all, not an empty one, for any id missing
                // from both sources.
                return false;
            }
        }
       
        /// <summary>
        /// Returns the help item for a screen id. Static entries are checked first, then dynamic
        /// ones, and null is returned for an unknown id. A null helpId throws an
        /// ArgumentNullException from Dictionary.TryGetValue before the dynamic lookup is reached.
        /// </summary>
        public static HelpMessageItem GetHelpItem(string helpId)
        {
            // The dictionary returns the shared instance built in the static constructor. A change
            // to its fields is seen by every later caller.
            if (helps.TryGetValue(helpId, out var helpItem))
                return helpItem;

            // This is reached only when the id has no static entry. At present that means only
            // "22" produces a result.
            if (TryGetDynamicContentHelpItem(helpId, out helpItem))
                return helpItem;

            // Callers must handle null, which means that no help exists for this id.
            return null;
        }
    }
}
