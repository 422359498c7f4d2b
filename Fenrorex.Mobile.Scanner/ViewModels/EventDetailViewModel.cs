/*
 * Read-only view of one EventLog. The captions are localized, and each value property reads
 * straight through to the stored entry, so it shows that object's current fields.
 */
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Scanner.Sql.Models;
using System;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    /// <summary>
    /// One event of the log shown with its captions.
    /// </summary>
    public class EventDetailViewModel : BaseScannerViewModel
    {
        /// <summary>
        /// Set only by the constructor and never replaced, so the view model stays tied to the
        /// event it was opened for.
        /// </summary>
        private readonly EventLog item;

        public string LabelTitle => Loc.ByKeyDefault("SzczegolyZdarzenia", "Szczegóły zdarzenia");
        public string LabelEventId => Loc.ByKeyDefault("IdZdarzenia", "Id zdarzenia");
        public string LabelEventCode => Loc.ByKeyDefault("KodZdarzenia", "Kod zdarzenia");
        public string LabelLocalTime => Loc.ByKeyDefault("CzasLokalny", "Czas lokalny");
        public string LabelPanelTime => Loc.ByKeyDefault("CzasPanelu", "Czas panelu");
        public string LabelPackageIdent => Loc.ByKeyDefault("IdentyfikatorPaczki", "Identyfikator paczki");
        public string LabelIsSend => Loc.ByKeyDefault("Wyslano", "Wysłano");
        public string LabelMessage => Loc.ByKeyDefault("Komunikat", "Komunikat");
        public string LabelUser => Loc.ByKeyDefault("Uzytkownik", "Użytkownik");

        public int Id => item.Id;
        public EventCode EventCode => item.EventCode;
        public DateTime LocalTime => item.LocalTime;
        public DateTime PanelTime => item.PanelTime;
        public string PackageIdent => item.PackageIdent;
        public bool IsSend => item.IsSend;
        public string Message => item.Message;
        public string User => item.User;

        /// <summary>
        /// EventLogViewModel builds one of these per chosen event and sets it as the BindingContext
        /// of the detail page.
        /// </summary>
        public EventDetailViewModel(EventLog item)
        {
            this.item = item;
        }
    }
}
