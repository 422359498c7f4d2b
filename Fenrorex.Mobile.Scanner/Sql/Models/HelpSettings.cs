/*
 * Stores help settings in SQLite, one row per record, keyed by an auto-incremented id. Each row
 * carries a panel name, a user and a help identifier, and every setter notifies observers through
 * SetProperty.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Scanner.Services.Models;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Exceptions;
using Fenrorex.Mobile.Common.Extensions;
using Fenrorex.Mobile.Common.Localize;
using SQLite;

namespace Fenrorex.Mobile.Scanner.Sql.Models
{
    public class HelpSettings : Observable, IIdentifiable
    {
        #region Props

        private int id;

        [PrimaryKey]
        [AutoIncrement]
        [NotNull]
        public int Id
        {
            get => id;
            set => SetProperty(ref id, value);
        }

        private string panelName;

        [NotNull]
        public string PanelName
        {
            get => panelName;
            set => SetProperty(ref panelName, value);
        }

        private string user;

        [NotNull]
        public string User
        {
            get => user;
            set => SetProperty(ref user, value);
        }

        /// <summary>
        /// The column name follows this property's spelling, so renaming the property changes the
        /// stored schema and orphans existing data.
        /// </summary>
        private string heplId;
        [NotNull]
        public string HeplId
        {
            get => heplId;
            set => SetProperty(ref heplId, value);
        }

        #endregion Props
    }
}
