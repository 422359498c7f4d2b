/*
 * Builds a new document view model for the stock document type held in documentType, picking the
 * class by a switch and giving it the help identifier; a type with no case throws
 * FenrorexException with _ExceptionMsg followed by the type.
 */
using Fenrorex.Mobile.Common.Exceptions;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public partial class StockOperationsViewModel
    {
        /// <summary>
        /// Tworzy view model dokumentu dla typu ustawionego w konstruktorze
        /// </summary>
        /// <param name="helpId">Identyfikator pomocy</param>
        private StockDocumentsViewModel CreateViewModel(string helpId)
        {
            // Each call creates a fresh instance, so two calls give two separate view models.
            switch (documentType)
            {
                case StockDocumentTypes.pz:
                    return new PzViewModel { HelpId = helpId };

                case StockDocumentTypes.pw:
                    return new PwViewModel { HelpId = helpId };

                case StockDocumentTypes.mm:
                    return new MmViewModel { HelpId = helpId };

                case StockDocumentTypes.rw:
                    return new RwViewModel { HelpId = helpId };

                case StockDocumentTypes.px:
                    return new PxViewModel { HelpId = helpId };

                case StockDocumentTypes.rx:
                    return new RxViewModel { HelpId = helpId };

                default:
                    throw new FenrorexException(_ExceptionMsg + documentType);
            }
        }
    }
}
