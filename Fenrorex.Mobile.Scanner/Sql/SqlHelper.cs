/*
 * Provides generic read, save and delete operations for any IIdentifiable model with a
 * parameterless constructor, working over the SQLite connection held by IDbHelper. Saves choose
 * between insert and update in one of two ways: by Id, where 0 means new, or by a caller's filter
 * that must match at most one row. A synchronous overload applies the same filter rule on a
 * caller-supplied SQLiteConnection.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Exceptions;
using Fenrorex.Mobile.Scanner.Sql.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Sql
{
    public class SqlHelper<T> : ISqlHelper<T> where T : IIdentifiable, new()
    {
        /// <summary>
        /// Thrown by both filtered SaveItemAsync overloads when their filter matches more than one
        /// row.
        /// </summary>
        private const string _ExceptionMsg = "Błąd przy zapisie do bazy w metodzie SaveItemAsync. Dane przekazane w warunku nie pozwoliły ustalić unikalnego rekordu do zaktualizowania";
        protected readonly IDbHelper _dbHelper;
        /// <summary>
        /// Read from _dbHelper on every access, so it follows whatever connection the helper
        /// currently exposes.
        /// </summary>
        public SQLite.SQLiteAsyncConnection Database
        {
            get { return _dbHelper.Database; }
        }

        /// <summary>
        /// Resolves IDbHelper through the Xamarin.Forms DependencyService, so an implementation
        /// must be registered first.
        /// </summary>
        public SqlHelper() : this(DependencyService.Get<IDbHelper>())
        {
        }

        public SqlHelper(IDbHelper dbHelper)
        {
            _dbHelper = dbHelper;
        }

        public async Task<List<T>> GetItemsAsync()
        {
            return await Database.Table<T>().ToListAsync();
        }

        /// <summary>
        /// Get the single item.
        /// </summary>
        public async Task<T> GetItemAsync(int id)
        {
            // Returns default(T), which is null for class models, when no row has that id.
            return await Database.Table<T>().Where(i => i.Id == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// With no order the rows come back unsorted and isAscending is ignored.
        /// </summary>
        public async Task<List<T>> GetItemsAsync(Expression<Func<T, bool>> where, Expression<Func<T, object>> order = null, bool isAscending = true)
        {
            if (order == null)
            {
                return await Database.Table<T>().Where(where).ToListAsync();
            }
            else if (isAscending)
            {
                return await Database.Table<T>().Where(where).OrderBy(order).ToListAsync();
            }
            else
            {
                return await Database.Table<T>().Where(where).OrderByDescending(order).ToListAsync();
            }
        }

        /// <summary>
        /// Insert the new item or Update the existing item.
        /// </summary>
        public async Task<int> SaveItemAsync(T item)
        {
            if (item.Id != 0)
            {
                // Updates by primary key and returns the affected row count. If no row has this
                // Id, nothing is written and nothing is inserted.
                return await Database.UpdateAsync(item);
            }
            else
            {
                // Because the models use AutoIncrement keys, SQLite assigns the new Id, and the
                // returned count is the number of inserted rows.
                return await Database.InsertAsync(item);
            }
        }

        /// <summary>
        /// Insert the new item or Update the existing item.
        /// </summary>
        public async Task<int> SaveItemAsync(T item, Expression<Func<T, bool>> expressionToUpdate)
        {
            // Example: a filter on PanelName and a code that matches 0 rows inserts the item, 1
            // row updates that row, and 2 rows throws.
            var itemsInDb = await Database.Table<T>().Where(expressionToUpdate).ToListAsync();

            if (itemsInDb.Count > 1)
            {
                throw new FenrorexSqlException(_ExceptionMsg);
            }

            if (itemsInDb.Count == 0)
            {
                return await Database.InsertAsync(item);
            }

            // Copying the matched row's Id makes the update target that row instead of the item's
            // own Id, which is 0 for a freshly built item.
            item.Id = itemsInDb[0].Id;
            return await Database.UpdateAsync(item);
        }


        /// <summary>
        /// Insert the new item or Update the existing item.
        /// </summary>
        public int SaveItemAsync(SQLite.SQLiteConnection connection, T item, Expression<Func<T, bool>> expressionToUpdate)
        {
            // Follows the same 0/1/many rule as the async overload, but runs synchronously on the
            // given connection rather than on Database.
            var itemsInDb = connection.Table<T>().Where(expressionToUpdate).ToList();

            if (itemsInDb.Count > 1)
            {
                throw new FenrorexSqlException(_ExceptionMsg);
            }

            if (itemsInDb.Count == 0)
            {
                return connection.Insert(item);
            }

            item.Id = itemsInDb[0].Id;
            return connection.Update(item);
        }


    

        /// <summary>
        /// Delete the item.
        /// </summary>
        public async Task<int> DeleteItemAsync(T item)
        {
            return await Database.DeleteAsync(item);
        }


        /// <summary>
        /// Deletes by primary key and returns 0 when no row has that id.
        /// </summary>
        public async Task<int> DeleteItemAsync(int id)
        {
            return await Database.DeleteAsync<T>(id);
        }



    }
}
