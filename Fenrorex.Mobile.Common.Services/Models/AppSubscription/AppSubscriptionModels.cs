/*
 * Request and response shapes for subscription activation. SetActiveRequest carries
 * SetActiveParams and, through BaseRequestOld2, gets the systemLogin/systemKey block.
 * SetActiveResponse returns the subscription type and an optional wait time, and both enum fields
 * are read and written by EnumJsonConverter subclasses.
 */
using System.Web;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Fenrorex.Mobile.Common.Services.Models.AppSubscription
{
    public class SetActiveRequest : BaseRequestOld2
    {
        private SetActiveParams _params;

        /// <summary>
        /// Serializes under the key "params"; the @ only lets the C# keyword be used as a property
        /// name.
        /// </summary>
        public SetActiveParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }

    public class SetActiveParams : Observable
    {
        private string _deviceId;
        private string _oldDeviceId;
        private string _hash;
        /// <summary>
        /// Nullable so that, with nulls ignored on serialization, an unset program type is left out
        /// of the request.
        /// </summary>
        private SetActiveProgramType? _programType;
        private string _info;

        public string deviceId
        {
            get => _deviceId;
            set => SetProperty(ref _deviceId, value);
        }

        public string oldDeviceId
        {
            get => _oldDeviceId;
            set => SetProperty(ref _oldDeviceId, value);
        }

        public string hash
        {
            get => _hash;
            set => SetProperty(ref _hash, value);
        }

        [JsonConverter(typeof(SetActiveProgramTypeJsonConverter))]
        public SetActiveProgramType? programType
        {
            get => _programType;
            set => SetProperty(ref _programType, value);
        }

        public string info
        {
            get => _info;
            set => SetProperty(ref _info, value);
        }
    }

    /// <summary>
    /// Binds the shared enum converter to SetActiveProgramType so the programType attribute can
    /// name it.
    /// </summary>
    public class SetActiveProgramTypeJsonConverter : EnumJsonConverter<SetActiveProgramType>
    {
    }

    public class SetActiveResponse : BaseResponse 
    {
        private SetActiveResults _result;

        public SetActiveResults result
        {
            get => _result;
            set => SetProperty(ref _result, value);
        }
    }

    public class SetActiveResults : Observable
    {
        private SetActiveSubscriptionType? _subscriptionType;
        /// <summary>
        /// Null when the server leaves the field out; subscriptionType above is null in the same
        /// case.
        /// </summary>
        private int? _minutesToWaitForFreeSubscription;

        [JsonConverter(typeof(SetActiveSubscriptionTypeJsonConverter))]
        public SetActiveSubscriptionType? subscriptionType
        {
            get => _subscriptionType;
            set => SetProperty(ref _subscriptionType, value);
        }

        public int? minutesToWaitForFreeSubscription
        {
            get => _minutesToWaitForFreeSubscription;
            set => SetProperty(ref _minutesToWaitForFreeSubscription, value);
        }
    }

    public class SetActiveSubscriptionTypeJsonConverter : EnumJsonConverter<SetActiveSubscriptionType>
    {
    }
}
