/*
 * Builds a collapsible personal area panel made of a header row above a detail stack. InitContent
 * calls SetDetailLayout first, so `_personalAreaDetailLayout` exists before it is placed in row 1
 * and before any header tap can toggle it. The header holds a title, an edit icon that opens the
 * management section, a refresh icon, and an arrow. Tapping the title or the arrow flips the
 * detail stack's visibility and stores the new state as the app setting
 * "IsPersonalAreaPanelExpanded" ("1" or "0"). When the header is built again, that setting sets
 * the arrow's starting rotation and accessibility text.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Com.Mentz.Common.Efa.Views;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Page;
using Com.Mentz.Common.Util.Basic;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Views;

using Com.Mentz.Companion.Template.Page;
using Com.Mentz.Companion.Efa.Views.PersonalArea;
using System.Collections.Generic;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common;
using Com.Mentz.Companion.Util;
using Com.Mentz.Common.Extensions;

namespace BravoVo.Views
{
    public class RALSATOPersonalAreaView : PersonalAreaView
    {
        /// <summary>
        /// Assigned only in GetPersonalAreaExtenderView, so the header must be built before the
        /// toggle handler runs; the handler rotates this image and relabels it.
        /// </summary>
        private Image _personalAreaExtenderIcon;

        /// <summary>
        /// Two auto-height rows: row 0 takes the header and row 1 takes the detail stack, both
        /// added in InitContent.
        /// </summary>
        protected override void InitLayout()
        {
            RowSpacing = 0;
            Padding = new Thickness(0, 0, 0, 10);

            RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
        }

        protected override void InitContent()
        {
            // Must come before the detail layout is added below, because this call is what assigns
            // `_personalAreaDetailLayout`.
            SetDetailLayout();

            var personalAreaHeader = GetPersonalAreaHeader();
            Children.Add(personalAreaHeader, 0, 0);
            Children.Add(_personalAreaDetailLayout, 0, 1);
        }
        protected override void InitOdvLayout()
        {
            base.InitOdvLayout();
            // After the base setup, one auto-height row is appended to the ODV wrapper grid for
            // each favourite. For example, three favourites add three rows, and an empty list adds
            // none.
            List<FavouriteOdv> favoriteOdvs = ProfileManager.Instance.GetFavouriteOdvsPersonalArea();

            for(int i= 0; i<favoriteOdvs.Count; i++)
            {
                _wrapperGridOdv.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            }
            
        }

        /// <summary>
        /// Children are stacked in this order: top separator, ODV view, disruption view, bottom
        /// separator. With the ODV maximum at 0 and disruptions off, only the two separators
        /// remain.
        /// </summary>
        protected override void SetDetailLayout()
        {
            _personalAreaDetailLayout = new StackLayout { BackgroundColor = (Color)Application.Current.Resources["PersonalAreaBackgroundColor"] };
            View topSeparator = GetSeparator();
            topSeparator.Margin = MentzThickness.Thickness(10, 4, 10, 4);
            _personalAreaDetailLayout.Children.Add(topSeparator);

            // Only a configured maximum of exactly zero leaves out the ODV section; any other
            // value includes it.
            if (AppConfig.Instance.PersonalArea_MaxNumberOfOdvs != 0)
            {
                _personalAreaDetailLayout.Children.Add(GetOdvView());
            }
            if (AppConfig.Instance.PersonalArea_ShowDisruption)
            {
                _personalAreaDetailLayout.Children.Add(GetDisruptionView());
            }
            View bottomSeparator = GetSeparator();
            // Same thin line as the top separator, but with a larger bottom margin of 26 that
            // spaces the panel from what follows.
            bottomSeparator.Margin = MentzThickness.Thickness(10, 4, 10, 26);
            _personalAreaDetailLayout.Children.Add(bottomSeparator);

            // Runs last, after every child has been added to the detail stack.
            SetVisibility();
        }

        /// <summary>
        /// One row with four columns: the star column gives the title all leftover width, and the
        /// edit, refresh and arrow columns take only their content's size.
        /// </summary>
        protected override View GetPersonalAreaHeader()
        {
            var personalAreaHeader = new Grid
            {
                Padding = new Thickness(16, 0, 0, 6),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)Application.Current.Resources["PersonalAreaHeaderBackgroundColor"]
            };

            personalAreaHeader.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

            personalAreaHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            personalAreaHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            personalAreaHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            personalAreaHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

            View personalAreaHeaderLabel = GetIconAndLabelWrapper();
            View personalAreaEditView = GetPersonalAreaEditView();
            View personalAreaRefreshView = GetPersonalAreaRefreshIcon();
            View personalAreaExtenderView = GetPersonalAreaExtenderView();
            // A single recognizer instance is attached to both the arrow and the title wrapper, so
            // a tap on either runs the same toggle.
            TapGestureRecognizer gestureRecognizerExtend = GetGestureRecognizerExtend();
            
            personalAreaExtenderView.GestureRecognizers.Add(gestureRecognizerExtend);
            personalAreaHeaderLabel.GestureRecognizers.Add(gestureRecognizerExtend);

            personalAreaHeader.Children.Add(personalAreaHeaderLabel, 0, 0);
            personalAreaHeader.Children.Add(personalAreaEditView, 1, 0);
            personalAreaHeader.Children.Add(personalAreaRefreshView, 2, 0);
            personalAreaHeader.Children.Add(personalAreaExtenderView, 3, 0);

            return personalAreaHeader;
        }

        private TapGestureRecognizer GetGestureRecognizerExtend()
        {
            var gestureRecognizerExtend = new TapGestureRecognizer();
            // Visibility is flipped first, and everything else follows the new state. Visible
            // gives rotation 180, setting "1" and the close label; hidden gives rotation 0,
            // setting "0" and the open label.
            gestureRecognizerExtend.Tapped += (s, e) =>
            {
                _personalAreaDetailLayout.IsVisible = !_personalAreaDetailLayout.IsVisible;
                int rotation = (_personalAreaDetailLayout.IsVisible) ? 180 : 0;

                String isPersonalAreaPanelExpanded = _personalAreaDetailLayout.IsVisible ? "1" : "0";
                ProfileManager.Instance.AddAppSetting("IsPersonalAreaPanelExpanded", isPersonalAreaPanelExpanded);

                _personalAreaExtenderIcon.Rotation = rotation;
                this._personalAreaExtenderIcon.SetAutomationProperties(null, (_personalAreaDetailLayout.IsVisible) ? I18n.Get("Accessibility_PersonalArea_Close") : I18n.Get("Accessibility_PersonalArea_Open"));
            };
            return gestureRecognizerExtend;
        }

        private View GetPersonalAreaExtenderView()
        {
            // With no stored setting the panel counts as expanded. Only the exact string "1"
            // counts as expanded, and any other stored value is treated as collapsed.
            bool isPersonalAreaPanelExpanded = true;

            if (ProfileManager.Instance.HasAppSetting("IsPersonalAreaPanelExpanded"))
            {
                isPersonalAreaPanelExpanded = ((string)ProfileManager.Instance.GetAppSetting("IsPersonalAreaPanelExpanded")).Equals("1");
            }

            ContentView contentView = new ContentView
            {
                Padding = new Thickness(5, 5, 16, 5),
                VerticalOptions = LayoutOptions.Center
            };

            // The rotation uses the same rule as the toggle handler, 180 when expanded and 0 when
            // collapsed, so the arrow matches the stored state from the start.
            _personalAreaExtenderIcon = new Image()
            {
                WidthRequest = 18,
                HeightRequest = 18,
                VerticalOptions = LayoutOptions.Center,
                Source = "personal_area_arrow_down",
                Rotation = (isPersonalAreaPanelExpanded) ? 180 : 0

            };
            this._personalAreaExtenderIcon.SetAutomationProperties("MasterPage.PersonalArea.Image.Extender", (isPersonalAreaPanelExpanded) ? I18n.Get("Accessibility_PersonalArea_Close") : I18n.Get("Accessibility_PersonalArea_Open"));

            contentView.Content = _personalAreaExtenderIcon;
            return contentView;
        }

        private View GetPersonalAreaRefreshIcon()
        {
            ContentView contentView = new ContentView
            {
                Padding = new Thickness(5, 5, 5, 5),
                VerticalOptions = LayoutOptions.Center
            };

            var contentRefreshIcon = new Image
            {
                WidthRequest = 18,
                HeightRequest = 18,
                VerticalOptions = LayoutOptions.Center,
                Source = ImageHelper.GetImageSource("personal_area_reload")
            };
            contentRefreshIcon.SetAutomationProperties("MasterPage.PersonalArea.Image.Reload", I18n.Get("Refresh"));


            // The recognizer sits on the padded ContentView rather than the 18-unit image, so the
            // padding around the icon also accepts taps. It refreshes the ODVs and then requests a
            // single location fix.
            var gestureRecognizerRefresh = new TapGestureRecognizer();
            gestureRecognizerRefresh.Tapped += (s, e) =>
            {
                base.UpdateOdvView();
                base.GetLocationOnce();
            };
            contentView.GestureRecognizers.Add(gestureRecognizerRefresh);

            contentView.Content = contentRefreshIcon;
            return contentView;
        }

        private View GetPersonalAreaEditView()
        {
            ContentView contentView = new ContentView
            {
                Padding = new Thickness(5, 5, 5, 5),
                VerticalOptions = LayoutOptions.Center
            };

            var contentEditIcon = new Image
            {
                WidthRequest = 18,
                HeightRequest = 18,
                VerticalOptions = LayoutOptions.Center,
                Source = ImageHelper.GetImageSource("personal_area_edit")
            }; 
            contentEditIcon.SetAutomationProperties("MasterPage.PersonalArea.Image.Edit", I18n.Get("Accessibility_PersonalArea_Edit"));

            var gestureRecognizerEdit = new TapGestureRecognizer();
            // After switching to the management section, the flyout is closed by setting
            // IsPresented to false on the navigation manager's page cast to FlyoutPage.
            gestureRecognizerEdit.Tapped += (s, e) =>
            {
                NavigationManager.Instance.SwitchToSection(AppConfig.SidebarMenuEntry.PERSONAL_AREA_MANAGEMENT, typeof(PersonalAreaManagementPage));
                ((FlyoutPage)NavigationManager.Instance.MasterDetailPage).IsPresented = false;
            };
            contentView.GestureRecognizers.Add(gestureRecognizerEdit);

            contentView.Content = contentEditIcon;
            return contentView;
        }

        /// <summary>
        /// The icon sits in an auto-width column, and the label fills the star column. The 20-unit
        /// top and bottom padding sets the header's height.
        /// </summary>
        private Grid GetIconAndLabelWrapper()
        {
            var personalAreaHeaderIcon = new Image
            {
                WidthRequest = 20,
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                Margin = MentzThickness.Thickness(0, 0, 20, 0),
                Source = ImageHelper.GetImageSource("personal_area_icon")
            };
            personalAreaHeaderIcon.SetAutomationProperties("MasterPage.PersonalArea.Image.PersonalArea");

            var personalAreaHeaderLabel = new Label
            {
                Text = I18n.Get("Sidebar_PersonalArea"),
                Style = Application.Current.Resources["LabelMediumStyle"] as Style,
                TextColor = (Color)Application.Current.Resources["PersonalAreaPrimaryTextColor"],
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // Puts the title label in the accessibility tree explicitly, so screen readers can
            // reach it.
            personalAreaHeaderLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            personalAreaHeaderLabel.SetAutomationProperties("MasterPage.PersonalArea.Label.Title");

            Grid personalAreaHeader = new Grid();
            personalAreaHeader.BackgroundColor = Color.Transparent;

            personalAreaHeader.Padding = new Thickness(0, 20, 0, 20);
            personalAreaHeader.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

            personalAreaHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            personalAreaHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });

            personalAreaHeader.Children.Add(personalAreaHeaderIcon, 0, 0);
            personalAreaHeader.Children.Add(personalAreaHeaderLabel, 1, 0);
            return personalAreaHeader;
        }

        /// <summary>
        /// Creates a new 0.4-high BoxView on each call, so the top and bottom separators are
        /// separate views that can carry different margins.
        /// </summary>
        private BoxView GetSeparator()
        {
            return new BoxView
            {
                HeightRequest = 0.4,
                BackgroundColor = (Color)Application.Current.Resources["PersonalAreaSeparatorColor"],
            };
        }
    }
}
