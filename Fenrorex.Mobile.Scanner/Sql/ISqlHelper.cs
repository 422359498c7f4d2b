using SQLite;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Fenrorex.Mobile.Scanner.Sql
{
    /// <summary>
    /// Generic async CRUD for SQLite tables; T needs an Id for lookup and a parameterless
    /// constructor for row mapping.
    /// </summary>
    public interface ISqlHelper<T> where T : Fenrorex.Mobile.Common.IIdentifiable, new()
    {
        /// <summary>
        /// Usuwa element asynchronicznie
        /// </summary>
        /// <param name="item"></param>
        /// <returns>Task</returns>
        Task<int> DeleteItemAsync(T item);
        /// <summary>
        /// Pobiera elementy asynchronicznie
        /// </summary>
        /// <returns>Task</returns>
        Task<List<T>> GetItemsAsync(Expression<Func<T, bool>> where, Expression<Func<T, object>> order = null, bool isAscending = true);

        /// <summary>
        /// Pobiera element po id asynchronicznie
        /// </summary>
        /// <param name="id">Identyfikator elementu, <seealso cref="Fenrorex.Mobile.Common.IIdentifiable.Id"/></param>
        /// <returns>T</returns>
        Task<T> GetItemAsync(int id);

        /// <summary>
        /// Pobiera wszystkie elementy asynchronicznie
        /// </summary>
        /// <returns>Task</returns>
        Task<List<T>> GetItemsAsync();

        /// <summary>
        /// Zapisuje element jeśli istnieje update jeśli nie to insert
        /// </summary>
        /// <param name="item">Zapisywany element</param>
        /// <returns>Task</returns>
        Task<int> SaveItemAsync(T item);

        /// <summary>
        /// Zapisuje element
        /// </summary>
        /// <param name="item">Zapisywany element</param>
        /// <param name="expressionToUpdate">Wyrażenie lambda dla aktualizacji </param>
        /// <returns>Task</returns>
        Task<int> SaveItemAsync(T item, Expression<Func<T, bool>> expressionToUpdate);
    }
}
