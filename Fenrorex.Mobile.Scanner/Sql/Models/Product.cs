/*
 * Caches products per panel in SQLite, either read back from the table or built from a
 * GetAllProduct record. All three code columns are indexed and lowercased on assignment, so
 * lookups against them should compare lowercase text.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Scanner.Services.Models;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using SQLite;

namespace Fenrorex.Mobile.Scanner.Sql.Models
{
    public class Product : Observable, IIdentifiable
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

        private string name;

        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }


        private string codeProducer;

        [Indexed(Unique = false)]
        public string CodeProducer
        {
            get => codeProducer;
            // Lowercasing uses the current culture; null stays null. For example, "ABC-12" is
            // stored as "abc-12".
            set => SetProperty(ref codeProducer, value?.ToLower());
        }

        private string codeFenrorex;

        [Indexed(Unique = false)]
        public string CodeFenrorex
        {
            get => codeFenrorex;
            set => SetProperty(ref codeFenrorex, value?.ToLower());
        }

        /// <summary>
        /// Removes every "-uniw" occurrence, for example "x100-uniw" becomes "x100". Because the
        /// setter lowercases the value, an input of "X100-UNIW" is stripped as well.
        /// </summary>
        [Ignore]
        public string CodeFenrorexWithoutUniv => codeFenrorex?.Replace("-uniw", "");

        private string codeExtern;

        [Indexed(Unique = false)]
        public string CodeExtern
        {
            get => codeExtern;
            set => SetProperty(ref codeExtern, value?.ToLower());
        }

        #endregion Props



        /// <summary>
        /// Needed by the new() constraint on SqlHelper&lt;T&gt; and by SQLite when it materializes
        /// rows.
        /// </summary>
        public Product()
        {
            
            
        }
        /// <summary>
        /// Id is set to 0 so SaveItemAsync(item) inserts the product rather than updating it.
        /// Values go through the setters, so codes are lowercased here too.
        /// </summary>
        public Product(GetAllProduct product, string panelName)
        {
            Id = 0;
            PanelName = panelName;
            Name = product.name;
            CodeExtern = product.code_extern;
            CodeFenrorex = product.code_fenrorex;
            CodeProducer = product.code_producer;

        }
    }
}
