/*
 * A plain program row: only rightward swipes act, and each one launches the item through the
 * inherited Execute.
 */
using System;
using FingerPoint.Infrastructure.Controls;

namespace FingerPoint.Interface
{
    public class ProgramListItem : LaunchableListItem
    {
        public ProgramListItem(KineticPaneControl parent)
            : base(parent)
        {
            m_AllowLeftClick = true;
            m_AllowRightClick = false;
            SelectedItemLeftClick += KineticListItem_SelectedItemRun;
        }

        private void KineticListItem_SelectedItemRun(object sender, EventArgs e)
        {
            Execute();
        }
    }
}
