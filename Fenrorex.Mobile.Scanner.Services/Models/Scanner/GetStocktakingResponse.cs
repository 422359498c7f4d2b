/*
 * Reply to the stocktaking request. The result carries a nullable id and a nested
 * panel_search_settings object with three flags. Each object derives from Observable and writes
 * through SetProperty.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetStocktakingResponse : BaseResponse
    {
        private GetStocktakingResult _result;

        public GetStocktakingResult result
        {
            get => _result;
            set => SetProperty(ref _result, value);
        }
    }

    public class GetStocktakingResult : Observable
    {
        private int? _id;
        private GetStocktakingPanelSearchSettings _panel_search_settings;

        /// <summary>
        /// Nullable, so a reply without an id leaves this null rather than 0.
        /// </summary>
        public int? id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }
        
        /// <summary>
        /// Stays null when the reply has no panel_search_settings, so check it before reading the
        /// flags.
        /// </summary>
        public GetStocktakingPanelSearchSettings panel_search_settings
        {
            get => _panel_search_settings;
            set => SetProperty(ref _panel_search_settings, value);
        }
    }

    /// <summary>
    /// Three independent booleans. Each one is false unless the reply sets it.
    /// </summary>
    public class GetStocktakingPanelSearchSettings : Observable
    {
        private bool _code_fenrorex;
        private bool _code_extern;
        private bool _code_producer;

        public bool code_fenrorex
        {
            get => _code_fenrorex;
            set => SetProperty(ref _code_fenrorex, value);
        }

        public bool code_extern
        {
            get => _code_extern;
            set => SetProperty(ref _code_extern, value);
        }

        public bool code_producer
        {
            get => _code_producer;
            set => SetProperty(ref _code_producer, value);
        }
    }
}
