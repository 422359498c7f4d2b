/*
 * Body of a shop data reply: users, stocks, search settings, panel language values, two printer
 * lists and panel settings. Every member starts null and is only filled by assignment. Consumers
 * should therefore expect null for any part the reply leaves out.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetShopDataResult : Observable
    {
        private List<GetShopDataUser> _users;
        private List<GetShopDataStock> _stocks;
        private GetShopDataPanelSearchSettings _panel_search_settings;
        private string _panel_language;
        /// <summary>
        /// A separate string from panel_language; this class never falls back from one to the
        /// other.
        /// </summary>
        private string _panelLanguageDefault;
        /// <summary>
        /// Both printer lists share the GetShopDataPanelPrinter type, so the list an entry sits in,
        /// not its type, tells a fiscal printer from another.
        /// </summary>
        private List<GetShopDataPanelPrinter> _printers;
        private List<GetShopDataPanelPrinter> _fiscal_printers;
        private GetShopDataPanelSettings _panelSettings;


        public List<GetShopDataUser> users
        {
            get => _users; set => SetProperty(ref _users, value);
        }
        public List<GetShopDataStock> stocks
        {
            get => _stocks; set => SetProperty(ref _stocks, value);
        }
        public GetShopDataPanelSearchSettings panel_search_settings
        {
            get => _panel_search_settings; set => SetProperty(ref _panel_search_settings, value);
        }
        public string panel_language
        {
            get => _panel_language; set => SetProperty(ref _panel_language, value);
        }
        public string panelLanguageDefault
        {
            get => _panelLanguageDefault; set => SetProperty(ref _panelLanguageDefault, value);
        }
        public List<GetShopDataPanelPrinter> printers
        {
            get => _printers; set => SetProperty(ref _printers, value);
        }
        public List<GetShopDataPanelPrinter> fiscal_printers
        {
            get => _fiscal_printers; set => SetProperty(ref _fiscal_printers, value);
        }
        public GetShopDataPanelSettings panelSettings
        {
            get => _panelSettings; set => SetProperty(ref _panelSettings, value);
        }
    }
}
