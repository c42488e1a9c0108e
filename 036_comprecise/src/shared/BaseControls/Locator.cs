using System.Windows.Forms;
using System.Drawing;

namespace com.precise.shared.BaseControls
{
    //All locator methods return a locatio to locate a control on a parent.
    //They do not change the actual location of the control.
    public partial class Locator
    {
        public static Point Left(Control addedControl, Point rightPoint, int padding)
        {
            // Returns the point that puts the right edge of addedControl padding pixels left of
            // rightPoint, at the same Y. Example: rightPoint (200, 50), width 80, padding 10 gives
            // (110, 50).
            Point newPoint = new Point(rightPoint.X - addedControl.Width - padding, rightPoint.Y);
            return newPoint;
        }

        public static Point Left(Control addedControl, Control rightControl, int padding)
        {
            return Left(addedControl, rightControl.Location, padding);
        }

        //This method will locate a control to the right of control
        //If prefgerd to the Bottom move below the Locator.Right line
        public static Point Right(Control control, int padding)
        {
            Point newPoint = new Point(control.Location.X + control.Size.Width + padding, control.Location.Y);
            return newPoint;
        }

        public static Point Right(Control control)
        {
            return Right(control, 0);
        }

        public static Point RightAndDown(Control control, int padding, int down)
        {
            Point newPoint = new Point(control.Location.X + control.Size.Width + padding, control.Location.Y + down);
            return newPoint;
        }

        public static Point RightAndUp(Control control, int padding, int up)
        {
            Point newPoint = new Point(control.Location.X + control.Size.Width + padding, control.Location.Y - up);
            return newPoint;
        }

        public static Point RightAndCenter(Control control, Control myself, int padding)
        {
            // Centers myself vertically on control using integer halves, so odd heights can be off
            // by one pixel. Example: heights 30 and 15 give an offset of 15 - 7 = 8.
            Point newPoint = new Point(control.Location.X + control.Size.Width + padding, control.Location.Y + (control.Height/2 - myself.Height/2));
            return newPoint;
        }

        //Attaching a control to the bottom of another
        public static Point Down(Control control, int padding)
        {
            Point newPoint = new Point(control.Location.X, control.Location.Y + control.Size.Height + padding);
            return newPoint;
        }

        public static Point Down(Control control)
        {
            return Down(control, 0);
        }

        // For example, the top right corner is the x from the control on top + the y of the control to the left
        public static Point CornerByLeftAndTop(Control controlToTheLeft, Control controlOnTop)
        {
            Point newPoint = new Point(controlOnTop.Location.X, controlToTheLeft.Location.Y);
            return newPoint;
        }

        //Align the control by the right top corner of 2 other controls, with an optional padding
        public static Point AlignByLeftAndTop(Control controlToTheLeft, bool afterLeft, int leftPadding, Control controlOnTop, bool afterTop, int topPadding)
        {
            // leftPadding is added whether or not afterLeft is set, so with afterLeft false the
            // result is offset from the left control's own X.
            int myX = controlToTheLeft.Location.X + leftPadding;
            if (afterLeft) myX += controlToTheLeft.Width;

            int myY = controlOnTop.Location.Y + topPadding;
            if (afterTop) myY += controlOnTop.Height;

            Point newPoint = new Point(myX, myY);
            return newPoint;
        }

        public static Point AttachToRightByTopAndToBottomByContainer(Control controlOnTop, Control myself, Control container, int paddingFromBottom)
        {
            // X lines up the right edges of myself and controlOnTop. Y measures from the
            // container's height, not its location, so the point is in the container's client
            // coordinates.
            Point newPoint = new Point(controlOnTop.Location.X + controlOnTop.Width - myself.Width, container.Size.Height - paddingFromBottom - myself.Height);
            return newPoint;
        }
        public static Point AttachToLeftByTopAndToBottomByContainer(Control controlOnTop, Control myself, Control container, int paddingFromBottom)
        {
            Point newPoint = new Point(controlOnTop.Location.X, container.Size.Height - paddingFromBottom - myself.Height);
            return newPoint;
        }

        public static Point AttachToRight(Control controlOnRight, int paddingFromRight)
        {
            // Subtracts controlOnRight's own width, not the width of the control being placed, so
            // the result only abuts when both widths match.
            Point newPoint = new Point(controlOnRight.Location.X - controlOnRight.Width - paddingFromRight, controlOnRight.Location.Y);
            return newPoint;
        }

        public static Point Center(Control behind, Control added)
        {
            // Integer division centers added on behind. When added is larger the offsets go
            // negative and added overhangs behind on every side.
            Point newPoint = new Point(behind.Location.X + (behind.Width - added.Width) / 2, behind.Location.Y + (behind.Height - added.Height) / 2);
            return newPoint;
        }

        /// <summary>
        /// Manual start position is required, otherwise Form.Show ignores the Location set here.
        /// The child opens 30 pixels right and down from the parent's screen location.
        /// </summary>
        public static void LocateSubWindow(Control parent, Form child)
        {
            child.StartPosition = FormStartPosition.Manual;
            child.Location = new Point(parent.Location.X + 30, parent.Location.Y + 30);
        }
    }
}
