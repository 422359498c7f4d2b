/*
 * Opens a SQLite database file (by default in local application data) and keeps a name/value
 * config table in it. It upgrades the schema when the running app version is newer than the stored
 * "Version" entry, and refuses to work with a database whose stored version is newer. The
 * constructor opens the connection, ensures the config table exists, and then runs the version
 * check, so config reads are available before any migration step. Backup closes the connection and
 * copies the file. It blanks two password entries in the copy through a second DbHelper, reopens
 * the original, and zips the copy. Database work blocks on the async SQLite tasks through Wait or
 * Result.
 */
using System;
using System.Threading.Tasks;
using System.IO.Compression;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fenrorex.Mobile.Common.Exceptions;
using Fenrorex.Mobile.Common.Dictionary;
using Fenrorex.Mobile.Scanner.Sql.Models;
using SQLite;

using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(Fenrorex.Mobile.Scanner.Sql.DbHelper))]
namespace Fenrorex.Mobile.Scanner.Sql
{
    public class DbHelper : IDbHelper, IDisposable
    {
        const string _ExceptionMsg = "DB downgrade is not allowed.";

        /// <summary>
        /// Work-in-progress types of versions before 2.0.8.0 that SaveStateTypes no longer has.
        /// </summary>
        enum SaveStateType
        {
            /// <summary>
            /// These numbers must match the Type values stored in SaveState rows; StorageCheck
            /// follows implicitly as 20.
            /// </summary>
            ProductInventory = 19,
            StorageCheck
        }

        public static bool IsTest { get; set; } = false;
        public static string appVersion = "1.0.1.0";
        Version AppVersion => IsTest ? new Version(appVersion) : AppInfo.Version;

        const string _databaseName = "Scanner.db3";
        const string _databaseBackupName = "Scanner.bak";
        const string _databaseZipName = "Scanner.zip";

        public SQLiteAsyncConnection Database { get; private set; }

        public string DatabaseName { get; private set; }
        public string DatabaseBackupName { get; private set; }
        public string DatabaseZipName { get; private set; }

        public DbHelper() : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), _databaseName))
        {
        }

        public DbHelper(string dbPath)
        {
            DatabaseName = dbPath;
            // Both paths are derived by replacing the file name inside dbPath. If dbPath does not
            // contain "Scanner.db3", Replace leaves it unchanged and all three names point to the
            // same file.
            DatabaseBackupName = dbPath.Replace(_databaseName, _databaseBackupName);
            DatabaseZipName = dbPath.Replace(_databaseName, _databaseZipName);
            
            Open();

            // The version check below reads from this table, so the table must exist before it
            // runs.
            Database.CreateTableAsync<ApplicationInfo>().Wait();
            ChceckDb();
        }

        void ChceckDb()
        {
            var savedVersion = GetConfigValue("Version");
            if (string.IsNullOrWhiteSpace(savedVersion))
            {
                savedVersion = "0.0.0.0";
            }
            var previousVersion = new Version(savedVersion);
            var result = AppVersion.CompareTo(previousVersion);
            if (result > 0)
            {
                UpdateDbSchema(previousVersion);
            }
            if (result < 0)
            {
                throw new FenrorexException(_ExceptionMsg);
            }
        }

        void UpdateDbSchema(Version previousVersion)
        {
            Database.CreateTableAsync<EventLog>().Wait();
            Database.CreateTableAsync<HelpSettings>().Wait();
            Database.CreateTableAsync<SaveState>().Wait();
            Database.CreateTableAsync<SaveDocument>().Wait();

            // This runs on every upgrade, so any cached Product rows are discarded whenever the
            // app version rises.
            Database.DropTableAsync<Product>().Wait();
            Database.CreateTableAsync<ProductFull>().Wait();

            if (previousVersion.CompareTo(new Version("2.0.2.0")) < 0)
            {
                Database.DeleteAllAsync<SaveState>().Wait();
                SaveConfigValue("LastProductSynchronization", "0");
            }

            if(previousVersion.CompareTo(new Version("2.0.8.0")) < 0)
            {
                Database.ExecuteScalarAsync<int>("DELETE FROM [SaveState] WHERE [Type] = ?", (int)SaveStateType.ProductInventory).Wait();
                Database.ExecuteScalarAsync<int>("DELETE FROM [SaveState] WHERE [Type] = ?", (int)SaveStateType.StorageCheck).Wait();
            }

            if (previousVersion.CompareTo(new Version("2.6.0.0")) < 0)
            {
                SaveConfigValue("LastProductSynchronization", "0");                
            }

            // The version is written last, so if any step throws, the stored version stays old and
            // the same steps run again on the next start.
            SaveVersion();
        }

        void SaveVersion()
        {
            SaveConfigValue("Version", AppVersion.ToString());
        }

        void ExecuteScalar(string sql)
        {
            try
            {
                Database.ExecuteScalarAsync<int>(sql).Wait();
            }
            catch (AggregateException e)
            {
                // Wait wraps failures in AggregateException. Only SQLite errors are swallowed;
                // anything else is rethrown.
                if (!(e.InnerException is SQLiteException))
                {
                    throw;
                }
            }
        }

        public void SaveConfigValue(string name, string value)
        {
            var applicationInfo = new ApplicationInfo()
            {
                Property = name,
                Value = value
            };
            // InsertOrReplace replaces any existing row that has the same primary key.
            Database.InsertOrReplaceAsync(applicationInfo).Wait();
        }

        public void SaveConfigValues(IDictionary<string, string> values)
        {
            foreach (var item in values)
            {
                SaveConfigValue(item.Key, item.Value);
            }
        }

        public string GetConfigValue(string name)
        {
            // Returns null when no row has this Property.
            return Database.Table<ApplicationInfo>().Where(x => x.Property == name).FirstOrDefaultAsync().Result?.Value;
        }

        public IDictionary<string, string> GetConfigValues(IList<string> names)
        {
            var result = new Dictionary<string, string>();
            foreach (var name in names)
            {
                var value = GetConfigValue(name);
                // Names with no stored value are left out rather than mapped to null. A name
                // repeated in the input makes Dictionary.Add throw.
                if (value != null)
                {
                    result.Add(name, value);
                }
            }
            return result;
        }

        public SerializableDictionary<string, string> GetConfigValues()
        {
            var results = new SerializableDictionary<string, string>();
            var config = Database.Table<ApplicationInfo>().ToListAsync().Result;
            foreach (var item in config)
            {
                results.Add(item.Property, item.Value);
            }
            return results;
        }

        public void Dispose()
        {
            Close();
        }

        async Task Close()
        {
            if (Database == null)
            {
                return;
            }

            // After the close, the connection pool is reset and a collection with finalizers is
            // forced. This releases the file before Backup copies it.
            await Database.CloseAsync();
            Database = null;
            SQLiteAsyncConnection.ResetPool();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        private void Open()
        {
            if (Database != null)
                return;
            Database = new SQLiteAsyncConnection(DatabaseName);
            // GetConnection makes the underlying connection open now rather than on first use.
            Database.GetConnection();
        }

        public async Task Backup()
        {
            if (Database == null)
            {
                return;
            }

            // The connection is closed first so the copy is taken from a file that is not in use.
            await Close();
            File.Copy(DatabaseName, DatabaseBackupName, true);
            // This second helper runs the constructor's version check on the copy. The copy
            // carries the same version, so no migration runs; the helper only blanks the two
            // password values in the copy.
            var db = new DbHelper(DatabaseBackupName);
            db.SaveConfigValue("PanelPassword", string.Empty);
            db.SaveConfigValue("Password", string.Empty);
            await db.Close();
            db.Dispose();
            // The original database is reopened before the zip is built, so callers can use it
            // again.
            Open();

            // ZipArchiveMode.Create needs a file that does not exist yet, so any earlier archive
            // is removed first.
            if (File.Exists(DatabaseZipName))
                File.Delete(DatabaseZipName);
            using (ZipArchive archive = ZipFile.Open(DatabaseZipName, ZipArchiveMode.Create))
            {
                archive.CreateEntryFromFile(DatabaseBackupName, Path.GetFileName(DatabaseBackupName), CompressionLevel.Optimal);
            }

            // Only the zip is left; the plain copy with blanked passwords is deleted.
            if (File.Exists(DatabaseBackupName))
                File.Delete(DatabaseBackupName);
        }
    }
}
