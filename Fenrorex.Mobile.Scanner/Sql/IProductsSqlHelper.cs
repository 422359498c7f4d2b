using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.Sql.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Fenrorex.Mobile.Scanner.Sql
{
    /// <summary>
    /// States reported to the callback while products download from the panel.
    /// </summary>
    public enum ProductCallBackTypes
    {
        /// <summary>
        /// Kolejny komunikat z pytaniem
        /// </summary>
        Next,

        /// <summary>
        /// Zakończono oprecje
        /// </summary>
        Finish,

        /// <summary>
        /// Miał miejsce błąd
        /// </summary>
        Error,

        /// <summary>
        /// Operacja bylka wykonywana w nieskończoność zatrzymano
        /// </summary>
        Abort
    }

    /// <summary>
    /// Interfejs do obługi produktów z bazy przechowywanej lokalnie
    /// </summary>
    public interface IProductsSqlHelper : ISqlHelper<ProductFull>
    {
        /// <summary>
        /// Download progress; ProductsPageAll stays null until the total page count is known.
        /// </summary>
        int ProductsPage { get; }

        int? ProductsPageAll { get; }

        /// <summary>
        /// Czy przerwano pobieranie z panelu
        /// </summary>
        bool AbortDownloadProductsFromPanel { get; set; }

        /// <summary>
        /// Last response received from the panel during download.
        /// </summary>
        GetAllProductsResponse ProductsResponse { get; }

        /// <summary>
        /// Pobiera produkty z panelu
        /// </summary>
        /// <returns>Task</returns>
        Task GetAllProductsFromPanel(Func<ProductCallBackTypes, Task> callBack = null);

        /// <summary>
        /// Pobiera pierwszy najtrafniejszy produkt
        /// </summary>
        /// <param name="code">Kod produktu</param>
        /// <param name="searchOnlyInCodeFenrorex">Czy wyszukiwać tylko w polu code_fenrorex</param>
        /// <returns>Task</returns>
        Task<ProductFull> GetProductFirst(string code, bool searchOnlyInCodeFenrorex = false);

        /// <summary>
        /// Pobiera pojedyncze produkty po kodach EAN
        /// </summary>
        /// <param name="codes">Kody kreskowe</param>
        /// <param name="searchOnlyInCodeFenrorex">Czy wyszukiwać tylko w polu code_fenrorex</param>
        /// <returns>Task</returns>
        Task UpdateProductByCodeFromPanel(List<string> codes, bool searchOnlyInCodeFenrorex = false);
    }
}
