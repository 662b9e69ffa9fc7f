/*
 * Draws one tappable option as a small centered label. Its text is looked up under the key
 * OdvDetailOption_ followed by the tag, and a tap anywhere on the item runs the base class's
 * FireCommands.
 */
using Xamarin.Forms;
using System.Windows.Input;
using Com.Mentz.Common.Extensions;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.Efa.Views.Point;
using Com.Mentz.Companion.Views;
using Application = Xamarin.Forms.Application;

namespace BravoVo.Views
{
	public class RALSATOOdvOptionViewItem : OdvOptionViewItem
	{
		public RALSATOOdvOptionViewItem(string tag, ICommand[] commands) : base(tag, commands)
		{
		}

		protected override void InitContent()
		{
			Padding = new Thickness(0, 8, 0, 8);
			HorizontalOptions = LayoutOptions.CenterAndExpand;
			VerticalOptions = LayoutOptions.CenterAndExpand;

			Label description = new Label
			{
				Style = Application.Current.Resources["LabelSmallStyle"] as Style,
				TextColor = (Color)Application.Current.Resources["OptionTextColor"],
				Text = Com.Mentz.Common.I18n.I18n.Get("OdvDetailOption_" + Tag),
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center
			};
			// The tag appears twice in the automation id; for example, tag Start gives
			// OdvOptionView.View.Start.Label.Start.
			description.SetAutomationProperties("OdvOptionView.View." + Tag + ".Label." + Tag);
			Children.Add(description);

			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += (s, e) =>
			{
				FireCommands();
			};
			// The recognizer is on the item itself, not the label, so padding taps count too.
			GestureRecognizers.Add(tapGestureRecognizer);
		}
	}
}
