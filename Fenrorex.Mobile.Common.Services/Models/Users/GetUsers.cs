/*
 * One user entry of GetResponse.users: a login plus lists of GetUsersStocks and
 * GetUsersOfferTranslations. Each sits behind SetProperty, so bindings hear when a value or a
 * whole list is replaced.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.Users
{
    /// <summary>
    /// One panel user, keyed by login, with the stocks and offer languages the user may work on.
    /// </summary>
    public class GetUsers : Observable
    {
        #region | Members |

        private string _login;
        /// <summary>
        /// Both lists start empty, so an instance built in code reads zero items rather than null.
        /// </summary>
        private List<GetUsersStocks> _stocks = new List<GetUsersStocks>();
        private List<GetUsersOfferTranslations> _offer_translations = new List<GetUsersOfferTranslations>();

        #endregion

        #region | Presentation Properties |

        public string login
        {
            get { return _login; }
            set { SetProperty(ref _login, value); }
        }

        /// <summary>
        /// This key is read through ListNullableJsonConverter instead of Json.NET's default list
        /// handling, and offer_translations below uses the same converter.
        /// </summary>
        [JsonConverter(typeof(ListNullableJsonConverter<GetUsersStocks>))]
        public List<GetUsersStocks> stocks
        {
            get { return _stocks; }
            set { SetProperty(ref _stocks, value); }
        }

        [JsonConverter(typeof(ListNullableJsonConverter<GetUsersOfferTranslations>))]
        public List<GetUsersOfferTranslations> offer_translations
        {
            get { return _offer_translations; }
            set { SetProperty(ref _offer_translations, value); }
        }

        #endregion
    }
}
