/*
 * Defines one row type for a SQLite table, with columns and constraints declared through
 * sqlite-net attributes. The same object also serves as bindable state: every setter goes through
 * the inherited SetProperty rather than assigning its backing field directly. A new instance
 * starts with CreationDate set to the time it was built and Id left at zero until the database
 * assigns one.
 */
namespace Fenrorex.Mobile.Scanner.Sql.Models
{
    using System;

    using Fenrorex.Mobile.Common;
    using Fenrorex.Mobile.Common.Mvvm.ViewModels;

    using SQLite;

    public class SaveState : Observable, IIdentifiable
    {
        private int id;

        private string panelName;

        private SaveStateTypes type;

        private string documentCode;

        private string code;

        private decimal quantity;

        private string extension;

        /// <summary>
        /// Set when the object is constructed, in local time; sqlite-net replaces it with the
        /// stored value when it reads a row back.
        /// </summary>
        private DateTime creationDate = DateTime.Now;

        private bool added;

        private int? locationId;

        private string locationCode;

        private string locationPath;

        /// <summary>
        /// The table generates this key on insert, so a new object keeps Id zero until it is
        /// inserted.
        /// </summary>
        [PrimaryKey, AutoIncrement, NotNull]
        public int Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.SetProperty(ref this.id, value);
            }
        }

        /// <summary>
        /// The column rejects null, so an insert fails if PanelName was never set.
        /// </summary>
        [NotNull]
        public string PanelName
        {
            get
            {
                return this.panelName;
            }

            set
            {
                this.SetProperty(ref this.panelName, value);
            }
        }

        [NotNull]
        public SaveStateTypes Type
        {
            get
            {
                return this.type;
            }

            set
            {
                this.SetProperty(ref this.type, value);
            }
        }

        /// <summary>
        /// The index is explicitly non-unique, so many rows can share one document code while
        /// lookups by that code still use the index.
        /// </summary>
        [NotNull, Indexed(Unique = false)]
        public string DocumentCode
        {
            get
            {
                return this.documentCode;
            }

            set
            {
                this.SetProperty(ref this.documentCode, value);
            }
        }

        [NotNull]
        public string Code
        {
            get
            {
                return this.code;
            }

            set
            {
                this.SetProperty(ref this.code, value);
            }
        }

        [NotNull]
        public decimal Quantity
        {
            get
            {
                return this.quantity;
            }

            set
            {
                this.SetProperty(ref this.quantity, value);
            }
        }

        /// <summary>
        /// Has no NotNull attribute, so this column may stay null.
        /// </summary>
        public string Extension
        {
            get
            {
                return this.extension;
            }

            set
            {
                this.SetProperty(ref this.extension, value);
            }
        }

        [NotNull]
        public DateTime CreationDate
        {
            get
            {
                return this.creationDate;
            }

            set
            {
                this.SetProperty(ref this.creationDate, value);
            }
        }

        [NotNull]
        public bool Added
        {
            get
            {
                return this.added;
            }

            set
            {
                this.SetProperty(ref this.added, value);
            }
        }

        /// <summary>
        /// Nullable together with LocationCode and LocationPath, so a row can be stored without any
        /// location.
        /// </summary>
        public int? LocationId
        {
            get
            {
                return this.locationId;
            }

            set
            {
                this.SetProperty(ref this.locationId, value);
            }
        }

        public string LocationCode
        {
            get
            {
                return this.locationCode;
            }

            set
            {
                this.SetProperty(ref this.locationCode, value);
            }
        }

        public string LocationPath
        {
            get
            {
                return this.locationPath;
            }

            set
            {
                this.SetProperty(ref this.locationPath, value);
            }
        }
    }
}
