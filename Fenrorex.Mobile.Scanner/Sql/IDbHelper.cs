/*
 * Contract for the local SQLite database: it exposes the async connection and the names of the
 * database, backup and zip files, runs an asynchronous backup, and stores configuration as named
 * string values, singly or in bulk. It is disposable.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Fenrorex.Mobile.Scanner.Sql
{
    public interface IDbHelper : IDisposable
    {
        SQLiteAsyncConnection Database { get; }
        string DatabaseName { get; }
        string DatabaseBackupName { get; }
        string DatabaseZipName { get; }

        Task Backup();

        void SaveConfigValue(string name, string value);
        void SaveConfigValues(IDictionary<string, string> values);

        string GetConfigValue(string name);
        IDictionary<string, string> GetConfigValues(IList<string> names);

        Fenrorex.Mobile.Common.Dictionary.SerializableDictionary<string, string> GetConfigValues();
    }
}
