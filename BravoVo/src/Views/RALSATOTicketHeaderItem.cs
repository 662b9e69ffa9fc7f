/*
 * Defines a tappable header label for a ticket screen: tapping it, or calling ActivateView, runs
 * an optional command and turns the label white. The label is never switched back by this item
 * itself; a caller has to call UnHighlightLabel to restore the blue color set when the label is
 * first built.
 */
using System;

using Com.Mentz.Common.Extensions;
using Com.Mentz.Common.Util;
using Xamarin.Forms;

namespace BravoVo.Views
{
    public class RALSATOTicketHeaderItem : Grid
    {
        string _translationKey;
        Command _command;
        Label _label;

        public RALSATOTicketHeaderItem(string translationKey, Command command)
        {
            // A null key becomes an empty string, so the translation lookup below is always given
            // a string.
            this._translationKey = translationKey == null ? "" : translationKey;
            this._command = command;

            Padding = new Thickness(0, 15, 0, 15);

            InitLayout();
            AddGestureRecognizer();
        }

        private void InitLayout()
        {
            _label = new Label
            {
                Style = Application.Current.Resources["LabelMediumStyle"] as Style,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#0098d8"),
                Text = Com.Mentz.Common.I18n.I18n.Get(_translationKey, null).ToUpper(),
            };
            // Gives the label a fixed automation name, so every header item has the same one.
            _label.SetAutomationProperties("RALSATOTicketHeaderItem.Label.Name");


            Children.Add(_label);

            HorizontalOptions = LayoutOptions.CenterAndExpand;
            VerticalOptions = LayoutOptions.CenterAndExpand;
        }

        private void AddGestureRecognizer()
        {
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                ActivateView();
            };
            GestureRecognizers.Add(tapGestureRecognizer);
        }

        /// <summary>
        /// Public, so a caller can select an item in code as well as by a tap; with a null command,
        /// only the highlight changes.
        /// </summary>
        public void ActivateView()
        {
            if (_command != null)
            {
                _command.Execute(null);
            }

            HighlightLabel();

        }

        private void HighlightLabel()
        {
            _label.TextColor = Color.White;
        }

        public void UnHighlightLabel()
        {
            // Uses the same hex color as the one set in InitLayout, so this restores the label's
            // initial look.
            _label.TextColor = Color.FromHex("#0098d8");
        }
    }
}
