/*
 * Records one event per SQLite row, holding the panel name, user, event code, message, a local and
 * a panel timestamp, and a send flag. Each setter raises change notification through SetProperty.
 * Ids are assigned by the database on insert. PackageIdent and IsSend are indexed, so queries that
 * filter by package or by send state can use those indexes.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using System;
using SQLite;

namespace Fenrorex.Mobile.Scanner.Sql.Models
{
    public class EventLog : Observable, IIdentifiable
    {
        #region Props

        private int id;

        /// <summary>
        /// An Id of 0 marks an object that is not yet stored, because SqlHelper.SaveItemAsync(item)
        /// inserts when Id is 0 and updates otherwise.
        /// </summary>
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

        private EventCode eventCode;

        [NotNull]
        public EventCode EventCode
        {
            get => eventCode;
            set => SetProperty(ref eventCode, value);
        }


        /// <summary>
        /// Not stored as a column. It is recomputed from eventCode on each read.
        /// </summary>
        [Ignore]
        public string EventCodeString => eventCode.ToString();

        /// <summary>
        /// Defaults to the device's local clock when the object is constructed, so a new event that
        /// never sets LocalTime still carries its creation time.
        /// </summary>
        private DateTime localTime = DateTime.Now;

        [NotNull]
        public DateTime LocalTime
        {
            get => localTime;
            set => SetProperty(ref localTime, value);
        }

        private DateTime panelTime;

        [NotNull]
        public DateTime PanelTime
        {
            get => panelTime;
            set => SetProperty(ref panelTime, value);
        }

        private string user;

        [NotNull]
        public string User
        {
            get => user;
            set => SetProperty(ref user, value);
        }

        private string message;

        [NotNull]
        public string Message
        {
            get => message;
            set => SetProperty(ref message, value);
        }

        /// <summary>
        /// Starts as an empty string so the NotNull column has a value when no package is assigned.
        /// </summary>
        private string packageIdent = string.Empty;

        [Indexed(Unique = false)]
        [NotNull]
        public string PackageIdent
        {
            get => packageIdent;
            set => SetProperty(ref packageIdent, value);
        }

        /// <summary>
        /// New events start as not sent.
        /// </summary>
        private bool isSend = false;

        [Indexed(Unique = false)]
        [NotNull]
        public bool IsSend
        {
            get => isSend;
            set => SetProperty(ref isSend, value);
        }

        #endregion Props



    }
}
