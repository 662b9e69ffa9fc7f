// Stand-in for the framework's sidebar header, personal area and message of the day.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Efa.Server;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Util;
using Com.Mentz.Companion.ViewModels.Point;
using Xamarin.Forms;

namespace Com.Mentz.Companion.ViewModels.Point
{
    /// <summary>A favourite stop of the personal area: its distance from the last known position and a star that removes it.</summary>
    public class FavouriteOdvViewModel : OdvViewModel
    {
        public FavouriteOdvViewModel(Odv odv)
        {
            Odv = odv;
            FavouriteClickCommand = new Command(() => ProfileManager.Instance.RemoveFavouriteOdv(Odv));
        }

        public string DistanceFromCurrentPositionText
        {
            get
            {
                if (!(DeviceInput.CurrentPosition is Position p) || !Odv.HasValidCoordinates())
                {
                    return "";
                }
                double dx = (Odv.Longitude - p.Longitude) * Math.Cos(p.Latitude * Math.PI / 180) * 111320;
                double metres = Math.Sqrt(dx * dx + Math.Pow((Odv.Latitude - p.Latitude) * 110570, 2));
                return metres < 1000 ? Math.Round(metres / 10) * 10 + " m" : (metres / 1000).ToString("0.0", Com.Mentz.Common.I18n.I18n.CULTURE) + " km";
            }
        }

        public ImageSource FavouriteIconSource => ImageHelper.GetImageSource("favourite_active");
        public ICommand FavouriteClickCommand { get; }
    }
}

namespace Com.Mentz.Companion.Efa.Views.Point
{
    /// <summary>A favourite stop of the personal area, bound to a FavouriteOdvViewModel.</summary>
    public class FavoriteOdvView : Grid
    {
        public FavoriteOdvView()
        {
            InitLayout();
        }

        protected virtual void InitLayout()
        {
        }
    }
}

namespace Com.Mentz.Companion.Efa.Views.PersonalArea
{
    /// <summary>The personal area of the sidebar: header and the collapsible favourite stops and disruptions.</summary>
    public class PersonalAreaView : Grid
    {
        protected StackLayout _personalAreaDetailLayout;
        protected Grid _wrapperGridOdv;

        public PersonalAreaView()
        {
            InitLayout();
            InitContent();
            ProfileManager.Instance.FavouritesChanged += (s, e) => UpdateOdvView();
            GetLocationOnce();
        }

        protected virtual void InitLayout()
        {
        }

        protected virtual void InitContent()
        {
            SetDetailLayout();
            Children.Add(GetPersonalAreaHeader());
        }

        /// <summary>Creates the favourite stops' grid, or empties it when it exists.</summary>
        protected virtual void InitOdvLayout()
        {
            if (_wrapperGridOdv == null)
            {
                _wrapperGridOdv = new Grid { RowSpacing = 0, AutomationId = "PersonalArea.Odvs" };
            }
            _wrapperGridOdv.Children.Clear();
            _wrapperGridOdv.RowDefinitions.Clear();
        }

        protected virtual void SetDetailLayout()
        {
            _personalAreaDetailLayout = new StackLayout();
        }

        protected virtual View GetPersonalAreaHeader()
        {
            return new Label();
        }

        protected View GetOdvView()
        {
            InitOdvLayout();
            List<FavouriteOdv> favourites = ProfileManager.Instance.GetFavouriteOdvsPersonalArea();
            for (int i = 0; i < favourites.Count; i++)
            {
                var row = Registry.Create<Com.Mentz.Companion.Efa.Views.Point.FavoriteOdvView>();
                row.BindingContext = Registry.Create<FavouriteOdvViewModel>(favourites[i].Odv);
                _wrapperGridOdv.Children.Add(row, 0, i);
            }
            return _wrapperGridOdv;
        }

        protected View GetDisruptionView()
        {
            var layout = new StackLayout { AutomationId = "PersonalArea.Disruptions", Padding = new Thickness(16, 4) };
            foreach (Note note in EfaServer.GetDisruptions())
            {
                layout.Children.Add(new Label { Text = note.Header });
            }
            if (layout.Children.Count > 0)
            {
                layout.Children.Insert(0, new Label { Text = Com.Mentz.Common.I18n.I18n.Get("PersonalArea_Disruptions"), FontAttributes = FontAttributes.Bold });
            }
            return layout;
        }

        protected void SetVisibility()
        {
            ProfileManager profile = ProfileManager.Instance;
            _personalAreaDetailLayout.IsVisible = !profile.HasAppSetting("IsPersonalAreaPanelExpanded") || "1".Equals(profile.GetAppSetting("IsPersonalAreaPanelExpanded"));
        }

        protected void UpdateOdvView()
        {
            GetOdvView();
        }

        /// <summary>Waits for the phone's next position, then updates the distances.</summary>
        protected void GetLocationOnce()
        {
            EventHandler handler = null;
            handler = (s, e) =>
            {
                DeviceInput.PositionChanged -= handler;
                UpdateOdvView();
            };
            DeviceInput.PositionChanged += handler;
        }
    }
}

namespace Mentz.Companion.Efa.Views.PersonalArea
{
    /// <summary>The on-demand booking card of the personal-area management page.</summary>
    public class PersonalAreaBookingOnDemand : ContentView
    {
        protected StackLayout _wrapperLayout;

        public PersonalAreaBookingOnDemand()
        {
            InitLayout();
            Content = _wrapperLayout;
        }

        protected virtual void InitLayout()
        {
            _wrapperLayout = new StackLayout();
        }

        protected virtual void OnCancelReservationButtonClicked()
        {
        }
    }
}

namespace Com.Mentz.Companion.Views
{
    /// <summary>Shows the section's message of the day; a link to CloseUrl closes it.</summary>
    public class MessageOfTheDayWebView : WebView
    {
        public const string CloseUrl = "motd://close";

        public MessageOfTheDayWebView(string sidebarMenuEntry)
        {
            SidebarMenuEntry = sidebarMenuEntry;
            Message = EfaServer.GetMessageOfTheDay(sidebarMenuEntry);
            Source = new HtmlWebViewSource { Html = Message?.Html };
            Navigating += (s, e) =>
            {
                if (e.Url == CloseUrl)
                {
                    e.Cancel = true;
                    MessageOfTheDayClosed?.Invoke(this, EventArgs.Empty);
                }
            };
        }

        public string SidebarMenuEntry { get; }
        public MessageData Message { get; }

        public event EventHandler MessageOfTheDaySizeChanged;
        public event EventHandler MessageOfTheDayClosed;
    }

    public class MessageOfTheDayView : Grid
    {
        protected string _sidebarMenuEntry;
        protected MessageOfTheDayWebView _messageOfTheDayWebView;

        public MessageOfTheDayView(string sidebarMenuEntry)
        {
            _sidebarMenuEntry = sidebarMenuEntry;
            InitLayout();
            if (_messageOfTheDayWebView != null)
            {
                _messageOfTheDayWebView.Navigated += OnMOTDLoaded;
            }
        }

        protected virtual void InitLayout()
        {
        }

        protected virtual void OnMOTDLoaded(object sender, WebNavigatedEventArgs e)
        {
        }

        protected void MessageOfTheDayWebView_SizeChanged(object sender, EventArgs e)
        {
        }

        protected void OnMessageOfTheDaySizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>Removes the view and marks its message seen.</summary>
        protected void OnMessageOfTheDayClosed(object sender, EventArgs e)
        {
            (Parent as Layout<View>)?.Children.Remove(this);
            ProfileManager.Instance.Data.SeenMessages.Add(_messageOfTheDayWebView.Message.Id);
            ProfileManager.Instance.Save();
        }
    }
}

namespace Com.Mentz.Companion.Template.Sidebar
{
    /// <summary>The sidebar's header.</summary>
    public class SidebarHeaderView : Grid
    {
        public SidebarHeaderView()
        {
            InitLayout();
            InitContent();
            ConfigureForPlattforms();
        }

        protected virtual void InitLayout()
        {
        }

        protected virtual void InitContent()
        {
        }

        protected virtual void ConfigureForPlattforms()
        {
        }
    }
}

namespace Com.Mentz.Companion.Template.Page
{
    using Com.Mentz.Common.Page;
    using Com.Mentz.Companion.Efa.Views.PersonalArea;
    using Com.Mentz.Companion.Template.Sidebar;

    /// <summary>Lists the favourite stops, each with its star to remove it, and the on-demand booking card.</summary>
    public class PersonalAreaManagementPage : MentzPage
    {
        public PersonalAreaManagementPage()
        {
            Title = Com.Mentz.Common.I18n.I18n.Get("Sidebar_" + AppConfig.SidebarMenuEntry.PERSONAL_AREA_MANAGEMENT);
            var list = new StackLayout { AutomationId = "PersonalAreaManagement.Odvs" };
            BindableLayout.SetItemTemplate(list, new DataTemplate(() => Registry.Create<Com.Mentz.Companion.Efa.Views.Point.FavoriteOdvView>()));
            EventHandler update = (s, e) => BindableLayout.SetItemsSource(list, ProfileManager.Instance.Data.FavouriteOdvs.Select(f => Registry.Create<FavouriteOdvViewModel>(f.Odv)).ToList());
            update(null, null);
            ProfileManager.Instance.FavouritesChanged += update;
            var title = new Label { Text = Com.Mentz.Common.I18n.I18n.Get("PersonalArea_FavouriteOdvs"), FontAttributes = FontAttributes.Bold, Padding = new Thickness(16, 8) };
            Content = new StackLayout { Children = { title, list, Registry.Create<global::Mentz.Companion.Efa.Views.PersonalArea.PersonalAreaBookingOnDemand>() } };
        }
    }
}
