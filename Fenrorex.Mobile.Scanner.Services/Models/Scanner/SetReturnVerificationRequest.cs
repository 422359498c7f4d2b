/*
 * Request that verifies a return by its event code alone, sent under params. Unlike the order
 * verification request, it has no verifyType.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class SetReturnVerificationRequest: BaseRequestOld
    {
        private SetReturnVerificationParams _params;

        public SetReturnVerificationParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }

    public class SetReturnVerificationParams : Observable
    {
        private string _eventCode;

        public string eventCode
        {
            get => _eventCode;
            set => SetProperty(ref _eventCode, value);
        }
    }
}
