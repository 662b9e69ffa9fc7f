/*
 * Shows the message of the day as a two-row grid, with the web view filling the top row and a
 * full-width close button in an auto-height row below it. The close button starts hidden and
 * appears when OnMOTDLoaded runs. That handler then unsubscribes itself from the web view's
 * Navigated event, so later navigations don't run it again. The button and the web view's own
 * close event both go to OnMessageOfTheDayClosed.
 */
using Xamarin.Forms;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Extensions;
using Com.Mentz.Companion;
using Com.Mentz.Companion.Views;

namespace BravoVo.Views
{
	public class RALSATOMessageOfTheDayView : MessageOfTheDayView
	{
		Button _closeButton;

		public RALSATOMessageOfTheDayView(string sidebarMenuEntry) : base(sidebarMenuEntry)
		{
		}

		protected override void InitLayout()
		{
			// MOTD Page has following layout
			// | motdView |
			// |  closeBtn |
			RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			this.SetAutomationProperties("View.MessageOfTheDay");

			_messageOfTheDayWebView = new MessageOfTheDayWebView(_sidebarMenuEntry);
			_messageOfTheDayWebView.SetAutomationProperties("View.MessageOfTheDay.WebView");
			_messageOfTheDayWebView.SizeChanged += MessageOfTheDayWebView_SizeChanged;
			// This transparent background is overwritten with white at the end of the method, so
			// the grid ends up white while the web view stays transparent.
			BackgroundColor = Color.Transparent;
			_messageOfTheDayWebView.BackgroundColor = Color.Transparent;
			_messageOfTheDayWebView.MessageOfTheDaySizeChanged += OnMessageOfTheDaySizeChanged;
			_messageOfTheDayWebView.MessageOfTheDayClosed += OnMessageOfTheDayClosed;
			Children.Add(_messageOfTheDayWebView, 0, 0);

			// Creating the button here assigns _closeButton, which OnMOTDLoaded needs before it
			// can show the button.
			Children.Add(GetCloseButtonView(), 0, 1);

			BackgroundColor = Color.White;
		}

		private View GetCloseButtonView()
		{
			// The PrimaryColor resource must exist and hold a Color, or the cast throws.
			_closeButton = new Button
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(5, 5, 5, 5),
				Padding = new Thickness(20, 0, 20, 0),
				BackgroundColor = (Color) Xamarin.Forms.Application.Current.Resources["PrimaryColor"],
				TextColor = Color.White,
				IsVisible = false,
				FontAttributes = FontAttributes.Bold,
				Text = I18n.Get("MotD_CloseButton")
			};
			_closeButton.Clicked += OnMessageOfTheDayClosed;

			return _closeButton;
		}

		protected override void OnMOTDLoaded(object sender, WebNavigatedEventArgs e)
		{
			// After the first load the button stays visible.
			_closeButton.IsVisible = true;
			_messageOfTheDayWebView.Navigated -= OnMOTDLoaded;
		}
	}
}
