using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace JalroTor.Tests.UI
{
    /// <summary>
    /// What a user does on the screen, done on the UI's thread: open windows, clicks on menu items and skinned buttons.
    /// </summary>
    public static class Screen
    {
        /// <summary>
        /// Waits for an open window of a type (the main window, a dialog).
        /// </summary>
        public static T WaitFor<T>() where T : Form
        {
            for (int i = 0; i < 400; i++)
            {
                T form = Find<T>();
                if (form != null)
                    return form;
                Thread.Sleep(50);
            }
            throw new Xunit.Sdk.XunitException("no " + typeof(T).Name + " opened");
        }

        public static T Find<T>() where T : Form
        {
            foreach (Form form in Application.OpenForms)
                if (form is T && form.Visible)
                    return (T)form;
            return null;
        }

        public static void On(Control control, Action action)
        {
            control.Invoke((MethodInvoker)delegate { action(); });
        }

        public static TResult On<TResult>(Control control, Func<TResult> read)
        {
            return (TResult)control.Invoke(read);
        }

        /// <summary>
        /// Clicks a menu item (Menu › Item) without waiting: a dialog it opens runs its own loop.
        /// </summary>
        public static void Menu(MainForm form, string menu, string item)
        {
            form.BeginInvoke((MethodInvoker)delegate
            {
                ((ToolStripMenuItem)form.MainMenuStrip.Items[menu]).DropDownItems[item].PerformClick();
            });
        }

        /// <summary>
        /// A left click on a skinned control (its mouse down and up), at x, y in it, without waiting.
        /// </summary>
        public static void Click(Control control, int x = 1, int y = 1)
        {
            control.BeginInvoke((MethodInvoker)delegate
            {
                MouseEventArgs args = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
                Raise(control, "OnMouseDown", args);
                Raise(control, "OnMouseUp", args);
            });
        }

        /// <summary>
        /// A click at a point of a control as a user makes it, without waiting (the point is read on the UI's thread).
        /// </summary>
        public static void ClickAt(Control control, Func<Point> at, MouseButtons button = MouseButtons.Left)
        {
            control.BeginInvoke((MethodInvoker)delegate { Press(control, at(), button); });
        }

        /// <summary>
        /// A click at a point of a control, on the UI's thread: the visible control on top at that point of the window
        /// takes it, through its window messages (the button's down and up).
        /// </summary>
        public static void Press(Control control, Point at, MouseButtons button = MouseButtons.Left)
        {
            Point point = control.PointToScreen(at);
            // the pointer goes there first, as a user's mouse does: a control shown again under the pointer is entered
            // (left in the screen's middle, it entered the Mobile tab's PC list, which took the focus from the phone's side)
            Cursor.Position = point;
            Control target = control.FindForm();
            for (Control child; (child = target.GetChildAtPoint(target.PointToClient(point), GetChildAtPointSkip.Invisible)) != null; )
                target = child;
            point = target.PointToClient(point);
            IntPtr position = (IntPtr)((point.Y << 16) | (point.X & 0xFFFF));
            int down = button == MouseButtons.Left ? 0x0201 : 0x0204; // WM_LBUTTONDOWN, WM_RBUTTONDOWN
            Message message = Message.Create(target.Handle, down, (IntPtr)(button == MouseButtons.Left ? 1 : 2), position);
            target.WindowTarget.OnMessage(ref message);
            message = Message.Create(target.Handle, down + 1, IntPtr.Zero, position);
            target.WindowTarget.OnMessage(ref message);
        }

        private static void Raise(Control control, string handler, MouseEventArgs args)
        {
            control.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                   .Invoke(control, new object[] { args });
        }

        /// <summary>
        /// The first control of a type inside a control, depth first.
        /// </summary>
        public static T Child<T>(Control parent, Func<T, bool> match = null) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T && (match == null || match((T)child)))
                    return (T)child;
                T found = Child(child, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Waits until a dialog has closed and its ShowDialog has returned, so that the code that showed it has gone on.
        /// Under Mono a dialog hides while its modal loop is still ending, and what the UI's thread runs in that gap (a
        /// click, a close of the main window) runs inside that loop; ShowDialog destroys the dialog's window after it.
        /// </summary>
        public static void Closed(Control form, Form dialog)
        {
            Until(form, () => !dialog.IsHandleCreated, "the " + dialog.GetType().Name + " closed");
        }

        /// <summary>
        /// Waits until a condition read on the UI's thread holds.
        /// </summary>
        public static void Until(Control control, Func<bool> condition, string what)
        {
            for (int i = 0; i < 400; i++)
            {
                if (On(control, condition))
                    return;
                Thread.Sleep(50);
            }
            throw new Xunit.Sdk.XunitException("not seen: " + what);
        }
    }
}
