/*
 * Checks that a synthetic mouse click on a second text box focuses that box, even when the click
 * lands at the same spot as a click on the first box just before. The form runs on its own thread
 * under Application.Run, while the test thread opens its own X display connection and uses Click
 * to send button events straight to the boxes' windows through libX11.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// PreciseTextBox under Mono's X11 driver, clicked through X button events as the X server sends them for a mouse.
    /// </summary>
    public class TextBoxTests
    {
        [Fact]
        public void AClickAtTheSpotOfTheClickBeforeOnAnotherBoxFocusesTheBoxClicked()
        {
            // The form is built and run on a thread of its own, and the test waits up to 30
            // seconds for its Shown event before clicking.
            Form form = null;
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                form = new Form();
                for (int i = 0; i < 2; i++)
                    form.Controls.Add(new PreciseTextBox { Location = new Point(10, 10 + 30 * i), Width = 200 });
                form.Shown += delegate { shown.Set(); };
                Application.Run(form);
            });
            thread.Start();
            Assert.True(shown.WaitOne(30000));
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            TextBox second = null;
            // The same spot in each box, 100 ms apart: the driver takes the second click for a double click.
            foreach (PreciseTextBox box in Installer.On(form, () => form.Controls))
            {
                second = box.GetOriginalTextbox();
                Click(display, Installer.On(form, () => second.Handle), 20, 8, (uint)Environment.TickCount);
                Thread.Sleep(100);
            }
            bool focused = false;
            // Focus is polled up to 50 times, 100 ms apart, about five seconds in all.
            for (int i = 0; i < 50 && !focused; i++, Thread.Sleep(100))
                focused = Installer.On(form, () => second.Focused);
            // The display and the form are closed before the assertion, so a failed check still
            // ends the form's thread.
            XCloseDisplay(display);
            Installer.On(form, () => { form.Close(); return true; });
            thread.Join(5000);
            Assert.True(focused);
        }

        /// <summary>A press and release of the left button at x, y of the window, sent to its innermost window there.</summary>
        private static void Click(IntPtr display, IntPtr window, int x, int y, uint time)
        {
            IntPtr child;
            int cx, cy;
            // Translating from a window to itself reports the child window under x, y; each pass
            // moves x, y into that child's coordinates and descends, until no child is left.
            while (XTranslateCoordinates(display, window, window, x, y, out cx, out cy, out child) && child != IntPtr.Zero)
            {
                XTranslateCoordinates(display, window, child, x, y, out x, out y, out child);
                window = child;
            }
            // 192 bytes is the size of an XEvent on a 64-bit system, and the offsets written below
            // are those of XButtonEvent there: type, window, root, time, x, y, state, button and
            // same_screen.
            IntPtr xevent = Marshal.AllocHGlobal(192);
            foreach (int type in new[] { 4, 5 }) // ButtonPress, ButtonRelease
            {
                for (int i = 0; i < 192; i += 4) Marshal.WriteInt32(xevent, i, 0);
                Marshal.WriteInt32(xevent, 0, type);
                Marshal.WriteIntPtr(xevent, 32, window);
                Marshal.WriteIntPtr(xevent, 40, XDefaultRootWindow(display));
                // The press gets time + 4 and the release time + 5, so the release comes one
                // millisecond after the press.
                Marshal.WriteInt64(xevent, 56, time + type);
                Marshal.WriteInt32(xevent, 64, x);
                Marshal.WriteInt32(xevent, 68, y);
                Marshal.WriteInt32(xevent, 80, type == 5 ? 0x100 : 0); // Button1Mask while released
                Marshal.WriteInt32(xevent, 84, 1);
                Marshal.WriteInt32(xevent, 88, 1);
                // The event mask is ButtonPressMask (4) for the press and ButtonReleaseMask (8)
                // for the release.
                XSendEvent(display, window, false, type == 4 ? 4 : 8, xevent);
            }
            // Flushing sends both events before the buffer is freed.
            XFlush(display);
            Marshal.FreeHGlobal(xevent);
        }

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11.so.6")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")]
        private static extern bool XTranslateCoordinates(IntPtr display, IntPtr from, IntPtr to, int x, int y, out int toX, out int toY, out IntPtr child);
        [DllImport("libX11.so.6")]
        private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, long mask, IntPtr xevent);
        [DllImport("libX11.so.6")]
        private static extern int XFlush(IntPtr display);
    }
}
