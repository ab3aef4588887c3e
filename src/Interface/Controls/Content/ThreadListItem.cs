/*
 * Wraps a process entry as a list item that allows only right clicks. A right click kills that
 * process, then calls SetTab(3) on the MainForm that holds the pane.
 */
using System;
using FingerPoint.Infrastructure.Controls;
using OpenNETCF.ToolHelp;

namespace FingerPoint.Interface
{
    /// <summary>
    /// Running program on the Running tab; sliding it left ends it
    /// </summary>
    public class ThreadListItem : KineticListItem
    {
        /// <summary>
        /// Must be assigned before a right click reaches the handler, because the handler calls
        /// Kill on it.
        /// </summary>
        public ProcessEntry ProcessEntry;

        public ThreadListItem(KineticPaneControl parent)
            : base(parent)
        {
            m_AllowLeftClick = false;
            m_AllowRightClick = true;
            SelectedItemRightClick += KineticListItem_SelectedItemKill;
        }

        private void KineticListItem_SelectedItemKill(object sender, EventArgs e)
        {
            ProcessEntry.Kill();
            // The cast requires the pane's parent to be a MainForm; any other parent throws
            // InvalidCastException.
            MainForm mf = ((MainForm)(this.m_Parent.Parent));
            mf.SetTab(3);
        }
    }
}
