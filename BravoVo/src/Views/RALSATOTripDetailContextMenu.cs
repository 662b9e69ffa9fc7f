/*
 * Customises the trip-detail action sheet for one trip event. It builds the menu title, fills the
 * list of offered actions and reacts to the entry the user picked. Two line numbers get special
 * handling. "TIER" gets a title built from a localised pattern and its own disruption page for
 * hints. "stadtmobil" gets a station-address title and never offers hints. All other cases fall
 * back to TripDetailContextMenu. The methods share base-class fields: _tripEvent and
 * _tripEventType are inputs, _titleDisplayAction and _availableActions are outputs, and _action
 * holds the chosen entry. Entries are matched by their localised text, so adding and comparing
 * must use the same I18n key.
 */
using System;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.Page;
using Com.Mentz.Common.Profile;
using Com.Mentz.Common.Util;
using Com.Mentz.Common.Util.Helpers;
using Com.Mentz.Companion.Efa.Views.Trips;
using Com.Mentz.Companion.Template.Page;
using Com.Mentz.Companion.Util;
using Xamarin.Forms;

namespace BravoVo.Views
{
    public class RALSATOTripDetailContextMenu : TripDetailContextMenu
    {
        public RALSATOTripDetailContextMenu(TripEvent tripEvent, TripEventVisualizer.TripEventType tripEventType = TripEventVisualizer.TripEventType.ADDITIONAL, bool enableTripPageFeatures = true)
            : base(tripEvent, tripEventType, enableTripPageFeatures)
        {
        }

        public override void CreateContextMenuTitle()
        {
            // Line is null-checked before Number is read. The comparison is ordinal and
            // case-sensitive, so "tier" falls through to the base title.
            if (_tripEvent.Line != null && "TIER".Equals(_tripEvent.Line.Number))
            {
                string titleText = I18n.Get("tier_FullNamePattern");
                // The "-number-" placeholder is replaced with LocationText. For example, the
                // pattern "Scooter -number-" with LocationText "4711" becomes "Scooter 4711".
                titleText = titleText.Replace("-number-", _tripEvent.LocationText);
                // += appends to whatever the title field already holds rather than overwriting it.
                _titleDisplayAction += titleText;
            } else if(_tripEvent.Line != null && "stadtmobil".Equals(_tripEvent.Line.Number)) 
            {
                // Any missing link in the vehicle, coordinate detail, station or address chain
                // sends stadtmobil to the base title instead.
                if (_tripEvent.VehicleInfo?.CoordInfoDetail?.Station?.Address != null)
                {
                    // The result is the line number, a space, the localised station word, " - "
                    // and the station address.
                    string titleText = _tripEvent.Line.Number + " " + I18n.Get("ModeSharing_Station");
                    titleText += " - ";
                    titleText += _tripEvent.VehicleInfo.CoordInfoDetail.Station.Address;
                    _titleDisplayAction += titleText;
                } else
                {
                    base.CreateContextMenuTitle();
                }
            } else
            {
                base.CreateContextMenuTitle();
            }
        }
   

        public override void HandleContextMenuResponse()
        {
            // With no chosen entry, the method does nothing, not even the base handling.
            if (_action == null)
            {
                return;
            }

            // This matches against the localised text that AddAvailableActions adds for hints.
            if (_action.Equals(I18n.Get("TripDetail_ActionSheetEntry_ShowHints")))
            {
                if (_tripEvent.Line != null && "TIER".Equals(_tripEvent.Line.Number))
                {
                    // The method builds a new Line for display, copying the mode fields. It sets
                    // the name to the pattern title rather than reusing the event's own line.
                    Line line = new Line();

                    string titleText = I18n.Get("tier_FullNamePattern");
                    titleText = titleText.Replace("-number-", _tripEvent.LocationText);

                    line.MotType = _tripEvent.Line.MotType;
                    line.MotCode = _tripEvent.Line.MotCode;
                    line.Name = titleText;
                    line.Number = string.Empty.Equals(_tripEvent.Line.Number) ? _tripEvent.Line.Name : _tripEvent.Line.Number;
                    line.DestinationText = _tripEvent.TowardsText;

                    ImageSource image = ImageHelper.GetImageSource("line_tier_107", true);

                    // The notes and reports go to the page together with a fixed TIER icon. The
                    // push is not awaited, so this method returns before navigation finishes.
                    NavigationManager.Instance.PushAsync(new DisruptionLineDetailPage(_tripEvent.Notes, line, _tripEvent.Reports, image), false, false);
                } else
                {
                    base.HandleContextMenuResponse();
                }
            }
            else
            {
                base.HandleContextMenuResponse();
            }
        }

        public override void AddAvailableActions()
        {
            // For an interchange with a fake footwalk, only the map entry can be offered, and only
            // when the location has valid coordinates. Returning here skips every other action.
            if (IsInterchangeWithFakeFootwalk())
            {
                if (_tripEvent.Location != null && _tripEvent.Location.HasValidCoordinates())
                {
                    _availableActions.Add(I18n.Get("TripDetail_ActionSheetEntry_ShowOnMap"));
                }

                return;
            }

            if (ShowCreateReportOption())
            {
                _availableActions.Add(I18n.Get("TripDetail_ActionSheetEntry_CreateReport"));
            }

            bool showShowTicketOption = false;

            // The ticket entry appears only if at least one ticket has a fare above zero. Tickets
            // is iterated without a null check, so it must not be null.
            foreach (Ticket ticket in _tripEvent.Tickets)
            {
                if (ticket.Fare > 0)
                {
                    showShowTicketOption = true;
                    break;
                }
            }

            if (showShowTicketOption)
            {
                _availableActions.Add(I18n.Get("TripDetail_ActionSheetEntry_ShowTickets"));
            }

            // Before a footwalk, hints come from the successor event. The successor is
            // dereferenced without a check, so it must exist for this event type.
            if (_tripEventType.Equals(TripEventVisualizer.TripEventType.BEFORE_FOOTWALK))
            {
                if ((_tripEvent.Successor.Notes != null && _tripEvent.Successor.Notes.Count > 0) || (_tripEvent.Successor.Reports != null && _tripEvent.Successor.Reports.Count > 0))
                {
                    _availableActions.Add(I18n.Get("TripDetail_ActionSheetEntry_ShowHints"));
                }
            }
            else if ((_tripEvent.Notes != null && _tripEvent.Notes.Count > 0) || (_tripEvent.Reports != null && _tripEvent.Reports.Count > 0))
            {
                //hide hints if participant is stadtmobil
                if (!"stadtmobil".Equals(_tripEvent.Line?.Number))
                {
                    _availableActions.Add(I18n.Get("TripDetail_ActionSheetEntry_ShowHints"));
                }
            }

            // When getting off, the map shows the predecessor's location. In every other case it
            // shows the event's own location, each time only if the coordinates are valid.
            if (_tripEvent.CurrentAction.Equals(TripEvent.Action.GETOFF))
            {
                if (_tripEvent.Predecessor?.Location != null && _tripEvent.Predecessor.Location.HasValidCoordinates())
                {
                    _availableActions.Add(I18n.Get("TripDetail_ActionSheetEntry_ShowOnMap"));
                }
            }
            else if (_tripEvent.Location != null && _tripEvent.Location.HasValidCoordinates())
            {
                _availableActions.Add(I18n.Get("TripDetail_ActionSheetEntry_ShowOnMap"));
            }

            // Planning a trip without this line needs trip-page features, a line with an EFA line
            // ID, and an event that is not an IT event. A null blacklist allows every mode.
            if (_enableTripPageFeatures && _tripEvent.Line?.EfaLineID != null && !_tripEvent.IsITEvent)
            {
                //hide calculate without line option if participant is contained in MotBlackList_CalculateWithoutLine
                if (CompanionAppConfig.Instance.TripDetails_MotBlackList_CalculateWithoutLine == null || !CompanionAppConfig.Instance.TripDetails_MotBlackList_CalculateWithoutLine.Contains(_tripEvent.Line.MotTypeOrCode))
                {
                    _availableActions.Add(I18n.Get("TripDetail_ActionSheetEntry_TripWithoutLine"));
                }
            }

            if (AppConfig.Instance.Lines_Section_Enabled && _tripEvent.HasLineInformation() && (_tripEvent.Line.MotTypeOrCode < 97))
            {
                _availableActions.Add(I18n.Get("TripDetail_ActionSheetEntry_ShowLineStopSequence"));
            }

            // Both the constructor flag and the app setting must be on before the shift-earlier
            // and shift-later checks run.
            if (_enableTripPageFeatures && AppConfig.Instance.TripEvents_ShiftTripEnabled)
            {
                if (ShowShiftEarlier())
                {
                    _availableActions.Add(I18n.Get("TripDetail_ActionSheetEntry_ShiftTripEarlier"));
                }

                if (ShowShiftLater())
                {
                    _availableActions.Add(I18n.Get("TripDetail_ActionSheetEntry_ShiftTripLater"));
                }
            }

            if (_tripEvent.Location?.Links != null && _tripEvent.Location.Links.Count > 0)
            {
                string activeEfaKey = ProfileManager.Instance.GetActiveEfaKey();
                string urlPrefix = AppConfig.Instance.EfaConfigs[activeEfaKey].SurroundingMaps_BaseUrl;

                // With no base URL configured for the active profile, no surrounding-map entry is
                // offered.
                if (urlPrefix != null)
                {
                    foreach (Odv.Link link in _tripEvent.Location.Links)
                    {
                        // The first link labelled "SM" wins. Its URL is appended to the prefix and
                        // stored in _surroundingMapUrl, and returning stops the search.
                        if ("SM".Equals(link.Label))
                        {
                            _surroundingMapUrl = urlPrefix + link.Url;
                            _availableActions.Add(I18n.Get("TripDetail_ActionSheetEntry_SurroundingMap"));
                            return;
                        }
                    }
                }
            }
        }
    }
}
