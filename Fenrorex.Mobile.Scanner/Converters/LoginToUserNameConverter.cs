using System;
using System.Globalization;
using Fenrorex.Mobile.Scanner.Common;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Converters
{
    /// <summary>
    /// Shows a panel login as the user's name from the shop data; an unknown login is shown as is.
    /// </summary>
    public class LoginToUserNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var login = value as string;
            if (string.IsNullOrEmpty(login))
                return login;

            var users = DependencyService.Get<IConfig>()?.GetUsers();
            return users != null && users.TryGetValue(login, out var name) ? name : login;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
