/*
 * Builds the compact row of transport-mode icons for a trip in the results list. A first pass
 * counts the legs to show, skipping artificial interchanges and any leg right after one whose
 * MotTypeOrCode is 97; that count later decides whether line texts appear. A second pass adds a
 * horizontal StackLayout to a wrapping FlexLayout for each leg that is not an artificial
 * interchange. Each one holds a line image, a priority badge and an optional text label, with '>'
 * separators between them.
 */
using System;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.Efa.Views;
using Com.Mentz.Companion.Efa.Views.Trips;
using Com.Mentz.Companion.ViewModels.Trips;
using Xamarin.Forms;

namespace BravoVo.Views
{
    public class RALSATOTripViewCustomizer : TripViewCustomiser
    {
        public override Layout<View> GetMotLayout(Trip trip, bool addMarginToITIcons = false)
        {
            int count = 0;
            for (int i = 0; i < trip.PartialTripCount; i++)
            {
                if (!trip.PartialTrips[i].IsArtificialInterchange)
                {
                    if (i > 0 && trip.PartialTrips[i - 1].Line.MotTypeOrCode == 97)
                        continue;

                    count++;
                }
            }

            StackLayout stackLayout = new StackLayout
            {
                Margin = new Thickness(0, 3, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            FlexLayout flexLayout = new FlexLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AlignItems = Xamarin.Forms.FlexAlignItems.Start,
                Wrap = Xamarin.Forms.FlexWrap.Wrap,
                JustifyContent = Xamarin.Forms.FlexJustify.Start,
                VerticalOptions = LayoutOptions.Start,
                AlignContent = Xamarin.Forms.FlexAlignContent.Start
            };
            stackLayout.Children.Add(flexLayout);
            StackLayout partialTripLayout = null;
            Image lineImage = null;
            PartialTrip currentPartialTrip = null;

            for (int i = 0; i < trip.PartialTripCount; i++)
            {
                currentPartialTrip = trip.PartialTrips[i];
                if (currentPartialTrip.IsArtificialInterchange)
                    continue;

                // The sharing range's upper bound is 98 for the first and last entry in
                // PartialTrips and 99 otherwise. Code 99 therefore counts as sharing only
                // mid-trip, while 96 and 98 count anywhere and 97 never does; a first leg with 99
                // gets a line icon.
                int endMotTypeOrCode = 99;
                if (i == 0 || i == trip.PartialTripCount - 1)
                {
                    endMotTypeOrCode = 98;
                }

                partialTripLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Padding = new Thickness(0, 0, 0, 5),
                    Orientation = StackOrientation.Horizontal
                };

                bool isSharingTrip = (currentPartialTrip.Line.MotTypeOrCode >= 96 &&
                                      currentPartialTrip.Line.MotTypeOrCode <= endMotTypeOrCode &&
                                      currentPartialTrip.Line.MotTypeOrCode != 97);

                // Only non-sharing legs get an icon, and a '>' separator goes before them once the
                // flex layout has any child, including an earlier sharing leg's layout.
                if (!isSharingTrip)
                {
                    if (flexLayout.Children.Count != 0)
                    {
                        Label arrowLabel = new Label
                        {
                            Text = ">",
                            Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                            VerticalOptions = LayoutOptions.Center,
                            Margin = MentzThickness.Thickness(5, 0, 5, 0)
                        };
                        flexLayout.Children.Add(arrowLabel);
                    }

                    ImageSource imageSource = ImageHelper.GetLineImageSource(currentPartialTrip.Line.Number, currentPartialTrip.Line.Net, currentPartialTrip.Line.MotTypeOrCode, currentPartialTrip.Line.Branch);

                    lineImage = new Image
                    {
                        Source = imageSource,
                        HeightRequest = 20,
                        WidthRequest = 20,
                        VerticalOptions = LayoutOptions.Center
                    };
                    partialTripLayout.Children.Add(lineImage);

                    // A 10x10 badge is added when the leg has a "high" priority note; the negative
                    // left and bottom margins make it overlap the icon's corner.
                    if (Note.HasNotes(currentPartialTrip.Notes, "high"))
                    {
                        Image notificationImage = new Image
                        {
                            HeightRequest = 10,
                            WidthRequest = 10,
                            VerticalOptions = LayoutOptions.End,
                            Margin = MentzThickness.Thickness(-5, 0, 0, -5)
                        };
                        notificationImage.Source = ImageHelper.GetImageSource("notify", true);
                        partialTripLayout.Children.Add(notificationImage);
                    }
                }

                // The number is lowercased, with spaces and hyphens turned into underscores, only
                // for comparison with the fixed names below; the label itself shows the raw
                // number.
                var lineNumber = currentPartialTrip.Line.Number != null ? currentPartialTrip.Line.Number.ToLower() : "";
                lineNumber = lineNumber.Replace(' ', '_');
                lineNumber = lineNumber.Replace('-', '_');

                if (currentPartialTrip.Line.MotTypeOrCode < 96 || "vrnnextbike".Equals(lineNumber) || "joecar".Equals(lineNumber) || "stadtmobil".Equals(lineNumber) || "tier".Equals(lineNumber))
                {
                    var motDescription = "";
                    if (currentPartialTrip.Line.Number != null)
                    {
                        // Numbers shorter than the limit are kept and others are cut to it; for
                        // example, with a limit of 5, "RE 12345" becomes "RE 12".
                        motDescription = currentPartialTrip.Line.Number.Length < AppConfig.Instance.TripView_MaxMotDescriptionLength ?
                           currentPartialTrip.Line.Number : currentPartialTrip.Line.Number.Substring(0, AppConfig.Instance.TripView_MaxMotDescriptionLength);
                    }
                    // Text labels appear only when the trip has at most three counted legs, so
                    // longer chains show icons only.
                    if (count <= 3)
                    {
                        Label label = new Label
                        {
                            Text = motDescription,
                            Style = Application.Current.Resources["LabelMediumStyle"] as Style,
                            VerticalOptions = LayoutOptions.Center,
                            Margin = MentzThickness.Thickness(4, 0, 0, 0)
                        };
                        partialTripLayout.Children.Add(label);
                    }
                }

                // Every non-interchange leg adds its layout, which stays empty for a sharing leg
                // without a label.
                flexLayout.Children.Add(partialTripLayout);
            }

            return stackLayout;
        }
    }
}
