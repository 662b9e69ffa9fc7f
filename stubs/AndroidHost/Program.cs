// Stand-in for the user holding the phone: a console host that prints the app's screen and takes commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.App;
using Android.Stub;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
    public class Host
    {
        Activity _configure;
        string _configureId;

        static Phone Phone => Phone.Current;

        /// <summary>The web views the phone has loaded (raised Navigated for).</summary>
        static readonly HashSet<WebView> _loaded = new HashSet<WebView>();

        public static void Main()
        {
            Host host = Start();
            Console.Write(host.Run(""));
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.Write(host.Run(line));
            }
        }

        public static Host Start(Assembly app = null)
        {
            Phone.Current = new Phone();
            Phone.Current.StartApplication(app ?? Assembly.Load("BravoVoDroid"));
            return new Host();
        }

        /// <summary>Runs one command ("" for none) and returns what was printed, ending with the screen.</summary>
        public string Run(string command)
        {
            TextWriter console = Console.Out;
            var screen = new StringWriter();
            Console.SetOut(screen);
            try
            {
                try
                {
                    Execute(command.Trim());
                    CheckWidget();
                }
                catch (Exception e)
                {
                    Phone.Print("error: " + e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message);
                    Console.Error.WriteLine(e);
                }
                PrintScreen();
            }
            finally
            {
                Console.SetOut(console);
            }
            return screen.ToString();
        }

        void Execute(string command)
        {
            string verb = command.Split(' ')[0];
            string rest = command.Substring(verb.Length).Trim();
            string[] args = rest.Split(new[] { ' ' }, 2);
            switch (verb)
            {
                case "" or "quit":
                    break;
                case "tap":
                    Tap(rest);
                    break;
                case "type":
                    TypeText(args[0], args.Length > 1 ? args[1] : "");
                    break;
                case "choose":
                    if (!Phone.Choose(rest))
                    {
                        Phone.Print("no button: " + rest);
                    }
                    break;
                case "back":
                    Back();
                    break;
                case "flyout" when Phone.ShownPages().OfType<FlyoutPage>().FirstOrDefault() is FlyoutPage flyout:
                    flyout.IsPresented = !flyout.IsPresented;
                    break;
                case "scan" when Phone.OnScan == null:
                    Phone.Print("no scanner open");
                    break;
                case "scan":
                    Phone.OnScan(rest);
                    break;
                case "location":
                    Phone.OnLocation?.Invoke(double.Parse(args[0], CultureInfo.InvariantCulture), double.Parse(args[1], CultureInfo.InvariantCulture));
                    break;
                case "widget" when rest == "update":
                    Phone.UpdateWidgets();
                    foreach (int id in Phone.Widgets)
                    {
                        Phone.Print("widget " + id + ": " + Phone.WidgetManager.GetViews(id));
                    }
                    break;
                case "widget" when args[0] == "add" && args.Length > 1:
                    _configureId = args[1].Trim();
                    _configure = Phone.ConfigureWidget(_configureId == "none" ? (int?)null : int.Parse(_configureId));
                    break;
                default:
                    Phone.Print("cannot: " + command);
                    break;
            }
        }

        /// <summary>Clicks the element or its nearest clickable ancestor: SendClicked() (Button, ImageButton, MentzButton), else a tap gesture; nothing when it or an ancestor is disabled.</summary>
        void Tap(string target)
        {
            Element element = Find(target);
            for (Element e = Disabled(element) ? null : element; e != null && !(e is Page); e = e.Parent)
            {
                TapGestureRecognizer tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (e.GetType().GetMethod("SendClicked", Type.EmptyTypes) is MethodInfo sendClicked)
                {
                    sendClicked.Invoke(e, null);
                    return;
                }
                if (tap != null)
                {
                    tap.SendTapped((View)e);
                    return;
                }
            }
            if (element != null)
            {
                Phone.Print("not tappable: " + target);
            }
        }

        void TypeText(string target, string text)
        {
            if (Find(target) is InputView input)
            {
                input.Text = text;
                (input as SearchBar)?.OnSearchButtonPressed();
            }
        }

        /// <summary>Closes the flyout, else pops the page, else the modal page, else finishes the activity.</summary>
        void Back()
        {
            // Unlike Forms on Android, this never asks the shown page's OnBackButtonPressed first,
            // and with a single activity left, back does nothing instead of leaving the app.
            List<Page> pages = Phone.ShownPages();
            if (pages.OfType<FlyoutPage>().LastOrDefault(f => f.IsPresented) is FlyoutPage flyout)
            {
                flyout.IsPresented = false;
            }
            else if (pages.OfType<NavigationPage>().LastOrDefault(n => n.StackDepth > 1) is NavigationPage navigation)
            {
                navigation.PopAsync().GetAwaiter().GetResult();
            }
            else if (Phone.ShownApplication?.MainPage?.Navigation is INavigation main && main.ModalStack.Count > 0)
            {
                main.PopModalAsync().GetAwaiter().GetResult();
            }
            else if (Phone.Activities.Count > 1)
            {
                Phone.Foreground.Finish();
            }
        }

        /// <summary>Once the widget's configure activity has finished, reports its result and keeps an Ok widget.</summary>
        void CheckWidget()
        {
            if (_configure != null && _configure.IsFinishing)
            {
                Phone.Print("widget " + _configureId + ": result " + _configure.ResultCode);
                if (_configure.ResultCode == Result.Ok && int.TryParse(_configureId, out int id))
                {
                    Phone.AddWidget(id);
                }
                _configure = null;
            }
        }

        /// <summary>The first (target "…#n": the n-th) visible element with that AutomationId, else with that text, else null.</summary>
        static Element Find(string target)
        {
            Match numbered = Regex.Match(target, "^(.*)#(\\d+)$");
            string name = numbered.Success ? numbered.Groups[1].Value : target;
            int index = numbered.Success ? int.Parse(numbered.Groups[2].Value) - 1 : 0;
            List<Element> elements = Visible(Phone.ShownPages().LastOrDefault(), 0).Select(v => v.Element).ToList();
            Element found = elements.Where(e => e.AutomationId == name).ElementAtOrDefault(index) ?? elements.Where(e => TextOf(e) == name).ElementAtOrDefault(index);
            if (found == null)
            {
                Phone.Print("not found: " + target);
            }
            return found;
        }

        static bool Disabled(Element element) => element != null && (element is VisualElement { IsEnabled: false } || Disabled(element.Parent));

        static IEnumerable<(Element Element, int Depth)> Visible(Element element, int depth)
        {
            if (element == null || element is VisualElement { IsVisible: false })
            {
                return Enumerable.Empty<(Element, int)>();
            }
            IEnumerable<(Element, int)> children = ((IElementController)element).LogicalChildren.SelectMany(c => Visible(c, depth + 1));
            return new[] { (element, depth) }.Concat(children);
        }

        static void PrintScreen()
        {
            Phone.EnablePages();
            Page page = Phone.ShownPages().LastOrDefault();
            // Each web view reports a successful navigation the first time it is shown, without
            // loading anything, unlike a real WebView, which fetches the page and can fail.
            foreach (WebView web in Visible(page, 0).Select(v => v.Element).OfType<WebView>().Where(w => _loaded.Add(w)).ToList())
            {
                ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, (web.Source as UrlWebViewSource)?.Url ?? "about:blank", WebNavigationResult.Success));
            }
            foreach ((Element element, int depth) in Visible(page, 0))
            {
                string text = TextOf(element);
                string extra = element is Switch toggle ? (toggle.IsToggled ? " on" : " off")
                    : element is InputView input && string.IsNullOrEmpty(input.Text) && input.Placeholder != null ? " placeholder " + Quote(input.Placeholder)
                    : "";
                Phone.Print(new string(' ', depth * 2) + element.GetType().Name + (string.IsNullOrEmpty(element.AutomationId) ? "" : " [" + element.AutomationId + "]")
                    + (text == null ? "" : " " + Quote(text)) + extra);
            }
            if (Phone.PendingDialog is AlertArguments alert)
            {
                Phone.Print("alert " + Quote(alert.Title) + " " + Quote(alert.Message) + Buttons(alert.Accept, alert.Cancel));
            }
            if (Phone.PendingDialog is ActionSheetArguments sheet)
            {
                Phone.Print("actions " + Quote(sheet.Title) + Buttons(sheet.Buttons.Append(sheet.Destruction).Append(sheet.Cancel).ToArray()));
            }
        }

        static string TextOf(Element element) => element switch
        {
            Page page => page.Title,
            Label label => label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text,
            Button button => button.Text,
            Span span => span.Text,
            Image image => (image.Source as FileImageSource)?.File,
            InputView input => input.Text ?? "",
            WebView web => web.Source is HtmlWebViewSource html ? WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html.Html ?? "", "<[^>]*>", " "), "\\s+", " ")).Trim() : (web.Source as UrlWebViewSource)?.Url,
            _ => null
        };

        static string Quote(string text) => "\"" + (text ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";

        static string Buttons(params string[] buttons) => string.Concat(buttons.Where(b => b != null).Select(b => " [" + b + "]"));
    }
}
