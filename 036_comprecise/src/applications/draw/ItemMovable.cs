/*
 * Adds mouse dragging to items. Pressing on a picture registered as a drag handle records the
 * cursor and item origin and starts a 50 ms timer. Each tick moves the item by the cursor's
 * offset, and a global mouse-up ends the drag. MoveStartEvent, MoveProgressEvent and
 * MoveCompleteEvent report each phase, and nothing is wired in draw-only mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using com.precise.shared.BaseControls;

namespace com.precise.applications.draw
{
    public abstract class ItemMovable : Item
    {

        public event ItemEventDelegate MoveStartEvent;
        public event ItemEventDelegate MoveProgressEvent;
        public event ItemEventDelegate MoveCompleteEvent;

        private Timer m_timer;
        private bool m_isMove = false;
        private Point m_moveCursorStart;
        private Point m_moveItemStart;

        public ItemMovable(System.Drawing.Point location, DragAndDrop container)
            : base(location, container)
        {

            // The timer exists only outside draw-only mode; ImageAdd returns before wiring
            // MouseDown in that mode, so Start is never called on a missing timer.
            if (!ContainerGet().IsDrawOnlyMode())
            {
                m_timer = new Timer();
                m_timer.Interval = 50;
                m_timer.Tick += new System.EventHandler(Move);
            }
        }

        public PreciseTransparentPicture ImageAdd(Bitmap image, Point location, bool bringToFront, bool moveItem, string debugName)
        {

            PreciseTransparentPicture picture = ImageAdd(image, location, bringToFront, debugName);

            if (ContainerGet().IsDrawOnlyMode())
            {
                return picture;
            }

            if (moveItem)
            {
                if (!ContainerGet().ConnectionModeEnabled())
                {
                    picture.MouseDown += new MouseEventHandler(MouseDown);
                    // Mouse-up comes from a global handler, so releasing outside the picture still
                    // ends the drag. Each handle picture adds another subscription, and StopMove's
                    // guard turns the extra calls into no-ops.
                    GlobalMouseHandler.getInstance().OnMouseUp += new GlobalMouseHandler.MouseUpEventDelegate(MouseUp);
                }
            }

            return picture;
        }

        private void Move(object sender, System.EventArgs e)
        {
            if (!m_isMove)
            {
                return;
            }

            Point curPos = ContainerGet().PointToClient(Cursor.Position);

            int xOffset = curPos.X - m_moveCursorStart.X;
            int yOffset = curPos.Y - m_moveCursorStart.Y;

            // For example, cursor start (200, 100), current cursor (215, 96) and item start (50,
            // 40) give (65, 36).
            Point Location = new Point(m_moveItemStart.X + xOffset, m_moveItemStart.Y + yOffset);
            if (Location.Equals(ItemLocation))
            {
                //no move
                return;
            }

            // A position that would put any picture outside the container is skipped rather than
            // clamped, so the item stays at its last valid place.
            bool isOutOfContainer = ImagesUpdateLocationCheck(Location);
            if (isOutOfContainer)
            {
                return;
            }

            ItemLocation = Location;

            ImagesUpdateLocation();

            if (MoveProgressEvent != null)
            {
                MoveProgressEvent(this);
            }
        }

        private void MouseDown(object sender, MouseEventArgs e)
        {
            m_isMove = true;
            m_moveCursorStart = ContainerGet().PointToClient(Cursor.Position);
            m_moveItemStart = ItemLocation;
            m_timer.Start();

            if (MoveStartEvent != null)
            {
                MoveStartEvent(this);
            }
        }

        private void MouseUp()
        {
            StopMove();
        }

        public void StopMove()
        {
            // Mouse-ups outside a drag do nothing and raise no event.
            if (!m_isMove)
            {
                return;
            }

            m_isMove = false;
            m_timer.Stop();

            if (MoveCompleteEvent != null)
            {
                MoveCompleteEvent(this);
            }
        }

        protected bool MoveModeEnabled()
        {
            return m_isMove;
        }
    }
}
