/*
 * Persists one saved document state for a panel: its type, document code, optional file extension
 * and creation time. As an Observable, it notifies bindings of each property change made through
 * SetProperty.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Plugin.Media.Abstractions;
using System;

namespace Fenrorex.Mobile.Scanner.Sql.Models {
    public class SaveDocument : Observable, IIdentifiable {
        private int id;
        [SQLite.PrimaryKey, SQLite.AutoIncrement, SQLite.NotNull]
        public int Id {
            get { return id; }
            set { SetProperty(ref id, value); }
        }
        private string panelName;
        [SQLite.NotNull]
        public string PanelName {
            get { return panelName; }
            set { SetProperty(ref panelName, value); }
        }

        private SaveStateTypes type;
        [SQLite.NotNull]
        public SaveStateTypes Type {
            get { return type; }
            set { SetProperty(ref type, value); }
        }

        private string documentCode;
        /// <summary>
        /// The index is non-unique, so several saved states may share one document code.
        /// </summary>
        [SQLite.NotNull, SQLite.Indexed(Unique = false)]
        public string DocumentCode {
            get { return documentCode; }
            set { SetProperty(ref documentCode, value); }
        }
        private string extension;
        public string Extension {
            get { return extension; }
            set { SetProperty(ref extension, value); }
        }

        /// <summary>
        /// Defaults to local time at construction. SQLite overwrites it through the setter when it
        /// loads a row.
        /// </summary>
        private DateTime creationDate = DateTime.Now;
        [SQLite.NotNull]
        public DateTime CreationDate {
            get { return creationDate; }
            set { SetProperty(ref creationDate, value); }
        }
    }
}
