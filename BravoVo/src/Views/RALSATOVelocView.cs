/*
 * Point view that keeps VelocView's layout, since InitLayout only calls the base.
 */
using Com.Mentz.Companion.Efa.Views.Point;

namespace BravoVo.Views
{
    class RALSATOVelocView : VelocView
    {
        protected override void InitLayout()
        {
            base.InitLayout();
        }
    }
}
