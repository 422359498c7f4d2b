/*
 * Defines two small list-entry models. GetUsersStocks pairs an int stock id with a boolean flag,
 * and GetUsersOfferTranslations pairs a string language id with one. Both flags are read through
 * BoolJsonConverter. Their names use snake_case, unlike the camelCase models elsewhere.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Common.Services.Models.Users
{
    public class GetUsersStocks : Observable
    {
        #region | Members |

        private int _stock_id;
        /// <summary>
        /// A non-nullable bool, so a missing key reads as false; a value that is present is parsed
        /// by BoolJsonConverter.
        /// </summary>
        private bool _stock_rights;

        #endregion

        #region | Presentation Properties |

        public int stock_id
        {
            get { return _stock_id; }
            set { SetProperty(ref _stock_id, value); }
        }

        [JsonConverter(typeof(BoolJsonConverter))]
        public bool stock_rights
        {
            get { return _stock_rights; }
            set { SetProperty(ref _stock_rights, value); }
        }

        #endregion
    }

    public class GetUsersOfferTranslations : Observable
    {
        #region | Members |

        private string _language_id;
        private bool _language_rights;

        #endregion

        #region | Presentation Properties |

        public string language_id
        {
            get { return _language_id; }
            set { SetProperty(ref _language_id, value); }
        }

        [JsonConverter(typeof(BoolJsonConverter))]
        public bool  stock_riglanguage_rightshts
        {
            get { return _language_rights; }
            set { SetProperty(ref _language_rights, value); }
        }

        #endregion
    }
}
