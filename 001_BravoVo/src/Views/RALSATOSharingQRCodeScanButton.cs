using Xamarin.Forms;
using Com.Evletro.Common.Util;
using Com.Evletro.Common.Efa.Views;
using Com.Evletro.Common.Util.Helpers;
using Com.Evletro.Companion.Views.ModeSharing;

namespace BravoVo.Views
{
    /// <summary>
    /// A transparent circular QR scan button sized for the map button row.
    /// </summary>
    public class RALSATOSharingQRCodeScanButton : SharingQRCodeScanButton
    {
        protected override void InitLayout()
        {
            // Sets the size used by the base class for the button before the content is built.
            _buttonSize = 40;
            VerticalOptions = LayoutOptions.Center;
        }

        protected override void InitContent()
        {
            // The transparent fill and border leave only the stroke and icon visible.
            EvletroButton qrCodeScanButton = new EvletroButton(GetButtonContent(), EvletroButton.ButtonShape.CIRCLE)
            {
                FillColor = Color.Transparent,
                BorderColor = Color.Transparent,
                Stroke = (int)Application.Current.Resources["MapButtonStroke"],
                BorderRadius = 3,
                EvletroButtonMargin = 5,
                Margin = new Thickness(10, 0)
            };
            qrCodeScanButton.Clicked += OnButtonClicked;

            Content = qrCodeScanButton;
        }
    }
}
