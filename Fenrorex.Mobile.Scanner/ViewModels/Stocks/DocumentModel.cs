/*
 * Wraps an opened stock document with the display names of its target and source warehouses,
 * resolved through the injected configuration. Names and the inherited ids stockId and
 * stockSourceId are kept in step both ways: Init derives names from ids, each name setter looks up
 * the matching id, and each name getter falls back to the first configured warehouse when no name
 * is known. DocumentType decides which warehouse list the target name uses, so assign it before
 * StockName is read or set.
 */
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments;
using Fenrorex.Mobile.Common.Services.Models.StocksDocuments.Common;
using Fenrorex.Mobile.Scanner.Common;
using Newtonsoft.Json;
using System.Linq;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public class DocumentModel : GetOpenedDocumentsDocument
    {
        private string stockName;
        private string stockSourceName;

        #region Constructor

        public DocumentModel()
        {
            // Config is resolved once per instance; Init and both name properties read it, so it
            // must be available before any of them is used.
            Config = DependencyService.Get<IConfig>();
        }

        /// <summary>
        /// Reads the ids already on the document, so call it after they are filled. An id equal to
        /// Config.StockId takes Config.StockName directly; any other id is matched in the full
        /// GetStocks list, and an id with no match leaves the name null, so a later StockName read
        /// replaces both name and id with the first listed warehouse.
        /// </summary>
        public void Init()
        {
            stockName = stockId == Config.StockId
                ? Config.StockName
                : Config.GetStocks().Where(x => x.Key == stockId).Select(x => x.Value).FirstOrDefault();
            stockSourceName = stockSourceId == Config.StockId
                ? Config.StockName
                : Config.GetStocks().Where(x => x.Key == stockSourceId).Select(x => x.Value).FirstOrDefault();
        }

        #endregion

        #region Properties

        [JsonIgnore]
        public IConfig Config { get; protected set; }

        [JsonIgnore]
        public string StockName
        {
            get
            {
                // When no name is set, the first configured warehouse is picked and the id is
                // overwritten to match, so name and id always describe the same warehouse.
                // MM documents choose from the full list and other types only from the
                // available list. If the list is empty, both end up at their defaults (null and
                // the key type's default).
                if (string.IsNullOrEmpty(stockName))
                {
                    stockName = DocumentType == StockDocumentTypes.mm ?
                                    Config.GetStocks().Select(x => x.Value).FirstOrDefault() :
                                    Config.GetStocksAvailable().Select(x => x.Value).FirstOrDefault();
                    stockId = DocumentType == StockDocumentTypes.mm ?
                                    Config.GetStocks().Select(x => x.Key).FirstOrDefault() :
                                    Config.GetStocksAvailable().Select(x => x.Key).FirstOrDefault();
                }
                return stockName;
            }
            set
            {
                // An empty value keeps the current id but is still stored, so the next read falls
                // back to the default warehouse; a name not in the list sets the id to the key
                // type's default. Example: with warehouses keyed 1 and 2 named A and B, setting B
                // gives stockId 2.
                if (!string.IsNullOrEmpty(value) && stockName != value)
                {
                    stockId = DocumentType == StockDocumentTypes.mm ?
                                    Config.GetStocks().Where(x => x.Value == value).Select(x => x.Key).FirstOrDefault() :
                                    Config.GetStocksAvailable().Where(x => x.Value == value).Select(x => x.Key).FirstOrDefault();
                }
                SetProperty(ref stockName, value);
            }
        }

        [JsonIgnore]
        public string StockSourceName
        {
            get
            {
                // Unlike StockName, the source warehouse always comes from the full GetStocks list
                // whatever the document type, here and in the setter.
                if (string.IsNullOrEmpty(stockSourceName))
                {
                    stockSourceName = Config.GetStocks().Select(x => x.Value).FirstOrDefault();
                    stockSourceId = Config.GetStocks().Select(x => x.Key).FirstOrDefault();
                }
                return stockSourceName;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && stockSourceName != value)
                {
                    stockSourceId = Config.GetStocks().Where(x => x.Value == value).Select(x => x.Key).FirstOrDefault();
                }
                SetProperty(ref stockSourceName, value);
            }
        }

        [JsonIgnore]
        public string Number
        {
            // Reads through to the purchase document; without one the getter returns null and the
            // setter does nothing.
            get => purchaseDocument?.number;
            set
            {
                if (purchaseDocument != null && purchaseDocument.number != value)
                {
                    purchaseDocument.number = value;
                    OnPropertyChanged();
                }
            }
        }

        private bool? isSetDeliveryOnTheWayPlannedDeliveryDate;
        public bool IsSetDeliveryOnTheWayPlannedDeliveryDate
        {
            get
            {
                // Computed on first read from whether the status is on_the_way, then cached; later
                // status changes do not alter it, and the setter overrides it.
                return isSetDeliveryOnTheWayPlannedDeliveryDate ??
                       (isSetDeliveryOnTheWayPlannedDeliveryDate =
                            stockDocumentStatus == StockDocumentStatuses.on_the_way).Value;
            }
            set
            {
                SetProperty(ref isSetDeliveryOnTheWayPlannedDeliveryDate, value);
            }
        }

        private bool? isSetDelivererId;
        public bool IsSetDelivererId
        {
            get
            {
                // Cached on first read: true only for a deliverer id that has a value above zero,
                // so null and 0 both give false.
                return isSetDelivererId ??
                       (isSetDelivererId = delivererId.HasValue && delivererId > 0).Value;
            }
            set
            {
                SetProperty(ref isSetDelivererId, value);
            }
        }

        private StockDocumentTypes documentType;
        [JsonIgnore]
        public StockDocumentTypes DocumentType
        {
            get => documentType;
            set => SetProperty(ref documentType, value);
        }

        #endregion
    }
}
