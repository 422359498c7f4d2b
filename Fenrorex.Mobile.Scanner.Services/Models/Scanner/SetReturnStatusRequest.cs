/*
 * Request that applies an operation to one return, identified by its string return_code. The
 * operation enum passes through SetReturnStatusOperationsJsonConverter, and both values sit under
 * params.
 */
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class SetReturnStatusRequest: BaseRequestOld
    {
        private SetReturnStatusParams _params;

        public SetReturnStatusParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }

    public class SetReturnStatusParams : Observable
    {
        private string _return_code;
        private SetReturnStatusOperations _operation;

        public string return_code
        {
            get => _return_code;
            set => SetProperty(ref _return_code, value);
        }

        /// <summary>
        /// Routes the operation through the converter declared below instead of the default enum
        /// handling.
        /// </summary>
        [JsonConverter(typeof(SetReturnStatusOperationsJsonConverter))]
        public SetReturnStatusOperations operation
        {
            get => _operation;
            set => SetProperty(ref _operation, value);
        }
    }

    /// <summary>
    /// Closes EnumJsonConverter over SetReturnStatusOperations and adds nothing of its own.
    /// </summary>
    public class SetReturnStatusOperationsJsonConverter : EnumJsonConverter<SetReturnStatusOperations>
    {
        
    }
}
