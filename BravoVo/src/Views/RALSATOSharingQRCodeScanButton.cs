/*
 * Replaces the inherited scan button's look with a transparent circular MentzButton of size 40.
 * Its content comes from GetButtonContent, and clicks go to the inherited OnButtonClicked handler.
 */
using Xamarin.Forms;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Efa.Views;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Companion.Views.ModeSharing;

namespace BravoVo.Views
{
    public class RALSATOSharingQRCodeScanButton : SharingQRCodeScanButton
    {
        protected override void InitLayout()
        {
            _buttonSize = 40;
            VerticalOptions = LayoutOptions.Center;
        }

        protected override void InitContent()
        {
            // The button's stroke width is read from the "MapButtonStroke" resource and cast to
            // int, so that resource must hold an int.
            MentzButton qrCodeScanButton = new MentzButton(GetButtonContent(), MentzButton.ButtonShape.CIRCLE)
            {
                FillColor = Color.Transparent,
                BorderColor = Color.Transparent,
                Stroke = (int)Application.Current.Resources["MapButtonStroke"],
                BorderRadius = 3,
                MentzButtonMargin = 5,
                Margin = new Thickness(10, 0)
            };
            qrCodeScanButton.Clicked += OnButtonClicked;

            Content = qrCodeScanButton;
        }
    }
}
