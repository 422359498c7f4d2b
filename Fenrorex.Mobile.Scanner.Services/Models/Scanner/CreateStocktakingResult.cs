/*
 * Result of creating a stocktaking, holding one int id that stays 0 when the JSON omits it.
 */
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class CreateStocktakingResult : Observable
    {
        #region id

        private int _id;
        public int id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        #endregion
    }
}
