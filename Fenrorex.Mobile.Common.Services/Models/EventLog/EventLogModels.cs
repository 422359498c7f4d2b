/*
 * Shapes for posting a package of events. AddEventsRequest wraps AddEventsParams, which holds a
 * package id and the list of events, and it authenticates through BaseRequestOld. Each event
 * carries its module, code, element id, user, details and time, and the response adds nothing to
 * BaseResponse.
 */
using System;
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common.Services.Models.EventLog
{
    public class AddEventsRequest : BaseRequestOld
    {
        private AddEventsParams _params;

        public AddEventsParams @params
        {
            get => _params;
            set => SetProperty(ref _params, value);
        }
    }

    public class AddEventsParams : Observable
    {
        private string _idPackage;
        /// <summary>
        /// A null list is omitted by the null handling, while an empty list is sent as [].
        /// </summary>
        private List<AddEventsEvent> _events;

        public string idPackage
        {
            get => _idPackage;
            set => SetProperty(ref _idPackage, value);
        }

        public List<AddEventsEvent> events
        {
            get => _events;
            set => SetProperty(ref _events, value);
        }
    }

    public class AddEventsEvent : Observable
    {
        /// <summary>
        /// Not nullable, so module is always written, even when never set, as the enum's default
        /// through its converter.
        /// </summary>
        private AddEventsModule _module;
        private string _event_code;
        private string _element_id;
        private string _user;
        private string _details;
        /// <summary>
        /// Not nullable, so event_datetime is always sent; an unset value goes out as the default
        /// DateTime through DateTimeJsonConverter.
        /// </summary>
        private DateTime _event_datetime;

        [JsonConverter(typeof(AddEventsModuleJsonConverter))]
        public AddEventsModule module
        {
            get => _module;
            set => SetProperty(ref _module, value);
        }

        public string event_code
        {
            get => _event_code;
            set => SetProperty(ref _event_code, value);
        }

        public string element_id
        {
            get => _element_id;
            set => SetProperty(ref _element_id, value);
        }

        public string user
        {
            get => _user;
            set => SetProperty(ref _user, value);
        }

        public string details
        {
            get => _details;
            set => SetProperty(ref _details, value);
        }

        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime event_datetime
        {
            get => _event_datetime;
            set => SetProperty(ref _event_datetime, value);
        }
    }

     public class AddEventsModuleJsonConverter : EnumJsonConverter<AddEventsModule>
    {
    }

    public class AddEventsResponse : BaseResponse
    {
    }
}
