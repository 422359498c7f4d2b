/*
 * Three flags from shop data, for the code kinds named code_fenrorex, code_extern and
 * code_producer, matching the code fields on GetProductsInfoResponseProduct. Each flag is false
 * until set.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetShopDataPanelSearchSettings : Observable
    {
        private bool _code_fenrorex;
        private bool _code_extern;
        private bool _code_producer;

        public bool code_fenrorex
        {
            get => _code_fenrorex; set => SetProperty(ref _code_fenrorex, value);
        }
        public bool code_extern
        {
            get => _code_extern; set => SetProperty(ref _code_extern, value);
        }
        public bool code_producer
        {
            get => _code_producer; set => SetProperty(ref _code_producer, value);
        }
    }
}
