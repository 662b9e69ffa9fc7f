/*
 * Builds the Xamarin.Forms views shown for each kind of trip event in a trip detail list by
 * overriding the inherited visualizer hooks. Most builders create a wrapper StackLayout or Grid
 * with a shared left spacer and a negative top margin, then add pieces from shared helpers:
 * location label, platform label, line-and-direction grid, note and report indicators, booking
 * views and an expandable extender row. _tripEventType decides whether the event's own location or
 * its predecessor's is shown. Two-column grids use _ralsatoTabulator as the icon column width so
 * text lines up across rows. For one special-cased line number, the booking button's click handler
 * reads the two link fields, so GetStadtmobilButtonView must have set them first.
 */
using System;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Efa.Views;
using Com.Mentz.Common.Views;
using Com.Mentz.Common;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Efa.Realtime;
using Com.Mentz.Companion.Template.Page;
using Com.Mentz.Companion.Efa.Views.Trips;
using Com.Mentz.Common.Extensions;
using Com.Mentz.Common.Page;
using Com.Mentz.Companion.Util;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.PlatformConfiguration;

namespace BravoVo.Views
{	
	/// <summary>
	/// Visualizer for a single trip event; each override returns a newly built view tree, and only
	/// the two link fields and the inherited extender fields keep state between calls.
	/// </summary>
	public class RALSATOTripEventVisualizer : TripEventVisualizer
	{
	
		
		/// <summary>
		/// Width of the icon column in every two-column grid built here, and the left inset of text
		/// that must line up with that column; changing it moves icons and text in all rows
		/// together.
		/// </summary>
		private int _ralsatoTabulator = 30;
		/// <summary>
		/// Top margin used by most wrappers; the negative value pulls each block upward, and the
		/// pass-through label subtracts a further 5 from it.
		/// </summary>
		private int _ralsatoLocationNameLabelYMargin = -5;
		/// <summary>
		/// Set by GetStadtmobilButtonView and read later by StadtmobilBookingButtonClicked; because
		/// it is instance state, the most recently built button decides which links a click uses.
		/// </summary>
		private string _app2AppLink = string.Empty;
		private string _storeLink = string.Empty;
		
		/// <summary>
		/// Runs the base constructor first, then overwrites two inherited layout values, so only
		/// views built after construction see a time column width of 70 and a left spacer of 30.
		/// </summary>
		public RALSATOTripEventVisualizer(TripEvent tripEvent, ITripEventListener tripEventListener, TripEventVisualizerParameters parameters) : base(tripEvent, tripEventListener, parameters)
		{
			_timeViewWidth = 70;
			_spacerInstructionViewLeft = 30;
		}
		
		/// <summary>
		/// Builds the arrival block for leaving a vehicle: a location name and an optional platform
		/// inside a highlight wrapper, followed by the time hints that TripEventTimeHelper allows.
		/// </summary>
		protected override View GetExitVehicleInstructionView()
		{
			//Wrapper for Location - Timeview
			StackLayout wrapperLayout = new StackLayout
			{
				Margin = MentzThickness.Thickness(_spacerInstructionViewLeft, _ExitEnterVehicleThicknessTop, _spacerInstructionViewRight, _spacerInsructionViewLarge),
				Spacing = 0
			};
			// Automation ids let UI tests find this block; the nested ids below follow the same
			// dotted path.
			wrapperLayout.SetAutomationProperties("ContentView.View.ExitVehicleInstruction");
			StackLayout infoArea = new StackLayout() { Spacing = 0 };
			wrapperLayout.Children.Add(infoArea);

			StackLayout wrapperLayoutForHighlighting = new StackLayout() { Spacing = 0 };
			// Start keeps the wrapper only as wide as its labels, so a highlight background covers
			// the text rather than the full row.
			wrapperLayoutForHighlighting.HorizontalOptions = LayoutOptions.Start;
			wrapperLayoutForHighlighting.SetAutomationProperties( "ContentView.View.ExitVehicleInstruction.View.WrapperLayoutForHighlighting");
			infoArea.Children.Add(wrapperLayoutForHighlighting);

			// The background is tinted only when the event is highlighted, a highlighted event is
			// set, and that event's current action is PT_EXIT_VEHICLE; any other combination
			// leaves the wrapper uncolored.
			if (IsHighlighted()){
				if (_highlightParameters.HighlightedTripEvent != null) {
					if (TripEvent.Action.PT_EXIT_VEHICLE.Equals(_highlightParameters.HighlightedTripEvent.CurrentAction)) {
						wrapperLayoutForHighlighting.BackgroundColor = _highlightParameters.HighlightColor;
					}
				}
			}

			// Taps are routed for the predecessor event as an ARRIVAL_POINT, not for this event.
			AddTapGestureRecognizerToView(wrapperLayout, _tripEvent.Predecessor, TripEventType.ARRIVAL_POINT);

			Label locationNameLabel;
			// At a DEPARTURE_POINT the event's own location is shown; in every other case the
			// predecessor's location is shown, and the platform check below uses the same choice.
			if(_tripEventType.Equals(TripEventType.DEPARTURE_POINT))
			{
				locationNameLabel = GetLocationNameLabel();
			}
			else{
				locationNameLabel = GetLocationNamePredecessorLabel();
			}
				
			wrapperLayoutForHighlighting.Children.Add(locationNameLabel);

		
			if(_tripEventType.Equals(TripEventType.DEPARTURE_POINT))
			{
				// A platform label is added only when the platform string is neither null nor
				// empty.
				if ((_tripEvent.Location.PlatformString != null) && (!_tripEvent.Location.PlatformString.Equals(""))){
				Label platformLabel = GetPlatformLabel();
				wrapperLayoutForHighlighting.Children.Add(platformLabel);
				}
			}
			else
			{
				// Reads the predecessor's location, so a predecessor must exist for every
				// non-departure event that reaches this path.
				if ((_tripEvent.Predecessor.Location.PlatformString != null) && (!_tripEvent.Predecessor.Location.PlatformString.Equals("")))
				{
				Label platformPredecessorLabel = GetPlatformPredecessorLabel();
				wrapperLayoutForHighlighting.Children.Add(platformPredecessorLabel);
				}
			}

			// The three hints are checked separately and appended in a fixed order (planned,
			// on-time, realtime status), so several of them can appear together under the
			// location.
			TripEventTimeHelper tripEventTimeHelper = TripEventTimeHelper.CreateInstance(_tripEvent, _tripEventType);
			if (tripEventTimeHelper.ShowPlannedTimeHint())
			{
				infoArea.Children.Add(tripEventTimeHelper.GetPlannedTimeHint());
			}
			if (tripEventTimeHelper.ShowOnTimeHint())
			{
				infoArea.Children.Add(tripEventTimeHelper.GetOnTimeHint());
			}
			if (tripEventTimeHelper.ShowRealTimeStatusHint())
			{
				infoArea.Children.Add(tripEventTimeHelper.GetRealTimeStatusHint());
			}

		return wrapperLayout;
		}
		
		/// <summary>
		/// Builds the boarding block: location, platform, line and direction, note and report
		/// indicators, then an optional booking box and extender outside the info area.
		/// </summary>
		protected override View GetEnterVehicleInstructionView()
		{
			StackLayout wrapperLayout = new StackLayout
			{
				Margin = MentzThickness.Thickness(_spacerInstructionViewLeft, _ralsatoLocationNameLabelYMargin, _spacerInstructionViewRight, _spacerInsructionViewLarge),
				Spacing = 0
			};
			wrapperLayout.SetAutomationProperties("ContentView.View.EnterVehicleInstruction");
			// A tap anywhere in the block opens the context menu for this event.
			wrapperLayout.GestureRecognizers.Add(CreateTapGestureRecognizerForContextMenu(_tripEvent));

			StackLayout infoArea = new StackLayout() { Spacing = 0 };
			infoArea.SetAutomationProperties("ContentView.View.EnterVehicleInstruction.View.WrapperWithoutExtenderView");
			// Boarding always uses the event's own location, unlike the exit views, which switch
			// to the predecessor.
			Label locationNameLabel = GetLocationNameLabel();
			infoArea.Children.Add(locationNameLabel);

			// platform
			if ((_tripEvent.Location.PlatformString != null) && (!_tripEvent.Location.PlatformString.Equals(""))){
				Label platformLabel = GetPlatformLabel();
				infoArea.Children.Add(platformLabel);
			}

			// line and direction
			Grid lineAndDirectionView = GetLineAndDirectionView(); 
			if (lineAndDirectionView.Children.Count > 0)
			{
				infoArea.Children.Add(lineAndDirectionView);
			}

			// Indicators are added only for non-null, non-empty lists; notes come before reports.
			if (_tripEvent.Notes != null && _tripEvent.Notes.Count > 0)
			{
				infoArea.Children.Add(GetNoteIndicatorView());
			}
			if (_tripEvent.Reports != null && _tripEvent.Reports.Count > 0)
			{
				infoArea.Children.Add(GetReportIndicatorView());
			}
			// The info area is added before the booking box and extender, so those appear below
			// all text lines.
			wrapperLayout.Children.Add(infoArea);

			//Add booking
			if (_tripEvent.BookingInfo != null)
			{
				// Booking details are passed to the overridable GetBookingView, which can return a
				// provider-specific layout for one line number.
				View bookingView = GetBookingView(_tripEvent.BookingInfo);
				wrapperLayout.Children.Add(bookingView);

			}

			// hint and reports
			if (HasChildEvents())
			{
				// With an extender row appended, the bottom margin switches from the large spacer
				// to the small one, so the extender sits closer to the following block.
				wrapperLayout.Children.Add(GetExtenderView());
				wrapperLayout.Margin = MentzThickness.Thickness(_spacerInstructionViewLeft,_ralsatoLocationNameLabelYMargin, _spacerInstructionViewRight, _spacerInsructionViewSmall);
		}

			return wrapperLayout;
		}

		/// <summary>
		/// Builds the block for starting a driven leg, matching the boarding view and adding an
		/// optional rental button, booking details and a distance-and-duration line.
		/// </summary>
		protected override View GetEnterDrivingInstructionView()
		{
			StackLayout wrapperLayout = new StackLayout
			{
				Margin = MentzThickness.Thickness(_spacerInstructionViewLeft, _ralsatoLocationNameLabelYMargin, _spacerInstructionViewRight, _spacerInsructionViewLarge),
				Spacing = 0
			};
			wrapperLayout.SetAutomationProperties("ContentView.View.EnterVehicleInstruction");
			wrapperLayout.GestureRecognizers.Add(CreateTapGestureRecognizerForContextMenu(_tripEvent));

			StackLayout infoArea = new StackLayout() { Spacing = 0 };
			infoArea.SetAutomationProperties("ContentView.View.EnterVehicleInstruction.View.WrapperWithoutExtenderView");
			Label locationNameLabel = GetLocationNameLabel();
			infoArea.Children.Add(locationNameLabel);

			// Add platform information if available.
			if ((_tripEvent.Location.PlatformString != null) && (!_tripEvent.Location.PlatformString.Equals("")))
			{
				Label platformLabel = GetPlatformLabel();            
				infoArea.Children.Add(platformLabel);
			}

			// Add line and direction information if available.
			Grid lineAndDirectionView = GetLineAndDirectionView();
			if (lineAndDirectionView.Children.Count > 0)
			{
				infoArea.Children.Add(lineAndDirectionView);
			}

			if (_tripEvent.Notes != null && _tripEvent.Notes.Count > 0)
			{
				infoArea.Children.Add(GetNoteIndicatorView());
			}
			
			if (_tripEvent.Reports != null && _tripEvent.Reports.Count > 0)
			{
				infoArea.Children.Add(GetReportIndicatorView());
			}
			wrapperLayout.Children.Add(infoArea);


// + Nextbike
		if (_tripEvent.Line.Number.Equals("VRNnextbike") ) { 		
				// The rental button opens the vehicle selection page for this location's foreign
				// key.
				wrapperLayout.Children.Add(GetNextBikeBookingButton());

			}

			if (_tripEvent.BookingInfo != null) 
			{
				View bookingView = GetBookingView(_tripEvent.BookingInfo);
				wrapperLayout.Children.Add(bookingView);
			}

			// The leg duration is the successor's planned time minus this event's planned time, so
			// a successor must be present; for example, a 12-minute gap passes a 12-minute span to
			// the formatter.
			string duration = DateTimeHelper.GetDurationStringFromDuration(_tripEvent.Successor.PlannedTime - _tripEvent.PlannedTime);
			Label distanceAndDurationLabel = new Label()
			{
				VerticalOptions = LayoutOptions.Center,

				Style = _labelSmallStyleForTripDetails,
				Margin = MentzThickness.Thickness(_ralsatoTabulator, 10, 0, 0)
			};
			distanceAndDurationLabel.SetAutomationProperties("ContentView.Label.DistanceAndDuration");

			// The localized template contains the placeholders "-Distance-" and "-Duration-",
			// which are replaced one after the other with the formatted distance and the duration
			// string.
			string distanceAndDurationText = I18n.Get("TripDetail_ExtenderView_DistanceAndDurationTemplate");
			distanceAndDurationText = distanceAndDurationText.Replace("-Distance-", _tripEvent.GetFormattedDistance());
			distanceAndDurationText = distanceAndDurationText.Replace("-Duration-", duration);
			distanceAndDurationLabel.Text = distanceAndDurationText;

			wrapperLayout.Children.Add(distanceAndDurationLabel);

			return wrapperLayout;
		}
		
		/// <summary>
		/// Returns a booking box for the event; the special-cased line number gets the provider
		/// view when vehicle info is present, or an empty StackLayout (nothing visible) when it is
		/// not.
		/// </summary>
		protected override View GetBookingView(BookingInfo bookingInfo)
		{
			
			// This branch needs a non-null label as well as the matching line number; otherwise
			// the generic box below is built even for that line.
			if (bookingInfo.Label != null && _tripEvent.Line.Number.Equals("stadtmobil"))
			{	
				if (_tripEvent.VehicleInfo != null){			
				return GetStadtmobilBookingView(bookingInfo, _tripEvent.VehicleInfo);
				}
				return new StackLayout();
			}

			//freehardcoded
			StackLayout bookingWrapper = new StackLayout
			{
				Padding = new Thickness(10, 10, 10, 10),
				Margin = MentzThickness.Thickness(0,8,0,0),
				BackgroundColor = Color.FromHex("#e5f4fb"),
				Spacing = 6
			};
			bookingWrapper.SetAutomationProperties("ContentView.View.Booking");
			// With no booking info, the box is returned empty but still tinted and spaced.
			if (bookingInfo == null)
			{
				return bookingWrapper;
			}

			// Label, phone row and link row are each optional and appear in that order; each one
			// depends only on its own field being non-empty.
			if (!string.IsNullOrEmpty(bookingInfo.Label))
			{
				Label bookingLabel = new Label()
				{
					Style = _labelSmallStyleForTripDetails,
					TextColor = (Color)Application.Current.Resources["TripDetailSecondaryTextColor"],
					Text = bookingInfo.Label
				};
				bookingLabel.SetAutomationProperties("ContentView.View.Booking.Label.BookingInfo");

				bookingWrapper.Children.Add(bookingLabel);
			}
			
			if (!string.IsNullOrEmpty(bookingInfo.PhoneNumber))
			{
				Grid PhoneNumberGrid = new Grid
				{
					Padding = new Thickness(0, 4, 0, 4)
				};
				PhoneNumberGrid.SetAutomationProperties("ContentView.View.BookinPhone");
				// Auto column for the 16-wide icon, star column for the number, so the number
				// takes the remaining width.
				PhoneNumberGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				PhoneNumberGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
	
				Image phoneImage = new Image
				{
					WidthRequest = 16,
					Source = ImageHelper.GetImageSource("phone", false),
				};
				phoneImage.SetAutomationProperties("ContentView.View.BookinPhone.Image.Phone");

				Label bookingPhoneNumberLabel = new Label()
				{
					Style = _labelSmallStyleForTripDetails,
					TextColor = (Color)Application.Current.Resources["PrimaryColor"],
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Center,
					Text = bookingInfo.PhoneNumber,
					Margin = _labelImageMargin
				};
				bookingPhoneNumberLabel.SetAutomationProperties("ContentView.View.BookinPhone.Label.Phone");

				PhoneNumberGrid.Children.Add(phoneImage, 0, 0);
				PhoneNumberGrid.Children.Add(bookingPhoneNumberLabel, 1, 0);

				TapGestureRecognizer tapGR = new TapGestureRecognizer();
				// At tap time the number is read from the event's own BookingInfo, not from the
				// parameter, and slashes, hyphens and spaces are removed before building the tel:
				// URI; for example, "0711 / 12-34" becomes "tel:07111234".
				tapGR.Tapped += (object s, EventArgs e) =>
				{
					var phoneNumber = _tripEvent.BookingInfo.PhoneNumber;
					phoneNumber = phoneNumber.Replace("/", "");
					phoneNumber = phoneNumber.Replace("-", "");
					phoneNumber = phoneNumber.Replace(" ", "");
					Device.OpenUri(new System.Uri("tel:" + phoneNumber));
				};
				PhoneNumberGrid.GestureRecognizers.Add(tapGR);
				bookingWrapper.Children.Add(PhoneNumberGrid);
			}
			
			if (!string.IsNullOrEmpty(bookingInfo.BookingLink))
			{
				Grid LinkGrid = new Grid
				{
					Padding = new Thickness(0, 4, 0, 4)
				};
				LinkGrid.SetAutomationProperties("ContentView.View.BookingLink");
				LinkGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				LinkGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				Image linkImage = new Image
				{
					WidthRequest = 16,
					Source = ImageHelper.GetImageSource("globe", false),
				};
				linkImage.SetAutomationProperties("ContentView.View.Booking.Image.Globe");

				Label bookingLinkLabel = new Label()
				{
					Style = _labelSmallStyleForTripDetails,
					TextColor = (Color)Application.Current.Resources["PrimaryColor"],
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Center,
					Text = I18n.Get("TripDetail_BookingRequired"),
					Margin = _labelImageMargin
				};

				// Stadtmobil Spezialnamen
				foreach (string match in AppConfig.Instance.Booking_AddBookingText_MatchList){
					// If the label contains any entry from the configured match list, the link
					// text changes from the booking-required text to the details-and-registration
					// text; several matches set the same text.
					if (bookingInfo.Label != null && bookingInfo.Label.Contains(match)){
						bookingLinkLabel.Text = I18n.Get("TripDetail_Details_And_Registration");
					}
				}

				LinkGrid.Children.Add(linkImage, 0, 0);
				LinkGrid.Children.Add(bookingLinkLabel, 1, 0);

				TapGestureRecognizer tapGR = new TapGestureRecognizer();
				// The tap opens the BookingLink from the event as a URI in the system handler.
				tapGR.Tapped += (s, e) => {
					Device.OpenUri(new System.Uri(_tripEvent.BookingInfo.BookingLink));
				};
				LinkGrid.GestureRecognizers.Add(tapGR);
				bookingWrapper.Children.Add(LinkGrid);
			}

			return bookingWrapper;
			

		}
		
/// <summary>
/// Provider-specific booking layout: a tinted box with the label and a free-car count, followed by
/// the button grid from GetStadtmobilButtonView.
/// </summary>
private View GetStadtmobilBookingView(BookingInfo bookingInfo, Odv vehicleInfo)
		{
		StackLayout wrapperLayout = new StackLayout();
		
		//freehardcoded
			StackLayout bookingWrapper = new StackLayout
			{
				Padding = new Thickness(10, 10, 10, 10),
				Margin = MentzThickness.Thickness(0,8,0,0),
				BackgroundColor = Color.FromHex("#e5f4fb"),
				Spacing = 6
			};
			bookingWrapper.SetAutomationProperties("ContentView.View.Booking");
			// With no booking info only the tinted box is returned, without the button grid.
			if (bookingInfo == null)
			{
				return bookingWrapper;
			}

			if (!string.IsNullOrEmpty(bookingInfo.Label))
			{
				Label bookingLabel = new Label()
				{
					Style = _labelSmallStyleForTripDetails,
					TextColor = (Color)Application.Current.Resources["TripDetailSecondaryTextColor"],
					Text = bookingInfo.Label
				};
				bookingLabel.SetAutomationProperties("ContentView.View.Booking.Label.BookingInfo");
				bookingWrapper.Children.Add(bookingLabel);
			}
				
		// show stadtmobil available car count
		if (vehicleInfo.CoordInfoDetail?.Station?.FreeVehicles?.ContainsKey("car") == true){
				// The null-conditional chain yields null when any level is missing, and == true
				// rejects both null and false, so the count appears only when a "car" entry
				// actually exists.
				Label carCountLabel = new Label
				{
					Margin = new Thickness(0, 5),
					Style = _labelSmallStyleForTripDetails,
					TextColor = (Color)Application.Current.Resources["TripDetailSecondaryTextColor"]
				};
				carCountLabel.Text = I18n.Get("ModeSharing_AvailableVehicleCount");
				// "-count-" in the localized text is replaced by the free "car" value; for
				// example, 3 free cars puts "3" into the text.
				carCountLabel.Text = carCountLabel.Text.Replace("-count-", _tripEvent.VehicleInfo.CoordInfoDetail.Station.FreeVehicles["car"].ToString());
				bookingWrapper.Children.Add(carCountLabel);			
				}
					
					// The button grid is added below the tinted box, outside its background.
					wrapperLayout.Children.Add(bookingWrapper);
					wrapperLayout.Children.Add(GetStadtmobilButtonView(vehicleInfo));
				
		return wrapperLayout;
		}

/// <summary>
/// Builds a one-column grid with three auto rows: booking button, hint text and an underlined
/// disclaimer link; it also sets both link fields that the click handler reads.
/// </summary>
private View GetStadtmobilButtonView(Odv vehicleInfo)
{
			// Button area
			Grid gridButton = new Grid();
			gridButton.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			gridButton.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			gridButton.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			gridButton.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			// The button text comes from a localization key built from the vehicle type plus
			// "_BookingText"; the disclaimer text below uses the same pattern with
			// "_Privacy_Text".
			MentzButton btnModeSharingBooking = new MentzButton(I18n.Get(vehicleInfo.Type + "_BookingText"), MentzButton.ButtonShape.TEXTONLY, null, null, 0);

			btnModeSharingBooking.FillColor = (Color)Application.Current.Resources["PrimaryColor"];
			btnModeSharingBooking.TextColor = Color.White;
			
			btnModeSharingBooking.IsTextToUpper = false;
			btnModeSharingBooking.Clicked += StadtmobilBookingButtonClicked;
			
			// Find correct links for Stadtmobil, if there is only the booking link from the efa - disabele the button
			_app2AppLink = string.Empty;
			_storeLink = string.Empty;
			if (!string.IsNullOrEmpty(_tripEvent.BookingInfo.BookingLink)){
				_app2AppLink = _tripEvent.BookingInfo.BookingLink;
			}
			// The store link comes from the provider's Android URL on Android and from its iOS URL
			// on every other platform. Any exception during the lookup is swallowed, leaving the
			// store link empty.
			if (_tripEvent.VehicleInfo != null){
				try {
					if (Device.RuntimePlatform == Device.Android){
						_storeLink = ModeSharingManager.Instance.GetProvider(_tripEvent.VehicleInfo.CoordInfoDetail.ProviderID).StoreUrl_Android;
					} else {
						_storeLink = ModeSharingManager.Instance.GetProvider(_tripEvent.VehicleInfo.CoordInfoDetail.ProviderID).StoreUrl_Ios;
					}
				} catch {
				}
			}
			
			// With neither link available the button is disabled, but the hint and disclaimer rows
			// stay active.
			if (string.IsNullOrEmpty(_app2AppLink) && string.IsNullOrEmpty(_storeLink)){
				btnModeSharingBooking.IsEnabled = false;
			}

			gridButton.Children.Add(btnModeSharingBooking, 0, 0);

			// Extra-Text bei stadtmobil-Provider: Buchungstool
			Label lblModeSharingBooker = new Label
			{
				Margin = new Thickness(2, 5, 2, 0),
				Text = I18n.Get("stadtmobil_BookingHint"),
				Style = Application.Current.Resources["LabelSmallStyle"] as Style,
			};
			gridButton.Children.Add(lblModeSharingBooker, 0, 1);

			//Disclaimer
			Label lblDisclaimer = new Label
			{
				Style = Application.Current.Resources["LabelSmallStyle"] as Style,
				Text = I18n.Get(vehicleInfo.Type+"_Privacy_Text"),
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(2, 5, 2, 0),
				TextColor = (Color)Application.Current.Resources["PrimaryColor"],
				TextDecorations = TextDecorations.Underline
			};

			TapGestureRecognizer tapGR = new TapGestureRecognizer();
			tapGR.Tapped += (object s, EventArgs e) =>
			{
				DisclaimerClicked();
			};
			
			lblDisclaimer.GestureRecognizers.Add(tapGR);
			
			gridButton.Children.Add(lblDisclaimer, 0, 2);

			// Check if vehicle still available
			if (vehicleInfo.CoordInfoDetail?.Station?.Vehicles?.Count == 0)
			{
				gridButton.IsEnabled = false;
			}

			return gridButton;
			
		}
		
/// <summary>
/// On the main thread, tries the app link, then the store link, and shows a snackbar if neither
/// launch returned true.
/// </summary>
protected void StadtmobilBookingButtonClicked(object sender, EventArgs e)
{
	MainThreadHelper.InvokeOnMainThread(async () =>
			{
		bool result = false; 
		// test 1 app2app
		if (!string.IsNullOrEmpty(_app2AppLink)){
			// If launching the app link fails, the store link is tried right away inside this
			// block.
			result = DependencyService.Get<IOpenExternalApp>().Launch(_app2AppLink);
			if (!result && !string.IsNullOrEmpty(_storeLink)){
				result = DependencyService.Get<IOpenExternalApp>().Launch(_storeLink);		
			}
			
		}
		if (result){
			return;
		}
		
		// test 2 app store
		if (!string.IsNullOrEmpty(_storeLink)){
				result = DependencyService.Get<IOpenExternalApp>().Launch(_storeLink);
		}
		if (result){
			return;
		}

		// test 3 error message -> snackbar	
		string message = "stadtmobil " + I18n.Get("App2App_AppNotFound");
		NavigationManager.Instance.CurrentPage.SetSnackbar(message, MentzSnackbar.SnackbarDuration.Medium);
	});
}

protected void DisclaimerClicked()
{
	// The disclaimer URL is looked up in the configured dictionary by the event's line number, so
	// that number must be a key there.
	Launcher.OpenAsync(new Uri(AppConfig.Instance.ModeSharing_Additional_Provider_AGB[_tripEvent.Line.Number]));
}
		
		/// <summary>
		/// Two-column note row: a priority-dependent icon in the tabulator-width column and a
		/// summary text beside it.
		/// </summary>
		protected override Grid GetNoteIndicatorView()
		{
			Grid wrapper = new Grid();
			wrapper.Padding = new Thickness(0, 10, 0, 0);
			wrapper.SetAutomationProperties("ContentView.View.NoteIndicator");
			wrapper.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_ralsatoTabulator) });
			wrapper.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			Image indicatorImage = new Image
			{
				WidthRequest = 18,
				HorizontalOptions = LayoutOptions.Start,
				Source = GetNotifyPriorityImageSource()
			};
			indicatorImage.SetAutomationProperties("ContentView.View.NoteIndicator.Image.Indicator");
			Label indicatorText = GetNoteIndicatorText();
			wrapper.Children.Add(indicatorImage, 0, 0);
			wrapper.Children.Add(indicatorText, 1, 0);
			return wrapper;
		}

		/// <summary>
		/// Report row with the same column layout as the note row, but with a fixed notify icon and
		/// a fixed localized warning text.
		/// </summary>
		protected override View GetReportIndicatorView()
		{

			Grid wrapper = new Grid();
			wrapper.Padding = new Thickness(0, 10, 0, 0);
			wrapper.SetAutomationProperties("ContentView.View.ReportIndicator");
			wrapper.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_ralsatoTabulator) });
			wrapper.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			Image indicatorImage = new Image
			{
				WidthRequest = 20,
				HorizontalOptions = LayoutOptions.Start,
				Source =ImageHelper.GetImageSource("notify", true)
			};
			indicatorImage.SetAutomationProperties("ContentView.View.ReportIndicator.Image.Indicator");


			Label indicatorText = new Label
			{
				Style = _labelSmallStyleForTripDetails,
				TextColor = (Color)Application.Current.Resources["TripDetailSecondaryTextColor"],
				Text = I18n.Get("HintsAvailableWarning")
			};
			indicatorText.SetAutomationProperties("ContentView.View.ReportIndicator.Label.ReportText");
			wrapper.Children.Add(indicatorImage, 0, 0);
			wrapper.Children.Add(indicatorText, 1, 0);
			return wrapper;
		}

		
		/**
    		Hint and reports area	
    	
    	**/
    	
    	protected override View GetExtenderView()
    	{
		// The grid and arrow image are stored in inherited fields rather than locals, so each call
		// replaces the previously stored extender.
		_extenderGrid = new Grid()
		{
			Padding = new Thickness(0, _spacerInsructionViewMedium, 0, _spacerInsructionViewMedium)
		};
		_extenderGrid.SetAutomationProperties("ContentView.View.Extender");
		_extenderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_ralsatoTabulator) });
		_extenderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		_extenderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

		// Fixed 18 by 18 so the arrow stays centered in the icon column whatever the source image
		// size.
		_extendImage = new Image
		{
			VerticalOptions = LayoutOptions.Center,
			HorizontalOptions = LayoutOptions.Start,
			HeightRequest = 18,
			WidthRequest = 18,
		};
		_extendImage.SetAutomationProperties("ContentView.View.Extender.Image.ExtenderIcon");
			if (Device.RuntimePlatform == Device.UWP)
			{
				// Fehler in Release Mode: Icon wird nicht zentriert, manuelle Korrektur soll bis zu finalen Lösung helfen
				_extendImage.Margin = MentzThickness.Thickness(0, 5, 0, 0);
			}
		// Starts with the down arrow.
		_extendImage.Source = ImageHelper.GetImageSource("arrow_down", true);

		View extenderViewLabel = GetExtenderViewLabel();
		_extenderGrid.Children.Add(_extendImage, 0, 0);
		_extenderGrid.Children.Add(extenderViewLabel, 1, 0);

		TapGestureRecognizer tapGR = new TapGestureRecognizer();
		tapGR.Tapped += (s, e) =>
		{
				// Tapping anywhere in the grid hands control to the inherited toggle.
				base.ToggleExtenderViewState();
		};
		_extenderGrid.GestureRecognizers.Add(tapGR);

		return _extenderGrid;
    	}
    	
    	/**
    		Hint and reports area	
    	
    	**/
    	protected override View GetExtenderViewLabel()
    	{
		// With no action name an empty label is returned, so the extender row shows only the
		// arrow.
		if (_tripEvent.ActionName == null)
		{
			return new Label();
		}
		TripEvent.Action action = _tripEvent.CurrentAction;

		// Footpaths use the event's own Duration, while the driving branch below uses the gap to
		// the successor's planned time.
		if (action.Equals(TripEvent.Action.FOOTPATH))
		{
			string duration = DateTimeHelper.GetDurationStringFromDuration(_tripEvent.Duration);

			Label footpathExtenderLabel = new Label()
			{
				VerticalOptions = LayoutOptions.Center,
				Style = _labelSmallStyleForTripDetails,
				TextColor = (Color)Application.Current.Resources["PrimaryColor"],
			};
			footpathExtenderLabel.SetAutomationProperties("ContentView.View.Extender.Label.ExtenderDescription");

			string distanceAndDurationText = I18n.Get("TripDetail_ExtenderView_DistanceAndDurationTemplate");
			distanceAndDurationText = distanceAndDurationText.Replace("-Distance-", _tripEvent.GetFormattedDistance());
			distanceAndDurationText = distanceAndDurationText.Replace("-Duration-", duration);
			footpathExtenderLabel.Text = distanceAndDurationText;
			return footpathExtenderLabel;
		}
		else if (_tripEvent.ActionName.Equals("ENTER_DRIVING"))
		{
			string duration = DateTimeHelper.GetDurationStringFromDuration(_tripEvent.Successor.PlannedTime - _tripEvent.PlannedTime);

			Label distanceAndDurationLabel = new Label()
			{
				VerticalOptions = LayoutOptions.Center,
				Style = _labelSmallStyleForTripDetails,
				TextColor = (Color)Application.Current.Resources["PrimaryColor"],
			
			};
			distanceAndDurationLabel.SetAutomationProperties("ContentView.View.Extender.Label.ExtenderDescription");

			string distanceAndDurationText = I18n.Get("TripDetail_ExtenderView_DistanceAndDurationTemplate");
			distanceAndDurationText = distanceAndDurationText.Replace("-Distance-", _tripEvent.GetFormattedDistance());
			distanceAndDurationText = distanceAndDurationText.Replace("-Duration-", duration);
			distanceAndDurationLabel.Text = distanceAndDurationText;
			return distanceAndDurationLabel;
		}
		// In every other case the text shows how many child events are folded in and the time to
		// the successor; for example, 4 child events put "4" in place of "-Count-".
		string durationToSuccessor = DateTimeHelper.GetDurationStringFromDuration(_tripEvent.Successor.PlannedTime - _tripEvent.PlannedTime);

		Label extenderLabel = new Label()
		{
			VerticalOptions = LayoutOptions.Center,
			Style = _labelSmallStyleForTripDetails,
			TextColor = (Color)Application.Current.Resources["PrimaryColor"],
		};
		extenderLabel.SetAutomationProperties("ContentView.View.Extender.Label.ExtenderDescription");

		string extenderText = I18n.Get("TripDetail_ExtenderView_CountAndDurationTemplate");
		extenderText = extenderText.Replace("-Count-", _tripEvent.ChildEvents.Count.ToString());
		extenderText = extenderText.Replace("-Duration-", durationToSuccessor);
		extenderLabel.Text = extenderText;
		return extenderLabel;
	} 
    	


    	
    	/**
    		TurnInstructionView
    	*/
    	
    	protected override View GetTurnInstructionView()
    	{
		// Turn row: a direction icon in the tabulator column and the walk instruction text beside
		// it.
		Grid gridInstructionFooter = new Grid
		{
			Margin = MentzThickness.Thickness(_spacerInstructionViewLeft, _ralsatoLocationNameLabelYMargin, _spacerInstructionViewRight, _spacerInsructionViewLarge),
		};
		gridInstructionFooter.SetAutomationProperties("ContentView.View.PassThroughStopWalkInstruction");
		gridInstructionFooter.GestureRecognizers.Add(CreateTapGestureRecognizerForContextMenu(_tripEvent));
		gridInstructionFooter.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_ralsatoTabulator) });
		gridInstructionFooter.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		Image turnDirectionImage = new Image
		{
			VerticalOptions = LayoutOptions.Start,
			HorizontalOptions = LayoutOptions.Start,
			HeightRequest = 16,
			WidthRequest = 16,

		};
		turnDirectionImage.SetAutomationProperties("ContentView.View.PassThroughStopWalkInstruction.Image.TurnDirection");
		// The icon name is "direction_" plus the lower-cased action name, so an action named "X_Y"
		// loads "direction_x_y".
		turnDirectionImage.Source = ImageHelper.GetImageSource("direction_" + _tripEvent.ActionName.ToLower(), true);

		Label labelTurnInstruction = new Label
		{
			Style = _labelSmallStyleForTripDetails,
			Text = GetWalkInstructionString()

			};
		labelTurnInstruction.SetAutomationProperties("ContentView.View.PassThroughStopWalkInstruction.Label.TurnInstruction");

		gridInstructionFooter.Children.Add(turnDirectionImage, 0, 0);
		gridInstructionFooter.Children.Add(labelTurnInstruction, 1, 0);
		return gridInstructionFooter;
    	}
    	
    	
    	/**
    		Passthrough stop vehicle instruction
    	*/
    	 
    	protected override View GetPassThroughStopVehicleInstructionView()
    	{
		// Intermediate stop shown as one small indented line; a tap opens this event's context
		// menu.
		StackLayout instructionLayout = new StackLayout { Padding = new Thickness(0, 5, 0, 5), VerticalOptions = LayoutOptions.Fill };
		Label locationName = new Label()
		{
			Text = _tripEvent.Location.FullName,
			Style = _labelSmallStyleForTripDetails,
			Margin = MentzThickness.Thickness(_ralsatoTabulator + _spacerInstructionViewLeft, _ralsatoLocationNameLabelYMargin-5, _spacerInstructionViewRight, _spacerInsructionViewLarge),
		};
		locationName.SetAutomationProperties("ContentView.Label.PassThroughStopVehicleInstruction");
		instructionLayout.Children.Add(locationName);
		instructionLayout.GestureRecognizers.Add(CreateTapGestureRecognizerForContextMenu(_tripEvent));
		return instructionLayout;
    	}
    	
    	/// <summary>
    	/// Builds the exit-and-walk block: location and platform, then a walk row, footwalk
    	/// duration row, notes and extender depending on child events and the successor.
    	/// </summary>
    	protected override View GetExitVehicleAndWalkInstructionView()
    	{
		StackLayout wrapperLayout = new StackLayout { 
			Margin = MentzThickness.Thickness(_spacerInstructionViewLeft,_ralsatoLocationNameLabelYMargin, _spacerInstructionViewRight, _spacerInsructionViewLarge),
			
			Spacing = 0
		};
		wrapperLayout.SetAutomationProperties("ContentView.View.ExitVehicleAndWalkInstruction");
		wrapperLayout.GestureRecognizers.Add(CreateTapGestureRecognizerForContextMenu(_tripEvent));

		Label startWalkLabel = new Label
		{
			Text = I18n.Get("Footwalk"),
			Style = _labelSmallStyleForTripDetails,
			VerticalOptions = LayoutOptions.Center,
			Margin = MentzThickness.Thickness(0,5,0,0),
			TextColor = (Color)Application.Current.Resources["TripDetailSecondaryTextColor"],
		};
		startWalkLabel.SetAutomationProperties("ContentView.View.startWalkLabel");

			// Created up front but added only in the branches that show the walk icon and label.
			StackLayout subWrapper = new StackLayout { Spacing = 0 , Orientation = StackOrientation.Horizontal , Padding = new Thickness(0,10,0,0)};
			subWrapper.SetAutomationProperties("ContentView.View.StartWalkLayout");
			Label locationName;
			if(_tripEventType.Equals(TripEventType.DEPARTURE_POINT))
			{
				locationName = GetLocationNameLabel();
			}
			else{
				locationName = GetLocationNamePredecessorLabel();
			}
			
			wrapperLayout.Children.Add(locationName);


		if(_tripEventType.Equals(TripEventType.DEPARTURE_POINT))
		{
			if ((_tripEvent.Location.PlatformString != null) && (!_tripEvent.Location.PlatformString.Equals(""))){
				Label platformLabel = GetPlatformLabel();
				wrapperLayout.Children.Add(platformLabel);
			}
		}
		else{
			if ((_tripEvent.Predecessor.Location.PlatformString != null) && (!_tripEvent.Predecessor.Location.PlatformString.Equals("")))
			{
			Label platformPredecessorLabel = GetPlatformPredecessorLabel();
				wrapperLayout.Children.Add(platformPredecessorLabel);
			}
		}



		// With child events: walk row, notes, extender, and the bottom margin switches to the
		// small spacer.
		if (HasChildEvents()){
			Image motIcon = GetMotIcon();
			motIcon.HorizontalOptions = LayoutOptions.Start;
			motIcon.Margin = MentzThickness.Thickness(0, 5, 12, 0);
			subWrapper.Children.Add(motIcon);
			subWrapper.Children.Add(startWalkLabel);
			wrapperLayout.Children.Add(subWrapper);

			if (_tripEvent.Notes != null && _tripEvent.Notes.Count > 0)
			{
				wrapperLayout.Children.Add(GetNoteIndicatorView());
			}
	
			wrapperLayout.Children.Add(GetExtenderView());
			wrapperLayout.Margin = MentzThickness.Thickness(_spacerInstructionViewLeft, _ralsatoLocationNameLabelYMargin,   _spacerInstructionViewRight, _spacerInsructionViewSmall);
		
	}
	else{

			// Without child events, a positive-duration walk that ends at a vehicle boarding shows
			// the footwalk duration row instead of the walk label.
			if (_tripEvent.Successor.ActionName.Equals("ENTER_VEHICLE") && _tripEvent.Duration > 0 && _tripEvent.ChildEvents.Count == 0)
			{
			wrapperLayout.Children.Add(GetFootWalkDurationWrapper());
			if (_tripEvent.Notes != null && _tripEvent.Notes.Count > 0)
			{
				wrapperLayout.Children.Add(GetNoteIndicatorView());
			}
		}
			else{
		Image motIcon = GetMotIcon();
		motIcon.HorizontalOptions = LayoutOptions.Start;
		motIcon.Margin = MentzThickness.Thickness(0, 5, 12, 0);
		subWrapper.Children.Add(motIcon);
		subWrapper.Children.Add(startWalkLabel);
		wrapperLayout.Children.Add(subWrapper);
			if (_tripEvent.Notes != null && _tripEvent.Notes.Count > 0)
			{
				wrapperLayout.Children.Add(GetNoteIndicatorView());
			}
		}
			}

		return wrapperLayout;
	}
		protected override View GetEndWalkAndReachedDestinationInstructionView()
		{
			// Reuses the inherited destination view and only replaces its margin with the shared
			// top offset and the small bottom spacer.
			View wrapper = base.GetEndWalkAndReachedDestinationInstructionView();
			wrapper.Margin = MentzThickness.Thickness(_spacerInstructionViewLeft, _ralsatoLocationNameLabelYMargin,   _spacerInstructionViewRight, _spacerInsructionViewSmall);
			return wrapper;    	
		}

    	/**
    	Custom methods for last walk part to ensure correct alignment
    	**/
    	
	private Grid GetFootWalkDurationWrapper()
	{
		// Row holding the walking icon in the tabulator column and the inherited footwalk length
		// and waiting view beside it.
		Grid customFootwalkRow = new Grid {Padding = new Thickness(0,10,0,0)};

		customFootwalkRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_ralsatoTabulator) });
		customFootwalkRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

		Image indicatorImage = GetMotIcon();
		indicatorImage.HorizontalOptions = LayoutOptions.Start;
		indicatorImage.VerticalOptions = LayoutOptions.Start;

// ist zu hoch per Padding auf 16 gesetzt
		StackLayout durationWrapper = GetFootwalkLengthAndWaitingTimeView();
		// Padding is cleared here and the margin is cleared in the override below, so the text
		// block starts at the top of the row next to the icon.
		durationWrapper.Padding = new Thickness(0,0,0,0);

		customFootwalkRow.Children.Add(indicatorImage, 0, 0);
		customFootwalkRow.Children.Add(durationWrapper, 1, 0);

		return customFootwalkRow;
	}
	
	/// <summary>
	/// Keeps the inherited content but removes its margin so it fits the icon column layout.
	/// </summary>
	protected override StackLayout GetFootwalkLengthAndWaitingTimeView()
	{
		StackLayout wrapperLayout = base.GetFootwalkLengthAndWaitingTimeView();	
		wrapperLayout.Margin = MentzThickness.Thickness(0,0,0,0);
		return wrapperLayout;
	}

    	 /**
		Methods for starting instructions
	 **/
	 
    	 private Grid GetLineAndDirectionView()
    	 {
		//Line and direction
		Grid gridLineAndDirectionWrapper = new Grid {Padding = new Thickness(0,5,0,0)};

		// Two children, the icon and the wrap layout, are always added, even when both line name
		// and direction are missing.
		gridLineAndDirectionWrapper.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_ralsatoTabulator) });
		gridLineAndDirectionWrapper.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		Image imageMOT = GetMotIcon();
		imageMOT.HorizontalOptions = LayoutOptions.Start;
		WrapLayout motInformationLayout = new WrapLayout { Orientation = StackOrientation.Horizontal, VerticalSpacing = 0 };
		motInformationLayout.SetAutomationProperties("ContentView.View.EnterVehicleInstruction.View.WrapperWithoutExtenderView.View.LineAndDirection");
		if (_tripEvent.Line.Name != null && _tripEvent.Line.Name != "")
		{
			Label labelLineName = new Label()
			{
				Text = _tripEvent.Line.Name,
				Style = Application.Current.Resources["LabelMediumStyle"] as Style,
				TextColor = Color.FromHex("#ff797979"),
				FontAttributes= FontAttributes.Bold
			};
			labelLineName.SetAutomationProperties("ContentView.View.EnterVehicleInstruction.View.WrapperWithoutExtenderView.View.LineAndDirection.Label.LineName");
			// For MOT types in the configured list, the line number replaces the line name in the
			// label.
			if(AppConfig.Instance.TripEvents_ForceShortLineNameForMOTs != null && AppConfig.Instance.TripEvents_ForceShortLineNameForMOTs.Contains(_tripEvent.Line.MotTypeOrCode)){
						labelLineName.Text = _tripEvent.Line.Number;
			}
			motInformationLayout.Children.Add(labelLineName);
		}
		
		// The direction reads as the localized direction word, a space, then TowardsText.
		if (_tripEvent.TowardsText != null && _tripEvent.TowardsText != "")
		{
			Label labelDirection = new Label()
			{
				Text = I18n.Get("TripDetail_Direction") + " " + _tripEvent.TowardsText,
				Style = _labelSmallStyleForTripDetails,
				VerticalOptions = LayoutOptions.EndAndExpand,
				TextColor = (Color)Application.Current.Resources["TripDetailSecondaryTextColor"]
			};
			labelDirection.SetAutomationProperties("ContentView.View.EnterVehicleInstruction.View.WrapperWithoutExtenderView.View.LineAndDirection.Label.Direction");
			motInformationLayout.Children.Add(labelDirection);
		}
		
		gridLineAndDirectionWrapper.Children.Add(imageMOT, 0, 0);
		gridLineAndDirectionWrapper.Children.Add(motInformationLayout, 1, 0);
		return gridLineAndDirectionWrapper;
    	}
    	 
		/**
    		Class specific methods
	 	**/


    	protected override View GetStartWalkInstructionView()
    	{
		// Builds the start of a walk: predecessor name, walk icon with label, notes, and an
		// extender only for footpaths that contain child events.
		StackLayout wrapperLayout = new StackLayout { 
			Margin = MentzThickness.Thickness(_spacerInstructionViewLeft, _ralsatoLocationNameLabelYMargin,   _spacerInstructionViewRight, _spacerInsructionViewLarge),
			
			Spacing = 0};
		wrapperLayout.SetAutomationProperties("ContentView.View.StartWalkInstruction");
		TapGestureRecognizer tappedWalkInstructionView = new TapGestureRecognizer();
		// Unlike most blocks, the tap opens the menu for the predecessor as an ARRIVAL_POINT.
		tappedWalkInstructionView.Tapped += StartWalkInstructionContextMenu;
		wrapperLayout.GestureRecognizers.Add(tappedWalkInstructionView);

		Label locationName = GetLocationNamePredecessorLabel();

		Image indicatorImage = GetMotIcon();
		indicatorImage.HorizontalOptions = LayoutOptions.Start;
		indicatorImage.VerticalOptions = LayoutOptions.Center;
		indicatorImage.Margin = MentzThickness.Thickness(0, 5, 12, 0);

		Label startWalkLabel = new Label
		{
			Text = I18n.Get("Footwalk"),
			Style = _labelSmallStyleForTripDetails,
			VerticalOptions = LayoutOptions.Center,
			Margin = MentzThickness.Thickness(0,5,0,0),
			TextColor = (Color)Application.Current.Resources["TripDetailSecondaryTextColor"],
		};
		startWalkLabel.SetAutomationProperties("ContentView.View.startWalkLabel");
			
			StackLayout subWrapper = new StackLayout { Spacing = 0 , Orientation = StackOrientation.Horizontal , Padding = new Thickness(0,10,0,0)};
			subWrapper.SetAutomationProperties("ContentView.View.StartWalkLayout");
			subWrapper.Children.Add(indicatorImage);
			subWrapper.Children.Add(startWalkLabel );
		wrapperLayout.Children.Add(locationName);
		wrapperLayout.Children.Add(subWrapper);

		if (_tripEvent.Notes != null && _tripEvent.Notes.Count > 0)
		{
			wrapperLayout.Children.Add(GetNoteIndicatorView());
		}
		
		// hint for childevents inside walk
		if (_tripEvent.ChildEvents.Count > 0)
		{
			// Child events alone are not enough; the current action must also be FOOTPATH for the
			// extender and the small bottom margin to appear.
			if (_tripEvent.CurrentAction.Equals(TripEvent.Action.FOOTPATH))
			{
				wrapperLayout.Children.Add(GetExtenderView());
				wrapperLayout.Margin = MentzThickness.Thickness(_spacerInstructionViewLeft, _ralsatoLocationNameLabelYMargin,   _spacerInstructionViewRight, _spacerInsructionViewSmall);
			}
		}

		
		return wrapperLayout;
    	}
    	
    	protected override View GetConnectionInfo97InstructionView()
    	{
		// Starts without a margin; the SizeChanged handler below assigns it.
		StackLayout wrapperLayout = new StackLayout { Spacing = 0 };
		wrapperLayout.SetAutomationProperties("ContentView.View.ConnectionInfo97Instruction");
		wrapperLayout.GestureRecognizers.Add(CreateTapGestureRecognizerForContextMenu(_tripEvent));

		Label locationName = GetLocationNameLabel();
		wrapperLayout.Children.Add(locationName);	
		// The margin is reset on every size change; the value set is constant.
		locationName.SizeChanged += (s, e) =>{ 
			wrapperLayout.Margin = MentzThickness.Thickness( _spacerInstructionViewLeft , _ralsatoLocationNameLabelYMargin, _spacerInstructionViewRight, _spacerInsructionViewSmall);
		};


		// Row with the mot_97 icon and the localized connection-info text, using the shared column
		// widths.
		Grid connectionInfo97Grid = new Grid ();
		connectionInfo97Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_ralsatoTabulator) });
		connectionInfo97Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		Image indicatorImage = new Image {
			Source = ImageHelper.GetImageSource("mot_97",false),
			HeightRequest =20,
			WidthRequest =20,
			HorizontalOptions = LayoutOptions.Start
		};
		indicatorImage.SetAutomationProperties("ContentView.View.ConnectionInfo97Instruction.Image.ConnectionInfo97");

		Label connectionInfoLabel = new Label () { 
			Text = I18n.Get("TripDetail_ConnectionInfo97"),
			Style = _labelSmallStyleForTripDetails
		};
		connectionInfoLabel.SetAutomationProperties("ContentView.View.ConnectionInfo97Instruction.Label.Description");

		connectionInfo97Grid.Children.Add(indicatorImage,0,0);
		connectionInfo97Grid.Children.Add(connectionInfoLabel,1,0);

		wrapperLayout.Children.Add(connectionInfo97Grid);

		Grid lineAndDirectionView = GetLineAndDirectionView();
		if (lineAndDirectionView.Children.Count > 0)
		{
			wrapperLayout.Children.Add(lineAndDirectionView);
		}

		if (_tripEvent.Notes != null && _tripEvent.Notes.Count > 0)
		{
			wrapperLayout.Children.Add(GetNoteIndicatorView());
		}
		if (_tripEvent.Reports != null && _tripEvent.Reports.Count > 0)
		{
			wrapperLayout.Children.Add(GetReportIndicatorView());
		}
		// The extender is added here without changing the margin that the SizeChanged handler
		// sets.
		if (HasChildEvents())
		{
			wrapperLayout.Children.Add(GetExtenderView());
		}
		return wrapperLayout;
    	}

    	protected override View GetConnectionInfo98InstructionView()
    	{
		StackLayout wrapperLayout = new StackLayout
		{
			Margin = MentzThickness.Thickness(_spacerInstructionViewLeft, _ralsatoLocationNameLabelYMargin, _spacerInstructionViewRight, _spacerInsructionViewLarge),
			
			Spacing = 0
		};
		wrapperLayout.SetAutomationProperties("ContentView.View.ConnectionInfo98Instruction");
		// This block uses its own gesture recognizer from GetGestureRecognizerForConnectionInfo98
		// instead of the context-menu tap.
		wrapperLayout.GestureRecognizers.Add(GetGestureRecognizerForConnectionInfo98());

		Label locationName = GetLocationNamePredecessorLabel();
		wrapperLayout.Children.Add(locationName);

		if ((_tripEvent.Predecessor.Location.PlatformString != null) && (!_tripEvent.Predecessor.Location.PlatformString.Equals(""))){
			Label platformLabel = GetPlatformPredecessorLabel();
				wrapperLayout.Children.Add(platformLabel);
		}
		
		Grid gridPassThrough = new Grid { Margin = MentzThickness.Thickness( 0,10,0,0)};
		gridPassThrough.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_ralsatoTabulator) });
		gridPassThrough.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		Image indicatorImage = GetMotIcon();
		indicatorImage.HorizontalOptions = LayoutOptions.Start;
		Label passThroughStopLabel = new Label()
		{
			VerticalOptions = LayoutOptions.Center,
			Text = I18n.Get("TripDetail_ConnectionInfo98"),
			Style = _labelSmallStyleForTripDetails
		};
		passThroughStopLabel.SetAutomationProperties("ContentView.View.ConnectionInfo98Instruction.Label.ConnectionInfo98");

		gridPassThrough.Children.Add(indicatorImage, 0, 0);
		gridPassThrough.Children.Add(passThroughStopLabel, 1, 0);
		wrapperLayout.Children.Add(gridPassThrough);

		// Shows the footwalk duration row when the successor boards a vehicle and the duration is
		// positive; child events are not checked here.
		if (_tripEvent.Successor.ActionName.Equals("ENTER_VEHICLE") && _tripEvent.Duration > 0)
		{
			wrapperLayout.Children.Add(GetFootWalkDurationWrapper());
		}

		return wrapperLayout;
    	}
    	
    	protected override StackLayout GetExitVehicleAndReachedDestinationInstructionView()
    	{
		// Final arrival block with a fixed bottom margin of 15; a tap opens the predecessor's
		// context menu.
		StackLayout infoArea = new StackLayout { 
			Margin = MentzThickness.Thickness(_spacerInstructionViewLeft, _ralsatoLocationNameLabelYMargin,   _spacerInstructionViewRight, 15),
			Spacing = 0
		};
		infoArea.SetAutomationProperties("ContentView.View.ExitVehicleAndReachedDestinationInstruction");
		infoArea.GestureRecognizers.Add(CreateTapGestureRecognizerForContextMenu(_tripEvent.Predecessor));

		Label locationName = GetLocationNamePredecessorLabel();
		infoArea.Children.Add(locationName);

		if ((_tripEvent.Predecessor.Location.PlatformString != null) && (!_tripEvent.Predecessor.Location.PlatformString.Equals(""))){
			Label platformLabel = GetPlatformPredecessorLabel();
			infoArea.Children.Add(platformLabel);
		}

		// Of the time hints, only the planned-time hint is shown here.
		TripEventTimeHelper tripEventTimeHelper =  TripEventTimeHelper.CreateInstance(_tripEvent, _tripEventType);
		if (tripEventTimeHelper.ShowPlannedTimeHint())
		{
			infoArea.Children.Add(tripEventTimeHelper.GetPlannedTimeHint());
		}

		return infoArea;
    	}
    	
    	protected override View GetTimeView()
    	{
		// Builds the time column: one main time label, an optional realtime label below it and an
		// optional date line, all left-aligned.
		TripEventTimeHelper tripEventTimeHelper =  TripEventTimeHelper.CreateInstance(_tripEvent, _tripEventType);
		StackLayout wrapperLayout = new StackLayout { Spacing = 0 , HorizontalOptions = LayoutOptions.Center , Padding = new Thickness(0,0,10,0) };
		wrapperLayout.SetAutomationProperties("ContentView.View.Time");
		if (tripEventTimeHelper.ShowTime())
		{
			Label plannedTimeLabel = tripEventTimeHelper.GetTimeLabel();
			// Two separate labels are taken from the helper; the second is added only when
			// realtime is shown below the planned time.
			Label onlyRealtime = tripEventTimeHelper.GetTimeLabel();
			// The helper's delay is converted to whole minutes so the customizer can pick a color;
			// for example, a 3-minute delay passes 3.
			int delayInMin = DateTimeHelper.GetMinutes(tripEventTimeHelper.GetDelay());
			
			RealtimeCustomizer customizer =  CompanionAppConfig.Instance.RealtimeCustomizer;
			
			// At a line change the label shows the realtime clock time in the delay color when the
			// event is realtime-monitored; otherwise it keeps the helper's text in grey.
			if (_tripEventType.Equals(TripEventType.LINE_CHANGE_POINT))
			{
				plannedTimeLabel.Style = Application.Current.Resources["LabelMediumStyle"] as Style;
				if (_tripEvent.IsRealtimeMonitored && !_tripEventType.Equals(TripEventType.MESSAGE) ){
					plannedTimeLabel.Text = tripEventTimeHelper.GetRealtimeDateTime().ToString("HH:mm");
					plannedTimeLabel.TextColor = customizer.GetRealtimeColor(delayInMin);
				}
				else{
					plannedTimeLabel.TextColor = Color.FromHex("#797979");
				}
			}
			else
			{	
				// Other event types always show the planned time in black, and any realtime time
				// goes into the second label.
				plannedTimeLabel.Text = tripEventTimeHelper.GetPlannedDateTime().ToString("HH:mm");
				plannedTimeLabel.TextColor = Color.Black;
if (tripEventTimeHelper.ShowRealtimeBelowPlannedTime() && tripEventTimeHelper.IsRealtimeMonitored()){
					onlyRealtime.Text = tripEventTimeHelper.GetRealtimeDateTime().ToString("HH:mm");
					onlyRealtime.HorizontalOptions = LayoutOptions.Start;
					onlyRealtime.TextColor = customizer.GetRealtimeColor(delayInMin); 
				}
				
			}
			plannedTimeLabel.HorizontalOptions = LayoutOptions.Start;
			// The column's margin is recalculated from the label's measured height each time the
			// label resizes, keeping it aligned with the block next to it.
			plannedTimeLabel.SizeChanged += (s, e) =>
			{
				double height = plannedTimeLabel.Height;
				wrapperLayout.Margin = GetThicknessForTimeLabelAligning(height);
			};
			
		wrapperLayout.Children.Add(plannedTimeLabel); 
		if (!_tripEventType.Equals(TripEventType.LINE_CHANGE_POINT) && tripEventTimeHelper.ShowRealtimeBelowPlannedTime() && tripEventTimeHelper.IsRealtimeMonitored())
		{
			wrapperLayout.Children.Add(onlyRealtime);
		}
		}

		// The date line is added for day changes on any event type except LINE_CHANGE_POINT.
		if (IsDayChange() && _tripEventType != TripEventType.LINE_CHANGE_POINT)
		{
			View dayChange =  GetDayChangeView();
			dayChange.HorizontalOptions = LayoutOptions.Start;
			
			wrapperLayout.Children.Add(dayChange);
		}
		return wrapperLayout;
    	}
    	
    	/// <summary>
    	/// MESSAGE and POI events get no time column; every other type gets one.
    	/// </summary>
    	protected override bool ShowTimeView()
    	{
		if (_tripEventType.Equals(TripEventType.MESSAGE) ||_tripEventType.Equals(TripEventType.POI))
		{
			return false;
		}
		return true;
    	}
    	
    	protected override View GetDayChangeView()
    	{
		// The date is formatted from the planned timestamp with the pattern "dd.MM.yy", giving a
		// two-digit day, month and year.
		TripEventTimeHelper tripEventTimeHelper =  new TripEventTimeHelper(_tripEvent, _tripEventType);
		Label dayChangeLabel = new Label
		{
				
			Style = Application.Current.Resources["LabelSmallStyle"] as Style,
			HorizontalOptions = LayoutOptions.Center
		};
			dayChangeLabel.SetAutomationProperties("ContentView.Label.DayChange");
		long plannedTimestamp = tripEventTimeHelper.GetPlannedTimestamp();
		string dateString = DateTimeHelper.GetDateString(plannedTimestamp, "dd.MM.yy");
		dayChangeLabel.Text = dateString;
		return dayChangeLabel;
    	}
    	
    	// Class specific methods

    	/**
    		LocationName label for used locations
    	**/
    	protected override Label GetLocationNameLabel()
    	{
		// Large-style name of the event's own location.
		Label locationNameLabel = new Label()
		{
			Text = _tripEvent.Location.FullName,
			Style = Application.Current.Resources["LabelLargeStyle"] as Style
		};
		locationNameLabel.TextColor = (Color)Application.Current.Resources["TripDetailPrimaryTextColor"];
		locationNameLabel.SetAutomationProperties("ContentView.Label.LocationName");
		return locationNameLabel;
    	}
    	
    	/**
    		LocationName label for predecessor which is needed in journeys where the line/direction and MOT icon are shown for the destination
    	**/
    	protected override Label GetLocationNamePredecessorLabel()
    	{
		// The predecessor's name uses the medium bold style, so it is smaller than the
		// own-location label built above.
		Label locationNameLabel = new Label()
		{
			Text = _tripEvent.Predecessor.Location.FullName,
			Style = Application.Current.Resources["LabelMediumStyle"] as Style,
			FontAttributes = FontAttributes.Bold,
			TextColor = (Color)Application.Current.Resources["TripDetailPrimaryTextColor"],
		};
		locationNameLabel.SetAutomationProperties("ContentView.Label.LocationName");
		return locationNameLabel;
    	}
    	
    	/**
    		MOT icon for used locations
    	**/
    	protected override Image GetMotIcon()
    	{
		// 18 by 18 icon from the line number and the MOT type chosen for trip visualisation.
		Image imageMOT = new Image
		{
			Source = ImageHelper.GetLineImageSource(_tripEvent.Line.Number, null, GetMotTypeForTripVisualisation(), null),
			HeightRequest = 18,
			WidthRequest = 18,
			HorizontalOptions = LayoutOptions.Center,
			Margin = MentzThickness.Thickness(0,0,0,0)
		};
		imageMOT.SetAutomationProperties("ContentView.InstructionView.Image.MotIcon");
		return imageMOT;
    	}
    	
    	/// <summary>
    	/// Picks the note icon: an empty source when there are no notes; "notify_low" or "notify"
    	/// otherwise, falling back to "notify" if the chosen icon does not exist.
    	/// </summary>
    	protected override ImageSource GetNotifyPriorityImageSource()
    	{
		if (_tripEvent.Notes == null || _tripEvent.Notes.Count == 0){
			return "";
		}
		string iconName = "";
		if (_tripEvent.Notes.Count == 1){
			// A single note counts as high priority from level 3 upward.
			if (Note.GetPriorityLevel(_tripEvent.Notes[0].Priority) < 3){
				iconName = "notify_low";
			} else{
				iconName = "notify";
			}	
		} else {
			// With several notes the icon is "notify" only if some note reaches level 4; notes at
			// levels 2 and 3 together give "notify_low", though a single level-3 note gives
			// "notify".
			iconName = "notify_low";
			foreach (Note note in _tripEvent.Notes){
				if (Note.GetPriorityLevel(note.Priority) >= 4){
					iconName = "notify";
					break;
				}
			}
		}

		if (ImageHelper.IconExists(iconName)){
			return ImageHelper.GetImageSource(iconName, true);
		}
		return ImageHelper.GetImageSource("notify", true);
    	}
    	
    	/**
    		Note indicator text for indicator views
    	**/
    	private Label GetNoteIndicatorText()
    	{
		Label indicatorText = new Label
		{
			Style = _labelSmallStyleForTripDetails
		};
		indicatorText.SetAutomationProperties("ContentView.View.NoteIndicator.Label.NoteText");
		if (_tripEvent.Notes == null || _tripEvent.Notes.Count == 0){
			return indicatorText;
		}
		string strIndicatorText = "";
		if (_tripEvent.Notes.Count == 1){
			Note note = _tripEvent.Notes[0];
			strIndicatorText = Html.FromHTML(note.Header).Trim();
			
			// Level 4 or higher turns the text to the delay color; the multi-note loop uses the
			// same threshold and stops at the first match.
			if (Note.GetPriorityLevel(note.Priority) >= 4){
				indicatorText.TextColor = (Color)Application.Current.Resources["RealtimeDelayColor"];
			}
		} else {
			strIndicatorText = I18n.Get("HintsAvailable_lowPrio");
			foreach (Note note in _tripEvent.Notes){
				if (Note.GetPriorityLevel(note.Priority) >= 4){
					indicatorText.TextColor = (Color)Application.Current.Resources["RealtimeDelayColor"];	
						strIndicatorText = I18n.Get("HintsAvailable_highPrio");
					
					break;
				}
			}
		}
		// Texts of 70 or more characters are cut to 69 characters plus "...", so a 70-character
		// header becomes 72 characters long.
		if (strIndicatorText.Length >= 70){
			strIndicatorText = strIndicatorText.Substring(0, 69) + "...";
		}


		indicatorText.Text = strIndicatorText;
		return indicatorText;

    	}
    	
    	/**
    		Next bike booking button
    	**/
    	private View GetNextBikeBookingButton()
    	{
		// Wraps a rounded start-rental button aligned left with a small right margin.
		StackLayout buttonWrapper = new StackLayout { Padding = new Thickness(10,10,10,0),
		Margin = MentzThickness.Thickness(0,5,0,10)};
		MentzButton btnModeSharingBooking = new MentzButton(I18n.Get("ModeSharing_StartRental"), MentzButton.ButtonShape.ROUNDED, null, null, 0);

		btnModeSharingBooking.HorizontalOptions = LayoutOptions.Start;
		btnModeSharingBooking.FillColor = (Color)Application.Current.Resources["PrimaryColor"];
		btnModeSharingBooking.TextColor = Color.White;
		btnModeSharingBooking.Margin =  MentzThickness.Thickness(0, 0, 10 , 0);
		
		
			btnModeSharingBooking.Clicked += HandleModeSharingStartRentalButtonClicked;
	
			
		buttonWrapper.Children.Add(btnModeSharingBooking);
		return buttonWrapper;
    	}
    	
    	private void HandleModeSharingStartRentalButtonClicked(object sender, EventArgs args)
		{	
			// Opens the vehicle selection page for this event's location foreign key.
			NavigationManager.Instance.PushAsync(new ModeSharingVehicleSelectionPage(_tripEvent.Location.ForeignKey),false,false);
		}
		
		private void StartWalkInstructionContextMenu(object s, EventArgs e)
		{
			// The menu is built for the predecessor as an ARRIVAL_POINT, and the event handler is
			// attached before InitializeContextMenu runs.
			TripDetailContextMenu tripDetailContextMenu = new TripDetailContextMenu(_tripEvent.Predecessor, TripEventType.ARRIVAL_POINT, true);
			tripDetailContextMenu.ContextMenuEventTriggered += OnContextMenuEventTriggered;
			tripDetailContextMenu.InitializeContextMenu();
		}
		
		
	}
}
