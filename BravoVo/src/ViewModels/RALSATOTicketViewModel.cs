/*
 * Ticket list entry that marks purchasable tickets by appending an asterisk to the fare. It shows
 * a localized ticket name, or the raw name cleaned of a fixed suffix.
 */
using System.ComponentModel;
using Com.Mentz.Common.Efa.Basic;
using Com.Mentz.Common.I18n;
using Com.Mentz.Common.ViewModels.Ticketing;

namespace BravoVo.ViewModels
{
    public class RALSATOTicketViewModel : TicketViewModel
    {
        public RALSATOTicketViewModel(Ticket ticket)
            : base(ticket)
        {
        }

        /// <summary>
        /// TicketPrice depends on Purchasable, so a Purchasable change also raises TicketPrice
        /// after the base handling, letting the bound price refresh its asterisk.
        /// </summary>
        protected override void Ticket_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Ticket_PropertyChanged(sender, e);

            if ("Purchasable".Equals(e.PropertyName))
            {
                OnPropertyChanged("TicketPrice");
            }
        }

        public override string TicketPrice
        {
            get
            {
                string price = _ticket.FormattedFare;

                if (_ticket.Purchasable)
                {
                    price += "*";
                }

                return price;
            }
        }

        public override string TicketName
        {
            get
            {
                if (I18n.Has(_ticket.Name))
                {
                    return I18n.Get(_ticket.Name);
                }
                else
                {
                    // Without a translation, the raw name is shown minus the literal "(Jahr)"; for
                    // example "Abo (Jahr)" becomes "Abo " with the space kept.
                    return _ticket.Name.Replace("(Jahr)", "");
                }
            }
        }
    }
}
