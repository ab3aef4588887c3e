using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using FingerPoint.Infrastructure.Controls;
using FingerPoint.Interface;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FingerPoint.Tests
{
    /// <summary>
    /// Runs every test on one UI thread, as the program runs, and drives the pane as a finger would.
    /// </summary>
    internal static class Ui
    {
        private static readonly BlockingCollection<Action> s_Work = new BlockingCollection<Action>();

        static Ui()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action work in s_Work.GetConsumingEnumerable())
                {
                    work();
                }
            });
            // The consuming loop never ends, so a background thread lets the test process exit.
            thread.IsBackground = true;
            // WinForms controls need a single-threaded apartment, and every form must be created
            // and used on the one thread that owns it.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action test)
        {
            Exception error = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                s_Work.Add(() =>
                {
                    try
                    {
                        test();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    // Signalled after the catch, so the caller always wakes, even when the test
                    // fails.
                    done.Set();
                });
                done.WaitOne();
            }
            if (error != null)
            {
                // Rethrows on the caller's thread with the original stack trace, so the test
                // runner reports the real failure.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// Starts FingerPoint as Program.Main does, hands its form and pane to the test and closes it after.
        /// </summary>
        public static void RunWithForm(Action<MainForm, KineticPaneControl> test)
        {
            Run(() =>
            {
                MainForm form = new MainForm();
                try
                {
                    // Gives the new form time to load, start its timers and paint before the test
                    // touches it.
                    Pump(1500);
                    test(form, (KineticPaneControl)form.Controls[0]);
                }
                finally
                {
                    form.Dispose();
                }
            });
        }

        /// <summary>
        /// Lets timers and paints run for the given time.
        /// </summary>
        public static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public static void Mouse(Control control, string handler, int x, int y)
        {
            // These handlers are protected, so reflection calls them directly instead of going
            // through window messages.
            MethodInfo method = typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance);
            method.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        /// <summary>
        /// Presses at (x, y), moves to (toX, toY) in steps and lifts the finger.
        /// </summary>
        public static void Drag(Control control, int x, int y, int toX, int toY)
        {
            Mouse(control, "OnMouseDown", x, y);
            for (int step = 1; step <= 10; step++)
            {
                Thread.Sleep(2);
                // Integer steps from 10 to 310 pass 40, 70, …, 310, so the last move lands exactly
                // on the target.
                Mouse(control, "OnMouseMove", x + (toX - x) * step / 10, y + (toY - y) * step / 10);
            }
            Mouse(control, "OnMouseUp", toX, toY);
        }

        /// <summary>
        /// Slides the item right past half the pane's width, as a finger starts it.
        /// </summary>
        public static void SlideRight(KineticPaneControl pane, KineticListItem item)
        {
            // Converts the item's list position to pane coordinates and aims at its middle: Y 200,
            // offset 50 and height 40 give 170.
            int y = item.Y - YOffset(pane) + item.Height / 2;
            Drag(pane, 10, y, 10 + pane.Width * 3 / 4, y);
        }

        public static int YOffset(KineticPaneControl pane)
        {
            return (int)typeof(KineticPaneControl).GetField("m_yOffset", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pane);
        }

        public static Bitmap Screenshot(Control control)
        {
            // The caller owns the bitmap and must dispose it.
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
            return bitmap;
        }
    }
}
