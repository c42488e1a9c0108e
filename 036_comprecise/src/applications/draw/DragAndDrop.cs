/*
 * Hosts a panel of diagram items (apptiers and the arrows connecting them), keeps them in one
 * list, and relays clicks, keys and changes between the items and its StepCustomize owner. A null
 * owner puts the panel in draw-only mode, where no click, key or item mouse-down handlers are
 * hooked up. Adding a connection is a small state machine. ConnectionAdd turns the mode on, the
 * first ConnectionHandle creates a pending arrow from an apptier, and the second one connects it
 * and ends the mode. Escape or any other owner click cancels it. The diagram can be saved with
 * toXml or rebuilt from XML.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.BaseControls;
using System.Drawing;
using System.Resources;
using com.precise.applications.steps;
using com.precise.applications.map;

namespace com.precise.applications.draw
{
    public class DragAndDrop : PrecisePanel // apptiers and connections
    {
        /// <summary>
        /// Panel sizes picked by the constructor's big flag; AddApptier also uses the panel Size to
        /// turn percent coordinates into positions.
        /// </summary>
        public const int ITEM_HEIGHT_BIG = 383;
        public const int ITEM_WIDTH_BIG = 774;

        public const int ITEM_HEIGHT_SMALL = 222;
        public const int ITEM_WIDTH_SMALL = 506;

        public delegate void SomethingHappenedDelegate();
        public delegate void ApptierClickDelegate(string apptierName);

        public event SomethingHappenedDelegate ItemsChangedEvent;
        public event SomethingHappenedDelegate GeneralClickEvent;
        public event Item.ItemEventDelegate ItemMouseDownEvent;
        public event ApptierClickDelegate ApptierClickEvent;

        /// <summary>
        /// Items stay in insertion order, and that order decides which apptier wins a hit test and
        /// which selected item Delete removes first.
        /// </summary>
        private LinkedList<Item> m_items = new LinkedList<Item>();

        StepCustomize m_owner;
        ItemArrow m_addingConnection; // null when not adding/connecting
        /// <summary>
        /// True from ConnectionAdd until ConnectionStop, whether or not an arrow is pending.
        /// </summary>
        bool m_connectionMode;

        bool m_enableApptierClick;

        /// <summary>
        /// Handlers go on the owner's main form and owner, so the panel subscribes only when an
        /// owner exists.
        /// </summary>
        public DragAndDrop(StepCustomize owner, bool big, bool enableApptierClick)
        {
            m_owner = owner;
            m_connectionMode = false;
            m_enableApptierClick = enableApptierClick;
            BorderStyle = BorderStyle.None;
            if (big)
            {
                Size = new System.Drawing.Size(ITEM_WIDTH_BIG, ITEM_HEIGHT_BIG);
                BackColor = Color.FromArgb(243, 243, 243);
            }
            else
            {
                Size = new System.Drawing.Size(ITEM_WIDTH_SMALL , ITEM_HEIGHT_SMALL);
                BackColor = Color.FromArgb(242, 244, 250);
            }

            if (IsDrawOnlyMode() == false)
            {
                Click += new System.EventHandler(DragAndDrop_Click);
                m_owner.GetMainForm().ProcessCmdKeyEvent += new com.precise.shared.BaseControls.PreciseForm.ProcessCmdKeyDelegate(m_owner_ProcessCmdKeyEvent);
                m_owner.GeneralClickEvent += new StepCustomize.GeneralClickDelegate(owner_GeneralClickEvent);
            }
        }

        public bool IsEnableApptierClick()
        {
            return m_enableApptierClick;
        }

        public bool IsDrawOnlyMode()
        {
            if (m_owner == null)
                return true;
            return false;
        }

        /// <summary>
        /// Listeners hear the click first. A click on the owner's connect button is then exempt
        /// from cancelling, so pressing the button does not undo the toggle it starts.
        /// </summary>
        private void owner_GeneralClickEvent(object sender)
        {
            if (GeneralClickEvent != null)
                GeneralClickEvent();

            if (sender == (object)m_owner.m_btnConnect)
            {
                // do nothing
            }
            else
                ConnectionCancelIfRequired();
        }

        public StepCustomize GetOwner()
        {
            return m_owner;
        }

        /// <summary>
        /// Returning true marks the key as consumed. Escape is always consumed, while Delete is
        /// consumed only if an item was actually deleted.
        /// </summary>
        private bool m_owner_ProcessCmdKeyEvent(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                ConnectionCancelIfRequired();
                DeselectAll();
                // Escape also ends any drag in progress on movable items.
                StepMoveAll();
                return true;
            }
            else if (keyData == Keys.Delete)
            {
                return DeleteIfSelected();
            }

            return false;
        }

        /// <summary>
        /// Stops at the first item that reports a deletion, so at most one item is removed per
        /// call.
        /// </summary>
        public bool DeleteIfSelected() // returns whether something was deleted
        {
            foreach (Item item in m_items)
            {
                if (item.DeleteIfSelected())
                    return true;
            }
            return false;
        }

        public void DeselectAll()
        {
            foreach (Item item in m_items)
            {
                item.Deselect();
            }
        }

        public void StepMoveAll()
        {
            foreach (Item item in m_items)
            {
                if (item is ItemMovable)
                {
                    ItemMovable itemMovable = (ItemMovable)item;
                    itemMovable.StopMove();
                }
            }
        }

        public void ConnectionCancelIfRequired()
        {
            if (m_connectionMode)
            {
                ConnectionCancel();
            }
        }

        /// <summary>
        /// A fresh XmlDocument owns the result, but the element is never appended to it, so the
        /// caller gets a detached node whose children follow list order.
        /// </summary>
        public XmlNode toXml()
        {
            XmlDocument xmlDoc = new XmlDocument();

            XmlNode userInfo = xmlDoc.CreateElement("application");

            foreach (Item item in m_items)
            {
                userInfo.AppendChild(item.toXml(xmlDoc));
            }

            return userInfo;
        }
        /// <summary>
        /// A click on the empty panel is passed on to every item.
        /// </summary>
        private void DragAndDrop_Click(object sender, System.EventArgs e)
        {
            foreach (Item item in m_items)
            {
                item.ContainerClick();
            }
        }

        public void ItemsChangedNotify()
        {
            if (ItemsChangedEvent != null)
            {
                ItemsChangedEvent();
            }
        }

        public void AddItem(Item item)
        {
            // The item is listed before ContainerAdd runs, and it gets no mouse-down handler in
            // draw-only mode.
            m_items.AddLast(item);
            item.ContainerAdd();
            if (IsDrawOnlyMode())
            {
                // user can't click these items
            }
            else
                item.ItemMouseDown += new Item.ItemEventDelegate(ItemMouseDown);
        }

        public void RemoveItem(Item item)
        {
            // Listeners are notified before the removal, while the item is still in the list.
            ItemsChangedNotify();
            m_items.Remove(item);
            item.ContainerRemove();
        }

        private void ItemMouseDown(Item source)
        {
            ItemsChangedNotify();

            if (ItemMouseDownEvent != null)
            {
                ItemMouseDownEvent(source);
            }
        }

        /// <summary>
        /// The apptier is built at the origin and added to the list. Only then does it get its real
        /// position, from x and y taken as percentages of the panel Size, after which its images
        /// are moved to match.
        /// </summary>
        public ItemApptier AddApptier(string technologyCode, string id, string name, bool isRenameEnabled, bool isDeleteEnabled, string apptierImage, int x, int y)
        {
            ItemsChangedNotify();

            ItemApptier itemApptier = new ItemApptier(this, new System.Drawing.Point(0, 0), technologyCode, id, name, isRenameEnabled, isDeleteEnabled, apptierImage);
            AddItem(itemApptier);
            itemApptier.ItemLocation = ApptiersMap.GetLocationByPercent(new System.Drawing.Point(x, y), Size);
            itemApptier.ImagesUpdateLocation();
            return itemApptier;
        }

        #region CONNECTIONS MODE

        public bool ConnectionModeEnabled()
        {
            return m_connectionMode;
        }

        // start/stop the process of adding a connection; aka Connection toggle
        public void ConnectionAdd()
        {
            if (m_connectionMode)
            {
                ConnectionCancelIfRequired();
            }
            else
            {
                m_connectionMode = true;
                m_owner.UpdateConnectionMode(true);
                UpdateItemsStatus();
            }
        }
        private void UpdateItemsStatus()
        {
            foreach (Item item in m_items)
            {
                item.UpdateItemStatus();
            }
        }

        /// <summary>
        /// Clicks that land on no apptier are ignored.
        /// </summary>
        public void ConnectionHandleByPoint(Point mouseLocation)
        {
            ItemApptier itemApptier = GetItemAtPoint(mouseLocation);
            if (itemApptier == null)
                return;
            ConnectionHandle(itemApptier);
        }

        /// <summary>
        /// When apptiers overlap, the first one in list order that contains the point is returned.
        /// </summary>
        private ItemApptier GetItemAtPoint(Point mouseLocation)
        {
            foreach (Item item in m_items)
            {
                if ((item is ItemApptier) == false)
                    continue;
                ItemApptier itemApptier = (ItemApptier)item;
                if (IsLocationOverlapping(itemApptier, mouseLocation) == false)
                    continue;
                return itemApptier;
            }
            return null;
        }

        /// <summary>
        /// Both edges are inclusive. For an item at (10,20) with size 100x50, points with X from 10
        /// to 110 and Y from 20 to 70 match, so (110,70) returns true and (111,70) does not.
        /// </summary>
        private bool IsLocationOverlapping(ItemApptier item, Point mouseLocation)
        {
            Point point = item.ItemLocation;
            Size size = item.GetSize();

            if (mouseLocation.X < point.X)
                return false;
            if (mouseLocation.Y < point.Y)
                return false;

            if (mouseLocation.X > point.X + size.Width)
                return false;
            if (mouseLocation.Y > point.Y + size.Height)
                return false;

            return true;
        }

        /// <summary>
        /// Does nothing outside connection mode. With no pending arrow the apptier becomes the
        /// start, otherwise it is the target.
        /// </summary>
        public void ConnectionHandle(ItemApptier itemApptier)
        {
            if (m_connectionMode == false) return;

            if (m_addingConnection == null) // start
            {
                ConnectionConnectStart(itemApptier);
            }
            else // connecting to someone
            {
                ConnectionConnectEnd(itemApptier);
            }
        }

        private void ConnectionConnectEnd(ItemApptier itemApptier)
        {
            // If an existing arrow is similar to the pending one with this target, the method
            // returns, leaving the mode on and the arrow pending.
            foreach (Item item in m_items)
            {
                if (item is ItemArrow)
                {
                    ItemArrow itemArrow = (ItemArrow)item;
                    if (itemArrow.IsSimilar(m_addingConnection, itemApptier))
                    {
                        return;
                    }
                }
            }

            // A refused Connect also leaves the mode on, so the user can pick another target.
            if (m_addingConnection.Connect(itemApptier) == false) return;

            ConnectionStop();
            ItemsChangedNotify();
        }

        private void ConnectionConnectStart(ItemApptier itemApptier)
        {
            // The arrow starts with no target and is listed at once, so it exists as a normal item
            // while the mode lasts.
            m_addingConnection = new ItemArrow(this, itemApptier, (ItemApptier)null, true);
            AddItem(m_addingConnection);
        }

        /// <summary>
        /// Leaves the arrow in the list, since by now it is connected, and clears only the pending
        /// reference.
        /// </summary>
        private void ConnectionStop()
        {
            m_connectionMode = false;
            m_owner.UpdateConnectionMode(false);
            m_addingConnection = null;
            UpdateItemsStatus();
        }
        private void ConnectionCancel()
        {
            if (m_addingConnection != null)
            {
                // The unfinished arrow is deleted before the mode is reset, so no half-connected
                // arrow stays behind.
                m_addingConnection.DeleteArrowItemOnly();
            }
            ConnectionStop();
        }
        #endregion

        // only for DrawOnly mode
        public void LoadApptiersAndConnections(XmlDocument response)
        {
            // Any existing diagram is discarded before loading.
            ClearAll();

            XmlNode xmlApplication = response.SelectSingleNode("//application");
            // Every apptier is added before any arrow is built, so a lookup by id during arrow
            // construction, such as GetApptier, can find it.
            foreach (XmlNode xmlApptier in xmlApplication.SelectNodes("apptier"))
            {
                ItemApptier itemApptier = new ItemApptier(this, xmlApptier, "map_apptier_empty");
                AddItem(itemApptier);
            }

            foreach (XmlNode xmlConnection in xmlApplication.SelectNodes("connection"))
            {
                ItemArrow itemArrow = new ItemArrow(this, xmlConnection, true);
                AddItem(itemArrow);
            }
        }

        private void ClearAll()
        {
            // The list is swapped first, so any removal through m_items during DeleteMe hits the
            // new empty list and not the one being enumerated. Events are unhooked before each
            // delete.
            LinkedList<Item> oldItems = m_items;
            m_items = new LinkedList<Item>();

            foreach (Item item in oldItems)
            {
                item.HandleEvents(false);
                item.DeleteMe();
            }
        }

        /// <summary>
        /// Linear search by id that never returns null and throws if the id is absent.
        /// </summary>
        public ItemApptier GetApptier(string apptierId)
        {
            foreach (Item item in m_items)
            {
                if (item is ItemApptier)
                {
                    ItemApptier itemApptier = (ItemApptier)item;
                    if (itemApptier.GetId() == apptierId)
                    {
                        return itemApptier;
                    }
                }
            }
            throw new Exception("apptier " + apptierId + " not found");
        }

        /// <summary>
        /// Raised for apptier clicks; does nothing when no one is subscribed.
        /// </summary>
        public void ApptierClick(string name)
        {
            if (ApptierClickEvent != null)
            {
                ApptierClickEvent(name);
            }
        }
    }
}
