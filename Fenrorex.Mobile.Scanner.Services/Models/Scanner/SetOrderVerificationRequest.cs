/*
 * Request that sends a verification for an event code, with verifyType choosing the kind of check.
 * verifyType is written and read through SetOrderVerificationVerifyTypesJsonConverter. Both values
 * sit under params.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class SetOrderVerificationRequest: BaseRequestOld
    {
        private SetOrderVerificationParams _params;

        public SetOrderVerificationParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }

    public class SetOrderVerificationParams : Observable
    {
        private string _eventCode;
        private SetOrderVerificationVerifyTypes _verifyType;

        public string eventCode
        {
            get => _eventCode;
            set => SetProperty(ref _eventCode, value);
        }

        /// <summary>
        /// Routes verifyType through the converter declared below rather than the default enum
        /// handling.
        /// </summary>
        [JsonConverter(typeof(SetOrderVerificationVerifyTypesJsonConverter))]
        public SetOrderVerificationVerifyTypes verifyType
        {
            get => _verifyType;
            set => SetProperty(ref _verifyType, value);
        }
    }

    /// <summary>
    /// Closes EnumJsonConverter over SetOrderVerificationVerifyTypes and adds nothing. Only the
    /// verifyType attribute refers to it.
    /// </summary>
    public class SetOrderVerificationVerifyTypesJsonConverter : EnumJsonConverter<SetOrderVerificationVerifyTypes>
    {
        
    }
}
