/*
 * Request that applies an operation to a delivery's buffer. Its params carry the delivery id, user
 * login, device id, the chosen operation and the list of package ids. The operation enum passes
 * through a converter derived from EnumJsonConverter.
 */
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Fenrorex.Mobile.Common.Services.Models;
using Newtonsoft.Json;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
	public class SetDeliveryBufferRequest: BaseRequestOld
	{
		private SetDeliveryBufferParams _params;

		public SetDeliveryBufferParams @params
		{
			get => _params;
			set => SetProperty(ref _params, value);
		}
	}

	public class SetDeliveryBufferParams: Observable
    {
    	private int _delivery_id;
    	private string _user_login;
    	private string _device_id;
    	private SetDeliveryBufferOperations _operation;
    	/// <summary>
    	/// Left null unless assigned, because no list is created here.
    	/// </summary>
    	private List<int> _packages_ids;

    	public int delivery_id
    	{
    		get => _delivery_id;
    		set => SetProperty(ref _delivery_id, value);
    	}

    	public string user_login
    	{
    		get => _user_login;
    		set => SetProperty(ref _user_login, value);
    	}

    	public string device_id
    	{
    		get => _device_id;
    		set => SetProperty(ref _device_id, value);
    	}

        /// <summary>
        /// Routes this enum through the converter declared at the bottom of this file instead of
        /// the default enum handling.
        /// </summary>
        [JsonConverter(typeof(SetDeliveryBufferOperationsJsonConverter))]
        public SetDeliveryBufferOperations operation
    	{
    		get => _operation;
    		set => SetProperty(ref _operation, value);
    	}

    	public List<int> packages_ids
    	{
    		get => _packages_ids;
    		set => SetProperty(ref _packages_ids, value);
    	}
    }
    
    /// <summary>
    /// Closes EnumJsonConverter over SetDeliveryBufferOperations and adds nothing of its own. Only
    /// the operation attribute above names it.
    /// </summary>
    public class SetDeliveryBufferOperationsJsonConverter: EnumJsonConverter<SetDeliveryBufferOperations>
    {
        
    }
}
