/*
 * Header view that shows a page name, a "user (stock)" line, a home image button and a help
 * button. The constructor copies the current property values into the named child elements, and
 * OnPropertyChanged keeps them in step as the bindable properties change afterwards. Pressing help
 * sends HelpId through MessagingCenter under HelpMessageName.
 */
using System;
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Common.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Title : ContentView
	{
		/// <summary>
		/// Argument 0 is StockName and 1 is UserName, so "User1" and "Store" give "User1 (Store)".
		/// A null value formats as empty, giving "User1 ()".
		/// </summary>
		private const string userNameMask = "{1} ({0})";

		public static readonly BindableProperty PageNameProperty = BindableProperty.Create(nameof(PageName), typeof(string), typeof(Title));
		public static readonly BindableProperty UserNameProperty = BindableProperty.Create(nameof(UserName), typeof(string), typeof(Title));
		public static readonly BindableProperty StockNameProperty = BindableProperty.Create(nameof(StockName), typeof(string), typeof(Title));
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Title), default(Color));
		/// <summary>
		/// Defaults to true, so the home image is shown unless a caller turns it off.
		/// </summary>
		public static readonly BindableProperty IsHomeProperty = BindableProperty.Create(nameof(IsHome), typeof(bool), typeof(Title), true);
		public static readonly BindableProperty HelpIdProperty = BindableProperty.Create(nameof(HelpId), typeof(string), typeof(Title));

		/// <summary>
		/// The value is the text "HelpMessageName", and subscribers must use it as the message
		/// name.
		/// </summary>
		public const string HelpMessageName = nameof(HelpMessageName);

		public string PageName
		{
			get { return (string)GetValue(PageNameProperty); }
			set { SetValue(PageNameProperty, value); }
		}
		public string UserName
		{
			get { return (string)GetValue(UserNameProperty); }
			set { SetValue(UserNameProperty, value); }
		}
		public string StockName
		{
			get { return (string)GetValue(StockNameProperty); }
			set { SetValue(StockNameProperty, value); }
		}
		public Color TextColor
		{
			get { return (Color)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}
		public bool IsHome
		{
			get { return (bool)GetValue(IsHomeProperty); }
			set { SetValue(IsHomeProperty, value); }
		}
		public string HelpId
		{
			get { return (string)GetValue(HelpIdProperty); }
			set { SetValue(HelpIdProperty, value); }
		}

		public Title()
		{
			InitializeComponent();

			// Values set through bindings or property setters after construction reach the labels
			// only through OnPropertyChanged.
			PageLabel.Text = PageName;
			PageLabel.TextColor = TextColor;
			// Uses the same mask as OnPropertyChanged so both paths produce identical text.
			UserLabel.Text = string.Format(userNameMask, StockName, UserName);
			UserLabel.TextColor = TextColor;
			Image.Clicked += Image_Clicked;
			Image.IsVisible = IsHome;
			Help.Clicked += Help_Clicked;
			// The help button stays hidden while HelpId is null or empty.
			Help.IsVisible = !string.IsNullOrEmpty(HelpId);
		}

		private void Help_Clicked(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(HelpId))
				return;
			// The sender is the BindingContext (or this control when it is unset) typed as object, so
			// subscribers must register with sender type object and this message name to receive the HelpId.
			MessagingCenter.Send<object, string>(BindingContext ?? this, HelpMessageName, HelpId);
		}

		private void Image_Clicked(object sender, EventArgs e)
		{
			Settings.CloseAllPage();
		}

		protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);

			// The null checks skip updates while the named elements are not yet assigned.
			if (propertyName == IsHomeProperty.PropertyName && Image != null)
			{
				Image.IsVisible = IsHome;
			}
			if (propertyName == PageNameProperty.PropertyName && PageLabel != null)
			{
				PageLabel.Text = PageName;
			}
			// The text combines both values, so a change to either one rebuilds the whole string.
			if ((propertyName == StockNameProperty.PropertyName || propertyName == UserNameProperty.PropertyName) && UserLabel != null)
			{
				UserLabel.Text = string.Format(userNameMask, StockName, UserName);
			}
			if (propertyName == TextColorProperty.PropertyName)
			{
				if (PageLabel != null)
					PageLabel.TextColor = TextColor;
				if (UserLabel != null)
					UserLabel.TextColor = TextColor;
			}
			if (propertyName == HelpIdProperty.PropertyName)
			{
				Help.IsVisible = !string.IsNullOrEmpty(HelpId);
			}
		}
	}
}
