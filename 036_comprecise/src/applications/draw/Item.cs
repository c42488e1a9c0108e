/*
 * Base class for items placed on a DragAndDrop container. An item owns a list of picture controls,
 * and each is stored with an offset from the shared ItemLocation. Subclasses create pictures
 * through ImageAdd. ContainerAdd then puts them on the container and positions them,
 * ContainerRemove takes them off, and ImagesClear also forgets them so they can be rebuilt. A
 * mouse-down on any picture is reported through ItemMouseDown unless the container is in draw-only
 * mode, and ImagesUpdateLocationCheck lets callers test a new origin before changing ItemLocation.
 */
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics.CodeAnalysis;

using com.precise.shared.BaseControls;

namespace com.precise.applications.draw
{
    [SuppressMessage("Microsoft.Performance", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public abstract class Item
    {
        public const string IMAGE_X = "draw_x";

        public delegate void ItemEventDelegate(Item source);
        private event ItemEventDelegate itemMouseDownEvent;
        public event ItemEventDelegate ItemMouseDown 
        {
            add
            {
                itemMouseDownEvent += value;
            }
            remove
            {
                itemMouseDownEvent -= value;
            }
        }

        /// <summary>
        /// Holds ImageData entries in insertion order. ImagesUpdateLocation raises or lowers
        /// pictures in this same order, so among pictures with BringToFront set, the last one added
        /// ends on top.
        /// </summary>
        private ArrayList m_imagesData = new ArrayList();
        /// <summary>
        /// Top-left origin shared by all of this item's pictures; each picture sits at this point
        /// plus its own stored offset.
        /// </summary>
        public Point ItemLocation;
        private DragAndDrop m_container;

        public Item(System.Drawing.Point location, DragAndDrop container)
        {
            m_container = container;
            ItemLocation = location;
        }

        #region abstract members

        public abstract XmlNode toXml(XmlDocument document);

        public abstract void Deselect();

        public abstract bool DeleteIfSelected();

        #endregion

        #region images

        /// <summary>
        /// Creates a picture sized to the bitmap and records it with its offset, but does not put
        /// it on the container; ContainerAdd does that. The picture is returned so callers can
        /// attach their own handlers.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public PreciseTransparentPicture ImageAdd(Bitmap image, Point location, bool bringToFront, string debugName)
        {
            PreciseTransparentPicture picture = new PreciseTransparentPicture(debugName);
            picture.Image = image;
            picture.Size = image.Size;

            ImageData data = new ImageData();
            data.BringToFront = bringToFront;
            data.Image = picture;
            data.Location = location;
            data.DebugName = debugName;
            m_imagesData.Add(data);

            // In draw-only mode pictures do not forward mouse-down, so ItemMouseDown never fires
            // for them.
            if (!ContainerGet().IsDrawOnlyMode())
            {
                picture.MouseDown += new MouseEventHandler(picture_MouseDown);
            }

            return picture;
        }

        private void picture_MouseDown(object sender, MouseEventArgs e)
        {
            if (itemMouseDownEvent != null)
            {
                itemMouseDownEvent(this);
            }
        }

        /// <summary>
        /// Removal must come before Clear, because once the list is emptied the pictures can no
        /// longer be found to take them off the container.
        /// </summary>
        public void ImagesClear()
        {
            ContainerRemove();
            m_imagesData.Clear();
        }

        public void ContainerAdd()
        {
            for (int i = 0; i < m_imagesData.Count; i++)
            {
                ImageData data = (ImageData)m_imagesData[i];
                m_container.Controls.Add(data.Image);
            }
            // Positions and z-order are set only after all pictures are on the container, because
            // BringToFront and SendToBack act on a control's place among its parent's controls.
            ImagesUpdateLocation();
        }

        public void ContainerRemove()
        {
            for (int i = 0; i < m_imagesData.Count; i++)
            {
                ImageData data = (ImageData)m_imagesData[i];
                m_container.Controls.Remove(data.Image);
            }
        }

        public void ImagesUpdateLocation()
        {
            for (int i = 0; i < m_imagesData.Count; i++)
            {
                ImageData data = (ImageData)m_imagesData[i];

                // For example, ItemLocation (100, 50) with offset (10, 13) puts the picture at
                // (110, 63).
                System.Drawing.Point Loc = new System.Drawing.Point(ItemLocation.X + data.Location.X, ItemLocation.Y + data.Location.Y);
                data.Image.Location = Loc;

                if (data.BringToFront)
                {
                    data.Image.BringToFront();
                }
                else
                {
                    data.Image.SendToBack();
                }
            }
        }

        /// <summary>
        /// Tests a candidate origin without moving anything. Returns true if any picture at that
        /// origin would leave the container and false when there are no pictures; after the first
        /// hit the remaining checks are skipped.
        /// </summary>
        public bool ImagesUpdateLocationCheck(System.Drawing.Point CheckOnlyItemLocation)
        {

            bool isOutOfContainer = false;

            for (int i = 0; i < m_imagesData.Count; i++)
            {
                ImageData data = (ImageData)m_imagesData[i];

                System.Drawing.Point Loc = new System.Drawing.Point(CheckOnlyItemLocation.X + data.Location.X, CheckOnlyItemLocation.Y + data.Location.Y);

                if (!isOutOfContainer)
                {
                    isOutOfContainer = IsOutOfContainer(Loc, data.Image.Size);
                }
            }

            return isOutOfContainer;
        }

        /// <summary>
        /// Edges may touch the container bounds: with container width 400, X 370 plus picture width
        /// 30 gives 400, which counts as inside, while X 371 is outside.
        /// </summary>
        private bool IsOutOfContainer(Point location, Size size)
        {

            if (location.X < 0)
                return true;

            if (location.X + size.Width > m_container.Width)
                return true;

            if (location.Y < 0)
                return true;

            if (location.Y + size.Height > m_container.Height)
                return true;

            return false;
        }

        #endregion

        public DragAndDrop ContainerGet()
        {
            return m_container;
        }

        /// <summary>
        /// Takes the pictures off the container before the container drops the item, so no picture
        /// is left on screen.
        /// </summary>
        public void DeleteMe()
        {
            ContainerRemove();
            ContainerGet().RemoveItem(this);
        }

        /// <summary>
        /// A new delegate is built for both subscribe and unsubscribe; removal still matches
        /// because delegates compare equal by target and method.
        /// </summary>
        public virtual void HandleEvents(bool add)
        {
            if (add)
            {
                ContainerGet().ItemMouseDownEvent += new ItemEventDelegate(AnyItem_ItemMouseDownEvent);
            }
            else
            {
                ContainerGet().ItemMouseDownEvent -= new ItemEventDelegate(AnyItem_ItemMouseDownEvent);
            }
        }

        protected virtual void AnyItem_ItemMouseDownEvent(Item source)
        {
        }

        public virtual void ContainerClick()
        {

        }

        public virtual void UpdateItemStatus()
        { 
            //to be overridden
        }
    }
}
