// Stand-in for the framework's common views, page navigation, commands and view models (Com.Mentz.Common.*).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.Util.Basic;
using Com.Mentz.Common.Views;
using Com.Mentz.Common.Views.CustomSwipeGrid;
using Xamarin.Forms;

namespace Com.Mentz.Common.Views
{
    public static class MentzThickness
    {
        public static Xamarin.Forms.Thickness Thickness(double left, double top, double right, double bottom)
        {
            return new Xamarin.Forms.Thickness(left, top, right, bottom);
        }

        public static Xamarin.Forms.Thickness Thickness(double horizontal, double vertical)
        {
            return new Xamarin.Forms.Thickness(horizontal, vertical);
        }
    }

    public class MentzSnackbar
    {
        public enum SnackbarDuration
        {
            Short,
            Medium,
            Long
        }
    }

    /// <summary>A layout that places its children in rows (the stand-in does no layout maths).</summary>
    public class WrapLayout : StackLayout
    {
        public double VerticalSpacing { get; set; }
    }

    public class ErrorAssistantParameters
    {
        public string Header { get; set; }
        public string Description { get; set; }
        public List<Action> Actions { get; set; }
        public List<string> ActionLabels { get; set; }
    }

    /// <summary>A column of round map buttons, each running its action.</summary>
    public class MapButtonView : ContentView
    {
        protected Grid _wrapperGrid;
        protected List<KeyValuePair<string, Action>> _buttonList;

        public MapButtonView(List<KeyValuePair<string, Action>> buttonList)
        {
            _buttonList = buttonList;
            InitLayout();
            InitContent();
        }

        protected virtual void InitLayout()
        {
            _wrapperGrid = new Grid();
        }

        protected virtual void InitContent()
        {
            Content = _wrapperGrid;
        }

        protected virtual Com.Mentz.Common.Efa.Views.MentzButton GetButtonView(string iconPath, Action action)
        {
            var button = new Com.Mentz.Common.Efa.Views.MentzButton(new Image { Source = iconPath }, Com.Mentz.Common.Efa.Views.MentzButton.ButtonShape.CIRCLE);
            button.Clicked += (s, e) => action();
            return button;
        }
    }
}

namespace Com.Mentz.Common.Views.CustomSwipeGrid
{
    public enum AnchorMode
    {
        Top,
        Middle,
        Bottom
    }

    public enum AnchorPointPosition
    {
        Top,
        Middle,
        Bottom
    }
}

namespace Com.Mentz.Common.Efa.Views
{
    /// <summary>The framework's button: content or text in a shape, raising Clicked when tapped.</summary>
    public class MentzButton : ContentView
    {
        public enum ButtonShape
        {
            CIRCLE,
            RECTANGLE,
            ROUNDED,
            TEXTONLY
        }

        readonly Label _label;

        public MentzButton(View content, ButtonShape shape)
        {
            Shape = shape;
            Content = content;
            AddTap();
        }

        public MentzButton(string text, ButtonShape shape = ButtonShape.RECTANGLE, object icon = null, object iconRight = null, int iconSize = 0)
        {
            Shape = shape;
            _label = new Label { Text = text };
            Content = _label;
            AddTap();
        }

        public event EventHandler Clicked;

        public ButtonShape Shape { get; }
        public Color FillColor { get => BackgroundColor; set => BackgroundColor = value; }
        public Color BorderColor { get; set; }
        public int Stroke { get; set; }
        public int BorderRadius { get; set; }
        public int MentzButtonMargin { get; set; }

        public Color TextColor
        {
            get => _label?.TextColor ?? Color.Default;
            set { if (_label != null) _label.TextColor = value; }
        }

        public bool IsTextToUpper
        {
            get => _label != null && _label.TextTransform == TextTransform.Uppercase;
            set { if (_label != null) _label.TextTransform = value ? TextTransform.Uppercase : TextTransform.None; }
        }

        /// <summary>What a touch does while the button and its layouts are enabled: fires its tap gestures (its own raises Clicked).</summary>
        public void SendClicked()
        {
            Element element = this;
            while (element is VisualElement visual && visual.IsEnabled)
            {
                element = element.Parent;
            }
            if (!(element is VisualElement))
            {
                foreach (TapGestureRecognizer tap in GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                {
                    tap.SendTapped(this);
                }
            }
        }

        void AddTap()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Clicked?.Invoke(this, EventArgs.Empty);
            GestureRecognizers.Add(tap);
        }
    }
}

namespace Com.Mentz.Common.Converters
{
    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }
    }
}

namespace Com.Mentz.Common.Commands
{
    public enum MentzCommandAction
    {
        MODESHARING_STATE_SUCCEEDED,
        MODESHARING_STATE_DENIED,
        MODESHARING_STATE_FAILED,
        NEW_TRIP_RESULTS,
        UPDATE_VEHICLE_STATION,
        SHOW_ERROR_ASSISTANT
    }

    public enum MentzCommandParameter
    {
        MODE_SHARING_ERROR,
        MODE_SHARING_STATE,
        ODV,
        ERRORASSISTANTPARAMETER
    }

    public class MentzCommand
    {
        readonly Dictionary<MentzCommandParameter, object> _parameters = new Dictionary<MentzCommandParameter, object>();

        public MentzCommand(MentzCommandAction action)
        {
            Action = action;
        }

        public MentzCommandAction Action { get; }

        public void SetParameter(MentzCommandParameter key, object value)
        {
            _parameters[key] = value;
        }

        public object GetParameter(MentzCommandParameter key)
        {
            object value;
            return _parameters.TryGetValue(key, out value) ? value : null;
        }
    }
}

namespace Com.Mentz.Common.LayerUtil
{
    public delegate void ProgressViewCancelledHandler(object obj);
}

namespace Com.Mentz.Common.Maps
{
    /// <summary>The map (a renderer on the phone).</summary>
    public interface IMentzMapView
    {
    }
}

namespace Com.Mentz.Common.Maps.Basic
{
    public interface IMentzSkiaMapLayer
    {
    }
}

namespace Com.Mentz.Common.ViewModels
{
    public interface ViewModelListener
    {
    }

    public class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace Com.Mentz.Common.ViewModels.Ticketing
{
    public class TicketViewModel : Com.Mentz.Common.ViewModels.ViewModel
    {
        protected Ticket _ticket;

        public TicketViewModel(Ticket ticket)
        {
            _ticket = ticket;
            _ticket.PropertyChanged += Ticket_PropertyChanged;
            PurchaseButtonClickCommand = new Command(() => Com.Mentz.Companion.Template.Page.Billing.Purchase(_ticket));
        }

        protected virtual void Ticket_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Ticket.Purchasable))
            {
                OnPropertyChanged(nameof(ShowPurchaseButton));
            }
        }

        public virtual string TicketPrice => _ticket.FormattedFare;
        public virtual string TicketName => _ticket.Name;
        public bool ShowPurchaseButton => _ticket.Purchasable;
        public ICommand PurchaseButtonClickCommand { get; set; }
    }
}
