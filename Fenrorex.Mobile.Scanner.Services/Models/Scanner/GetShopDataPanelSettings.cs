/*
 * Panel-level settings from shop data: feature flags, a client id and two enum settings.
 * Newtonsoft reads and writes the enums through the converters declared at the end. Each converter
 * is an empty EnumJsonConverter subclass that only fixes the enum type.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetShopDataPanelSettings : Observable
    {
        private bool _isKWSPEnabled;
        private bool _isStocksDocsPurchasePriceRequired;
        private int _panelClientId;
        /// <summary>
        /// Nullable, unlike _mainStockSystem, so an absent stock state config is held as null
        /// instead of the enum's default value.
        /// </summary>
        private GetShopDataStockStateConfigType? _stockStateConfig;
        private GetShopDataMainStockSystemType _mainStockSystem;
        /// <summary>
        /// null stays distinct from false, so callers can tell an unset value from an explicit no.
        /// </summary>
        private bool? _saleDocumentsOtherProgram;


        public bool isKWSPEnabled
        {
            get => _isKWSPEnabled; set => SetProperty(ref _isKWSPEnabled, value);
        }
        public bool isStocksDocsPurchasePriceRequired
        {
            get => _isStocksDocsPurchasePriceRequired; set => SetProperty(ref _isStocksDocsPurchasePriceRequired, value);
        }
        public int panelClientId
        {
            get => _panelClientId; set => SetProperty(ref _panelClientId, value);
        }
        [JsonConverter(typeof(GetShopDataStockStateConfigTypeJsonConverter))]
        public GetShopDataStockStateConfigType? stockStateConfig
        {
            get => _stockStateConfig; set => SetProperty(ref _stockStateConfig, value);
        }
        [JsonConverter(typeof(GetShopDataMainStockSystemTypeJsonConverter))]
        public GetShopDataMainStockSystemType mainStockSystem
        {
            get => _mainStockSystem; set => SetProperty(ref _mainStockSystem, value);
        }
        public bool? saleDocumentsOtherProgram
        {
            get => _saleDocumentsOtherProgram; set => SetProperty(ref _saleDocumentsOtherProgram, value);
        }
    }
    
    /// <summary>
    /// All conversion logic lives in EnumJsonConverter; this subclass and the one below add none.
    /// </summary>
    public class GetShopDataStockStateConfigTypeJsonConverter : EnumJsonConverter<GetShopDataStockStateConfigType> { }
    
    public class GetShopDataMainStockSystemTypeJsonConverter : EnumJsonConverter<GetShopDataMainStockSystemType> { }
}
