// Stand-in for the framework's sidebar header, personal area and message of the day.
using Com.Mentz.Common.Commands;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Efa.Realtime;
using Com.Mentz.Common.Http;
using Com.Mentz.Common.LayerUtil;
using Com.Mentz.Common.Maps.Basic;
using Com.Mentz.Common.Maps;
using Com.Mentz.Common.ModeSharing.Basics;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util.Basic;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.ViewModels;
using Com.Mentz.Common.Views.CustomSwipeGrid;
using Com.Mentz.Common.Views;
using Com.Mentz.Companion.ViewModels.Trips;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Input;
using System;
using Xamarin.Forms;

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
    /// <summary>The personal area of the sidebar: header and the collapsible favourite stops.</summary>
    public class PersonalAreaView : Grid
    {
        protected StackLayout _personalAreaDetailLayout;
        protected Grid _wrapperGridOdv;

        public PersonalAreaView()
        {
            InitLayout();
            InitContent();
        }

        protected virtual void InitLayout()
        {
        }

        protected virtual void InitContent()
        {
            SetDetailLayout();
            Children.Add(GetPersonalAreaHeader());
        }

        protected virtual void InitOdvLayout()
        {
            _wrapperGridOdv = new Grid { RowSpacing = 0 };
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
                _wrapperGridOdv.Children.Add(row, 0, i);
            }
            return _wrapperGridOdv;
        }

        protected View GetDisruptionView()
        {
            return new StackLayout();
        }

        protected void SetVisibility()
        {
            ProfileManager profile = ProfileManager.Instance;
            _personalAreaDetailLayout.IsVisible = !profile.HasAppSetting("IsPersonalAreaPanelExpanded") || "1".Equals(profile.GetAppSetting("IsPersonalAreaPanelExpanded"));
        }

        protected void UpdateOdvView()
        {
        }

        protected void GetLocationOnce()
        {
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
    /// <summary>Shows the message of the day of a sidebar section.</summary>
    public class MessageOfTheDayWebView : WebView
    {
        public MessageOfTheDayWebView(string sidebarMenuEntry)
        {
            SidebarMenuEntry = sidebarMenuEntry;
        }

        public string SidebarMenuEntry { get; }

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

        protected void OnMessageOfTheDayClosed(object sender, EventArgs e)
        {
            IsVisible = false;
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

    public class PersonalAreaManagementPage : MentzPage
    {
        public PersonalAreaManagementPage()
        {
            Title = Com.Mentz.Common.I18n.I18n.Get("Sidebar_" + AppConfig.SidebarMenuEntry.PERSONAL_AREA_MANAGEMENT);
        }
    }
}
