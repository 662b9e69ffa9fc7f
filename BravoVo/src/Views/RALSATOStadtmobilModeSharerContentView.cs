/*
 * Builds a scrollable detail panel for one sharing station taken from an Odv: a description block
 * with the station address and free-car count, a list of vehicles that have plates, and a booking
 * section. The constructor first sets up three grid rows and then fills them, top to bottom, from
 * three builder methods that all read the same Odv.CoordInfoDetail.Station data. While it is being
 * built, the booking section picks the URL the button will open, plus an optional store fallback,
 * and keeps both in two fields that the click handler reads later on the main thread. Tapping the
 * terms link opens an address looked up by the Odv type.
 */
using System;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Efa.Views;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Page;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Com.Mentz.Common.Efa.Basic.Odv;

namespace BravoVo.Views
{
    public class RALSATOStadtmobilModeSharerContentView : ScrollView
    {
        /// <summary>
        /// Set once by the constructor and read by every builder and handler below; the panel is
        /// never rebuilt if it changes.
        /// </summary>
        public Odv Odv { get; private set; }

        // Layout
        Grid _rootLayout = new Grid();

        /// <summary>
        /// Primary link opened by the booking button; filled by GetButtonView during construction
        /// and read by BookingButtonClicked, so its value is fixed before any click can happen.
        /// </summary>
        string _app2appUrl = string.Empty;
        /// <summary>
        /// Second link, tried only when launching _app2appUrl fails; GetButtonView clears it when
        /// the store address is itself used as the primary link.
        /// </summary>
        string _storeUrl = string.Empty;

        /// <summary>
        /// Without CoordInfoDetail or its Station the view shows no address, no vehicles, no free
        /// car and a disabled booking button.
        /// </summary>
        public RALSATOStadtmobilModeSharerContentView(Odv odv)
        {
            this.Odv = odv;
            // InitLayout must run first, because InitContent places children into rows 0 to 2,
            // which exist only after the row definitions have been added.
            InitLayout();
            InitContent();
        }

        private void InitLayout()
        {
            this._rootLayout.RowSpacing = 0;
            this._rootLayout.ColumnSpacing = 0;

            // Three auto-height rows, one each for description, vehicle list and booking section,
            // placed in that order by InitContent.
            this._rootLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            this._rootLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            this._rootLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            this._rootLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        }

        private void InitContent()
        {
            this._rootLayout.Children.Add(GetDescriptionView(), 0, 0);
            this._rootLayout.Children.Add(GetVehicleListView(), 0, 1);
            this._rootLayout.Children.Add(GetButtonView(), 0, 2);

            this.Content = this._rootLayout;
        }

        private View GetDescriptionView()
        {
            StackLayout descriptionLayout = new StackLayout { Margin = new Thickness(25, 25, 25, 5) };
            Label descriptionTitle = new Label
            {
                Style = Application.Current.Resources["LabelMediumStyle"] as Style,
                Text = I18n.Get("Stadtmobil_description_title", null),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
            };
            Label descriptionText = new Label
            {
                Style = Application.Current.Resources["LabelMediumStyle"] as Style,
                Text = I18n.Get("Stadtmobil_description_body", null),
                LineBreakMode = LineBreakMode.WordWrap,
                TextColor = Color.Black,
            };

            // The address row sits in its own two-column grid, so the address text takes the
            // remaining width and starts after the fixed-width caption.
            Grid location = new Grid() { Margin = new Thickness(0, 10, 0, 0) };
            location.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            location.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            location.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Without an address, the grid stays empty but still adds its 10-unit top margin to
            // the layout.
            if (Odv.CoordInfoDetail?.Station?.Address != null)
            {
                Label StationLabel = new Label
                {
                    Text = I18n.Get("Stadtmobil_location", null),
                    Style = Application.Current.Resources["LabelMediumStyle"] as Style,
                    LineBreakMode = LineBreakMode.NoWrap,
                    TextColor = Color.Black,
                };

                Label StationAddress = new Label
                {
                    Margin = new Thickness(20, 0, 0, 0),
                    Text = Odv.CoordInfoDetail.Station.Address,
                    Style = Application.Current.Resources["LabelMediumStyle"] as Style,
                    TextColor = Color.Black,
                };

                location.Children.Add(StationLabel, 0, 0);
                location.Children.Add(StationAddress, 1, 0);
            }

            Label availableVehicleCount = new Label
            {
                Margin = new Thickness(0, 10),
                Style = Application.Current.Resources["LabelMediumStyle"] as Style,
                TextColor = Color.Black,
            };
            // The translated text is expected to contain the placeholder -count-, which the next
            // lines replace.
            availableVehicleCount.Text = I18n.Get("ModeSharing_AvailableVehicleCount", null);

            // A missing station or "car" entry counts as no free car.
            int freeCars = 0;
            Odv.CoordInfoDetail?.Station?.FreeVehicles?.TryGetValue("car", out freeCars);
            // For example, if FreeVehicles maps "car" to 3, every "-count-" in the text becomes
            // "3"; if nothing was found, it becomes "0".
            availableVehicleCount.Text = availableVehicleCount.Text.Replace("-count-", freeCars.ToString());

            descriptionLayout.Children.Add(descriptionTitle);
            descriptionLayout.Children.Add(descriptionText);
            descriptionLayout.Children.Add(location);
            descriptionLayout.Children.Add(availableVehicleCount);
            return descriptionLayout;
        }

        private View GetVehicleListView()
        {
            StackLayout vehicleListLayout = new StackLayout { };
            // If there is no vehicle list, the returned layout is empty and has no separators.
            if (Odv.CoordInfoDetail?.Station?.Vehicles != null)
            {
                foreach (var item in Odv.CoordInfoDetail.Station.Vehicles)
                {
                    // Vehicles with a null or empty plate get no row and no separator.
                    if (!string.IsNullOrEmpty((item as Vehicle).Plate))
                    {
                        // A separator goes before each shown vehicle, and one more after the loop
                        // closes the list, so two vehicles give separator, vehicle, separator,
                        // vehicle, separator. A non-null list with no plated vehicles still shows
                        // that single closing separator.
                        vehicleListLayout.Children.Add(GetSeparator());
                        vehicleListLayout.Children.Add(GetVehicleView((item as Vehicle)));
                    }
                }
                vehicleListLayout.Children.Add(GetSeparator());
            }

            return vehicleListLayout;
        }

        private View GetVehicleView(Vehicle vehicle)
        {
            Grid vehicleLayout = new Grid() { Margin = new Thickness(30, 0) };

            vehicleLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            vehicleLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            vehicleLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            vehicleLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Image image = new Image { Source = ImageHelper.GetModeSharerImageSource(Odv) };
            // Children.Add with left, right, top and bottom uses exclusive right and bottom edges,
            // so the image fills column 0 across both rows, next to the type and plate labels.
            vehicleLayout.Children.Add(image, 0, 1, 0, 2);

            // Each row shows the Odv's type, lowercased, and an image derived from the Odv, so
            // these are the same for every vehicle; only the plate differs.
            Label typeLabel = new Label { Text = Odv.Type.ToLower(), Margin = new Thickness(10, 5, 10, 0), Style = Application.Current.Resources["LabelMediumStyle"] as Style, TextColor = Color.Black };
            // No TextColor is set here, so the plate keeps whatever color LabelMediumStyle gives
            // it.
            Label plateLabel = new Label { Text = vehicle.Plate, Margin = new Thickness(10, 5, 10, 5), Style = Application.Current.Resources["LabelMediumStyle"] as Style };
            vehicleLayout.Children.Add(typeLabel, 1, 0);
            vehicleLayout.Children.Add(plateLabel, 1, 1);

            return vehicleLayout;
        }

        private View GetSeparator()
        {
            return new BoxView { Margin = new Thickness(25, 5), HeightRequest = 1, BackgroundColor = Color.DarkGray };
        }

        private View GetButtonView()
        {
            // get Booking Link and check if app is installed
            StackLayout buttonLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            // The button text key is built from the Odv type; for a type "X" the key is
            // "X_BookingText".
            MentzButton bookingButton = new MentzButton(I18n.Get(Odv.Type + "_BookingText", null));
            bookingButton.FillColor = (Color)Application.Current.Resources["PrimaryColor"];
            bookingButton.TextColor = Color.White;
            bookingButton.IsTextToUpper = false;
            bookingButton.Margin = new Thickness(32, 5, 32, 0);

            // try to find app2app url
            try
            {
                // The iOS URI is used on other platforms only; on Android with an empty AndroidURI
                // the store fallback below applies.
                if (Device.RuntimePlatform == Device.Android && !string.IsNullOrEmpty(Odv.CoordInfoDetail.Station.AndroidURI))
                {
                    _app2appUrl = Odv.CoordInfoDetail.Station.AndroidURI;
                    _storeUrl = ModeSharingManager.Instance.GetProvider(Odv.CoordInfoDetail.ProviderID).StoreUrl_Android;
                }
                else if (Device.RuntimePlatform != Device.Android && !string.IsNullOrEmpty(Odv.CoordInfoDetail.Station.IosURI))
                {
                    _app2appUrl = Odv.CoordInfoDetail.Station.IosURI;
                    _storeUrl = ModeSharingManager.Instance.GetProvider(Odv.CoordInfoDetail.ProviderID).StoreUrl_Ios;
                }
                // When no deep link was found for this platform, the provider's store address for
                // the platform becomes the primary link and _storeUrl is cleared, so a click does
                // not try the same address twice. For example, on Android with an empty
                // AndroidURI, both branches above are skipped and _app2appUrl becomes
                // StoreUrl_Android.
                if (string.IsNullOrEmpty(_app2appUrl))
                {
                    _storeUrl = "";
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        _app2appUrl = ModeSharingManager.Instance.GetProvider(Odv.CoordInfoDetail.ProviderID).StoreUrl_Android;
                    }
                    else
                    {
                        _app2appUrl = ModeSharingManager.Instance.GetProvider(Odv.CoordInfoDetail.ProviderID).StoreUrl_Ios;
                    }
                }
            }
            catch
            {
            }

            // The URL stays empty when the station data is missing, because the access above
            // throws and the empty catch leaves the fields unchanged, or when the provider has no
            // store address for the platform.
            if (string.IsNullOrEmpty(_app2appUrl))
            {
                bookingButton.IsEnabled = false;
            }

            // The handler is attached even when the button is disabled; it reads the fields as
            // they are at the time of the click.
            bookingButton.Clicked += BookingButtonClicked;

            // Unlike the button text and the privacy text, this key is fixed and does not depend
            // on the Odv type.
            Label hintLabel = new Label
            {
                Margin = new Thickness(32, 5, 32, 0),
                Text = I18n.Get("stadtmobil_BookingHint", null),
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
            };

            Label disclaimerLabel = new Label
            {
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                Text = I18n.Get(Odv.Type + "_Privacy_Text", null),
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(20, 10, 20, 0),
                TextColor = (Color)Application.Current.Resources["PrimaryColor"],
                TextDecorations = TextDecorations.Underline
            };

            TapGestureRecognizer disclaimerTapGestureRecognizer = new TapGestureRecognizer();
            disclaimerTapGestureRecognizer.Tapped += (s, e) =>
            {
                DisclaimerClicked();
            };

            disclaimerLabel.GestureRecognizers.Add(disclaimerTapGestureRecognizer);

            buttonLayout.Children.Add(bookingButton);
            buttonLayout.Children.Add(hintLabel);
            buttonLayout.Children.Add(disclaimerLabel);

            // Disabling the whole layout also disables the terms link, not just booking, when the
            // station lists no vehicles. Without a station or vehicle list nothing is disabled.
            if (Odv.CoordInfoDetail?.Station?.Vehicles?.Count == 0)
            {
                buttonLayout.IsEnabled = false;
            }
            return buttonLayout;
        }

        protected void BookingButtonClicked(object sender, EventArgs e)
        {
            // Launching is done on the main thread; Launch returns whether an app accepted the
            // URL, and that result decides each next step.
            MainThreadHelper.InvokeOnMainThread(async () =>
            {
                // try app2app
                bool app_found = DependencyService.Get<IOpenExternalApp>().Launch(_app2appUrl);

                // check if app is installed if not link to store
                if (!app_found && !string.IsNullOrEmpty(_storeUrl))
                    app_found = DependencyService.Get<IOpenExternalApp>().Launch(_storeUrl);

                // if still not launchable, something is wrong, so show a notification
                if (!app_found)
                {
                    // The message starts with a fixed provider name, whatever the Odv type is.
                    string message = "stadtmobil " + I18n.Get("App2App_AppNotFound", null);
                    NavigationManager.Instance.CurrentPage.SetSnackbar(message, MentzSnackbar.SnackbarDuration.Long, null, null);
                }
            });

        }

        protected void DisclaimerClicked()
        {
            // The terms address comes from the ModeSharing_Additional_Provider_AGB map, keyed by
            // the Odv type, the same value used to build the translation keys above.
            Launcher.OpenAsync(
                new Uri(AppConfig.Instance.ModeSharing_Additional_Provider_AGB[this.Odv.Type]));
        }
    }
}
