/*
 * Turns raw mouse-down and mouse-up pairs into click and double-click flags for subclasses, timed
 * with Environment.TickCount. OnMouseDown stamps the press time. OnMouseUp measures the release
 * against that press and against the previous quick release, and it does so before the base
 * handler runs. As a result, MouseUp handlers and subclass code can read IsClicked and
 * IsDoubleClicked for the press that just finished.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FingerPoint.Infrastructure.Controls
{
    public class ClickableControl : Control
    {
        private IContainer components;

        private int m_ClickStart = 0;

        /// <summary>
        /// Release time of the previous quick click, or 0 when the last release was too slow;
        /// CheckIfDoubleClicked treats 0 as no first click to pair with.
        /// </summary>
        private int m_FirstClickTime = 0;

        private bool m_Clicked = false;

        private bool m_DoubleClicked = false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.ResetClick();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.CheckClickes();
            // The flags are updated before the base class raises MouseUp, so handlers see the
            // result for this press.
            base.OnMouseUp(e);
        }

        protected bool IsClicked()
        {
            return this.m_Clicked;
        }

        protected bool IsDoubleClicked()
        {
            return this.m_DoubleClicked;
        }

        private void CheckIfClicked(int UpClickTime)
        {
            // A press shorter than 200 ticks counts as a click. For example, down at 1000 and up
            // at 1150 gives 150, so it is clicked, and 1150 is kept for pairing.
            this.m_Clicked = (UpClickTime - this.m_ClickStart) < 200;
            this.m_FirstClickTime = this.m_Clicked ? UpClickTime : 0;
        }

        private void CheckIfDoubleClicked(int UpClickTime)
        {
            // Continuing the example, a second release at 1400 gives 1400 - 1150 = 250, which is
            // under 340, so it is a double click.
            if ((this.m_FirstClickTime != 0) && ((UpClickTime - this.m_FirstClickTime) < 340))
            {
                this.m_DoubleClicked = true;
                this.m_FirstClickTime = 0;
                return;
            }
            this.m_DoubleClicked = false;
        }

        private void ResetClick()
        {
            this.m_Clicked = false;
            this.m_ClickStart = Environment.TickCount;
        }

        private void CheckClickes()
        {
            int upClickTime = Environment.TickCount;

            // The double-click check must run first, because it reads the previous click time
            // before CheckIfClicked overwrites it with this release.
            this.CheckIfDoubleClicked(upClickTime);
            this.CheckIfClicked(upClickTime);
        }
    }
}
