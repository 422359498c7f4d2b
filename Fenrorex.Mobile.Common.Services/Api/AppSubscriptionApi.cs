/*
 * Sends the app's subscription activation to the panel and builds the values that go with it.
 * SetActive posts through the inherited PostAsync to the "appsubscription" gate. BuildHashDeviceID
 * joins a device id with a salt and the server's current day, then hashes it through
 * Session.HashPassword. The day text comes from GetServerTimeInDeviceIdDateFormat. GetInfo gathers
 * device, app and user details into one line of text, and the session given to the constructor
 * supplies server time, user login and authentication for every call.
 */
using System;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Services.Models.AppSubscription;
using Xamarin.Forms.Internals;
using Xamarin.Essentials;

namespace Fenrorex.Mobile.Common.Services.Api
{
    public class AppSubscriptionApi : BasePanelApi
    {
        /// <summary>
        /// Placed after the "_" separator and before the date text in the value that gets hashed.
        /// </summary>
        const string saltDeviceId = "DEVICE_ID_SALT_PLACEHOLDER";
        const string deviceIdDateFormat = "{0:yyyy-MM-dd}";

        public AppSubscriptionApi(Session session) : base(session, "appsubscription")
        {

        }

        public async Task<SetActiveResponse> SetActive(SetActiveRequest request)
        {
            // Posts to gate appsubscription/setActive/84/json; BasePanelApi fills the request's
            // authentication block before sending.
            return await PostAsync<SetActiveRequest, SetActiveResponse>(84, "setActive", request);
        }

        public async Task<string> BuildHashDeviceID(string deviceId)
        {
            // Gdyż tworzenie deviceId przebiega w tle, podczas tworzenia obiektu Session (synchroniczny odczyt)
            // odczyt czasu servora powoduje tworzenie kolejnej instancji Session, która jest potrzebna do utworzenia czasu
            // dlatego deadlock i stąd to:
            _ = await GetServerTimeInDeviceIdDateFormat();

            // Example: device id "abc" gives "abc_", then the salt, then the server time as
            // year-month-day, so the hashed input changes whenever the server day changes.
            var value = deviceId + "_" + saltDeviceId + await GetServerTimeInDeviceIdDateFormat();

            var hash = Session.HashPassword(value);
            return hash;
        }

        public async Task<string> GetServerTimeInDeviceIdDateFormat()
        {
            var serverTime = await session.ServerTime();

            return String.Format(deviceIdDateFormat, serverTime);
        }

        /// <summary>
        /// Returns ten "Key: value" parts joined by "; ", such as "DeviceName: X; DeviceType: Y;
        /// ...". In test mode fixed texts replace the device readings, but Version and UserLogin
        /// still come from BaseApi.AppVersion and the session.
        /// </summary>
        public string GetInfo()
        {
            string[] infoParts;
            
            if (BaseApi.IsTest)
            {
                infoParts = new string[]
                {
                    $"DeviceName: {"DeviceName"}",
                    $"DeviceType: {"DeviceType"}",
                    $"Idiom: {"Idiom"}",
                    $"Manufacturer: {"Manufacturer"}",
                    $"Model: {"Model"}",
                    $"Platform: {"Platform"}",
                    $"SystemVersion: {"10.5.8.Pro"}",
                    $"MajorSystemVersion: {10}",
                    $"Version: {BaseApi.AppVersion}",
                    $"UserLogin: {session.UserLogin}",
                };
            }
            else
            {
                infoParts = new string[]
                {
                    $"DeviceName: {Device.DeviceName}",
                    $"DeviceType: {Device.DeviceType}",
                    $"Idiom: {Device.Idiom}",
                    $"Manufacturer: {Device.Manufacturer}",
                    $"Model: {Device.Model}",
                    $"Platform: {Device.Platform}",
                    $"SystemVersion: {Device.Version}",
                    $"MajorSystemVersion: {Device.GetMajorSystemVersion()}",
                    $"Version: {BaseApi.AppVersion}",
                    $"UserLogin: {session.UserLogin}",
                };
            }

            return String.Join("; ", infoParts);
        }
    }
}
