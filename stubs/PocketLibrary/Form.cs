// Stand-in for PocketLibrary.Window.Form, the device library's window helpers (ShowWindow, GetWindowText).
// Here they reach the windows of this process through Control.FromHandle.
using System;
using System.Text;
using System.Windows.Forms;

namespace PocketLibrary.Window
{
    public static class Form
    {
        public static void Hide(IntPtr hWnd)
        {
            Control window = Control.FromHandle(hWnd);
            if (window != null)
            {
                window.Hide();
            }
        }

        /// <summary>
        /// Puts the window's caption, at most maxCount - 1 characters, into text and returns its length;
        /// 0 for a window this process doesn't own.
        /// </summary>
        public static int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount)
        {
            Control window = Control.FromHandle(hWnd);
            if (window == null || maxCount < 1)
            {
                return 0;
            }
            string caption = window.Text;
            if (caption.Length > maxCount - 1)
            {
                caption = caption.Substring(0, maxCount - 1);
            }
            text.Append(caption);
            return caption.Length;
        }
    }
}
