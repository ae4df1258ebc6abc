/*
 * Window helpers over user32 for the PIA4 windows and PIA4KESController: bringing a WPF window or
 * any window handle to the front, finding the visible windows whose title contains a text, and
 * reading a window's rectangle without its invisible frame margin.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;

namespace SoltaLio.Pia
{
    public class WinUtilities
    {
        [DllImport("user32.dll")]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern bool BringWindowToTop(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern bool ShowWindow(IntPtr hWnd, Int32 nCmdShow);

        [DllImport("user32.dll")]
        internal static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr processId);

        [DllImport("kernel32.dll")]
        internal static extern uint GetCurrentThreadId();

        [DllImport("user32.dll")]
        internal static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);

        internal delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern bool EnumWindows(EnumWindowsProc enumProc, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);

        [DllImport("user32.dll")]
        internal static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern bool GetWindowRect(HandleRef hWnd, out RECT rect);

        /// <summary>
        /// ShowWindow command that restores a minimised window.
        /// </summary>
        private const int SW_RESTORE = 9;

        /// <summary>
        /// A window rectangle in screen pixels.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// A window that is not shown yet has no handle: it then opens on top of the others and
        /// stops staying on top once drawn. A shown window is brought to the front by its handle.
        /// </summary>
        public static void ActivateWindow(Window window)
        {
            IntPtr handle = new WindowInteropHelper(window).Handle;
            if (handle == IntPtr.Zero)
            {
                window.Topmost = true;
                window.ContentRendered += (sender, e) => window.Topmost = false;
            }
            else
            {
                ActivateWindow(handle);
            }
        }

        /// <summary>
        /// Restores the window when it is minimised and forces it to the foreground.
        /// </summary>
        public static void ActivateWindow(IntPtr hWnd)
        {
            if (IsIconic(hWnd))
            {
                ShowWindow(hWnd, SW_RESTORE);
            }
            ForceForegroundWindow(hWnd);
        }

        /// <summary>
        /// Windows lets only the foreground thread change the foreground window, so this thread's
        /// input is attached to that thread's while the window is brought forward.
        /// </summary>
        public static void ForceForegroundWindow(IntPtr hWnd)
        {
            uint foregroundThread = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
            uint currentThread = GetCurrentThreadId();
            bool attached = foregroundThread != currentThread && AttachThreadInput(foregroundThread, currentThread, true);
            BringWindowToTop(hWnd);
            SetForegroundWindow(hWnd);
            if (attached)
            {
                AttachThreadInput(foregroundThread, currentThread, false);
            }
        }

        /// <summary>
        /// The visible top-level windows whose title contains titleText (case-sensitive), in the
        /// order EnumWindows gives them, topmost first.
        /// </summary>
        public static IEnumerable<IntPtr> FindWindowsWithText(string titleText)
        {
            List<IntPtr> windows = new List<IntPtr>();
            EnumWindows(delegate (IntPtr hWnd, IntPtr lParam)
            {
                StringBuilder title = new StringBuilder(GetWindowTextLength(hWnd) + 1);
                GetWindowText(hWnd, title, title.Capacity);
                if (IsWindowVisible(hWnd) && title.ToString().Contains(titleText))
                {
                    windows.Add(hWnd);
                }
                return true;
            }, IntPtr.Zero);
            return windows;
        }

        /// <summary>
        /// The window's rectangle, each side moved inwards by the invisible frame margin
        /// (PIA4Constants.MARGIN_RECT_CORRECTION_X and _Y). False when the rectangle cannot be read.
        /// </summary>
        public static bool GetWindowRectAdjusted(HandleRef hWnd, out RECT rect)
        {
            bool found = GetWindowRect(hWnd, out rect);
            rect.Left += PIA4Constants.MARGIN_RECT_CORRECTION_X;
            rect.Right -= PIA4Constants.MARGIN_RECT_CORRECTION_X;
            rect.Top += PIA4Constants.MARGIN_RECT_CORRECTION_Y;
            rect.Bottom -= PIA4Constants.MARGIN_RECT_CORRECTION_Y;
            return found;
        }
    }
}
