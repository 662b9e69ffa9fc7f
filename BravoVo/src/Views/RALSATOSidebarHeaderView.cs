/*
 * Styles the sidebar header with a background colour from resources, a centred app icon and a
 * small close icon aligned to the top end. Tapping the close icon hides the main page's flyout.
 * ConfigureForPlattforms sets the padding and height for each platform, and on UWP it hides the
 * header.
 */
using Xamarin.Forms;
using Com.Mentz.Common.Util;
using Com.Mentz.Companion.Template.Sidebar;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Views;
using Com.Mentz.Common.Page;
using Com.Mentz.Companion.Util;
using Com.Mentz.Companion.Template.Page;
using Com.Mentz.Common.Extensions;

namespace BravoVo.Views
{
    public class RALSATOSidebarHeaderView : SidebarHeaderView
    {
        protected override void InitLayout()
        {
            BackgroundColor = (Color)Application.Current.Resources["SidebarHeaderBackgroundColor"];
        }

        protected override void InitContent()
        {
            Image appIconView = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = ImageHelper.GetImageSource("sidebar_appicon")
            };
            appIconView.SetAutomationProperties("MasterPage.SidebarHeader.Image.AppIcon");

            Image closeIcon = new Image
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 16,
                WidthRequest = 16,
                Margin = MentzThickness.Thickness(0, 8, 0, 0),
                Source = ImageHelper.GetImageSource("personal_area_close")
            };
            closeIcon.SetAutomationProperties("MasterPage.SidebarHeader.Image.Close");

            closeIcon.GestureRecognizers.Add(GetCloseRecognizer());

            Children.Add(appIconView);
            Children.Add(closeIcon);
        }

        /// <summary>
        /// The tap handler casts Application.Current.MainPage to MainPage and sets IsPresented to
        /// false on the main thread, which closes the sidebar.
        /// </summary>
        private TapGestureRecognizer GetCloseRecognizer()
        {
            var gestureRecognizerClose = new TapGestureRecognizer();
            gestureRecognizerClose.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() => {
                    ((MainPage)Application.Current.MainPage).IsPresented = false;
                });
            };
            return gestureRecognizerClose;
        }

        protected override void ConfigureForPlattforms()
        {
            // Android and iOS get a height of 56 and a top padding of 8, giving Thickness(16, 8,
            // 16, 0). UWP hides the header and keeps the current HeightRequest. Any other platform
            // keeps the current HeightRequest with zero top and bottom padding.
            var top = 0.0;
            var bottom = 0.0;
            var height = HeightRequest;

            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
            {
                height = 56;
                top = 8;
            }
            else if (Device.RuntimePlatform == Device.UWP)
            {
                IsVisible = false;
            }

            Padding = new Thickness(16, top, 16, bottom);
            HeightRequest = height;
        }
    }
}
