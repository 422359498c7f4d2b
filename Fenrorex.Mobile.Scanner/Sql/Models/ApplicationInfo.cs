/*
 * Stores application-wide settings in SQLite as name/value string rows, one row per property name.
 * Setters go through SetProperty so bound views see changes.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using System;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Extensions;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Scanner.Services.Models;
using SQLite;

namespace Fenrorex.Mobile.Scanner.Sql.Models
{
    public class ApplicationInfo : Observable
    {
        /// <summary>
        /// Holds the string "Version", for use as a Property key.
        /// </summary>
        public const string Version = nameof(Version);

        #region Props

        private string _property;

        /// <summary>
        /// As the primary key, each property name can have only one row.
        /// </summary>
        [PrimaryKey]
        [MaxLength(255)]
        [NotNull]
        public string Property
        {
            get => _property;
            set => SetProperty(ref _property, value);
        }

        private string _value;

        [MaxLength(255)]
        [NotNull]
        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        #endregion Props
    }
}
