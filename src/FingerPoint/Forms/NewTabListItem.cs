/*
 * A pane list item that reacts only to left clicks; a left click switches the owning MainForm to
 * tab 5.
 */
using System.Windows.Forms;
using FingerPoint.Infrastructure.Controls;

namespace FingerPoint.Interface
{
    public class NewTabListItem : KineticListItem
    {
        public NewTabListItem(KineticPaneControl parent)
            : base(parent)
        {
            m_AllowLeftClick = true;
            m_AllowRightClick = false;
            SelectedItemLeftClick += new System.EventHandler(KineticListItem_SelectedItemRun);
        }

        private void KineticListItem_SelectedItemRun(object sender, System.EventArgs e)
        {
            // The pane control must sit directly on a MainForm, otherwise this cast throws
            // InvalidCastException.
            MainForm mf = ((MainForm)(this.m_Parent.Parent));
            mf.SetTab(5);
        }
    }
}
