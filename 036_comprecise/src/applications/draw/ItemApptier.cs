/*
 * Shows one application tier on the map as a movable item made of a tier picture, an optional X
 * picture for deletion, and a picture of its name. It is built either from an XML node or from
 * explicit values, and toXml writes the same elements back. Selection, renaming and deletion are
 * driven by container and mouse events wired in HandleEvents. Rename and delete are sent as
 * requests through the main form, and the screen is updated only in their callbacks. Whenever
 * state changes, Redraw discards all pictures and rebuilds them from the current image name, name
 * and modes.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using com.precise.shared.BaseControls;
using com.precise.applications.map;
using com.precise.shared.Shared;
using com.precise.shared.progressRequest;

namespace com.precise.applications.draw
{
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "apptier")]
    [SuppressMessage("Microsoft.Performance", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class ItemApptier : ItemMovable
    {
        public const string IMAGE_APPTIER_SMALL = "map_apptier_small";
        public const string IMAGE_APPTIER_EMPTY = "map_apptier_empty";
        public const string IMAGE_APPTIER_EMPTY_SELECTED = "map_apptier_empty_selected";
        public const string IMAGE_APPTIER_EMPTY_ACTION = "map_apptier_empty_action";
        public const string IMAGE_APPTIER_EMPTY_RECOMMEND = "map_apptier_empty_recommend";
        public const string IMAGE_APPTIER_FULL = "map_apptier_full";
        public const string IMAGE_APPTIER_FULL_ACTION_RECOMMEND = "map_apptier_full_action_recommend";
        public const string IMAGE_APPTIER_FULL_ACTION = "map_apptier_full_action";
        public const string IMAGE_APPTIER_FULL_RECOMMEND = "map_apptier_full_recommend";

        public const string ELEMENT_APPTIER = "apptier";
        public const string ELEMENT_APPTIER_ID = "apptier-id";
        public const string ELEMENT_RENAME_ENABLED = "rename-enabled";
        public const string ELEMENT_DELETE_ENABLED = "delete-enabled";

        private event ItemEventDelegate deleteEvent;
        public event ItemEventDelegate DeleteEvent
        {
            add
            {
                deleteEvent += value;
            }
            remove
            {
                deleteEvent -= value;
            }
        }

        private string m_id;
        private string m_name;
        /// <summary>
        /// Image name passed to ImageManager. HandleSelection swaps it between IMAGE_APPTIER_EMPTY
        /// and IMAGE_APPTIER_EMPTY_SELECTED and leaves every other value unchanged.
        /// </summary>
        private string m_apptierImage;
        private string m_technologyCode;
        /// <summary>
        /// Size of the tier picture from the last DrawAppTier, used to centre the X and the name
        /// text.
        /// </summary>
        private Size m_size;
        /// <summary>
        /// m_textPicture and m_pictureX are replaced on every Redraw, so they refer to the latest
        /// pictures only.
        /// </summary>
        private PreciseTransparentPicture m_textPicture;
        private PreciseTransparentPicture m_pictureX;
        private PreciseTextBox m_textbox;

        /// <summary>
        /// True while the textbox replaces the name picture; while it is set, SetText draws no name
        /// and isFeaturesEnabled returns false.
        /// </summary>
        private bool m_isEditText;
        private bool m_isRenameEnabled;
        private bool m_isDeleteEnabled;

        /// <summary>
        /// Set when a rename starts to finish and cleared in TextDoneFinalize, so overlapping
        /// triggers lead to a single request.
        /// </summary>
        private bool m_inRenameCommitMode;

        private object m_renameCommitLocker;

        public ItemApptier(DragAndDrop container, XmlNode xml, string apptierImage)
            : base(new Point(0, 0), container)
        {

            m_apptierImage = apptierImage;

            m_id = XmlUtility.GetChildTextMandatory(xml, ELEMENT_APPTIER_ID);
            int centerX = XmlUtility.GetChildTextMandatoryAsInt(xml, "x");
            int centerY = XmlUtility.GetChildTextMandatoryAsInt(xml, "y");
            // The stored x and y are converted against the container's current size, so the
            // container must already be sized when this runs.
            ItemLocation = ApptiersMap.GetLocationByPercent(new Point(centerX, centerY), ContainerGet().Size);
            m_technologyCode = XmlUtility.GetChildTextMandatory(xml, "technology-code");
            m_name = XmlUtility.GetChildTextMandatory(xml, "apptier-name");
            m_isRenameEnabled = XmlUtility.GetChildTextMandatoryAsBool(xml, ELEMENT_RENAME_ENABLED);
            m_isDeleteEnabled = XmlUtility.GetChildTextMandatoryAsBool(xml, ELEMENT_DELETE_ENABLED);

            // Init must run after every field above is set, because drawing reads the image name,
            // the name and the delete flag.
            Init();
        }

        public ItemApptier(DragAndDrop container, Point location, string technologyCode, string id, string name, bool isRenameEnabled, bool isDeleteEnabled, string apptierImage)
            : base(location, container)
        {

            m_apptierImage = apptierImage;
            m_name = name;
            m_id = id;
            m_technologyCode = technologyCode;

            m_isRenameEnabled = isRenameEnabled;
            m_isDeleteEnabled = isDeleteEnabled;

            Init();
        }

        private void Init()
        {
            m_isEditText = false;
            m_inRenameCommitMode = false;
            m_renameCommitLocker = new object();

            DrawAppTier();

            // The textbox must exist before HandleEvents(true), which subscribes to its events
            // when renaming is enabled.
            m_textbox = new PreciseTextBox();
            // Accepts 0 to 50 letters, digits, underscores, hyphens and spaces.
            m_textbox.SetMaskRegularExpression(@"^[A-Za-z0-9_\- ]{0,50}$");

            HandleEvents(true);
        }

        /// <summary>
        /// Writes all elements that the XML constructor requires, including the rename-enabled and
        /// delete-enabled flags.
        /// </summary>
        override public XmlNode toXml(XmlDocument document)
        {
            XmlNode node_apptier = document.CreateElement(ELEMENT_APPTIER);

            // Converted with ApptiersMap.GetPercentByLocation against the container size, the
            // counterpart of the conversion the XML constructor applies.
            Point percentageLocation = ApptiersMap.GetPercentByLocation(ItemLocation, ContainerGet().Size);

            XmlNode node_x = document.CreateElement("x");
            node_x.InnerText = Convert.ToString(percentageLocation.X);
            node_apptier.AppendChild(node_x);

            XmlNode node_y = document.CreateElement("y");
            node_y.InnerText = Convert.ToString(percentageLocation.Y);
            node_apptier.AppendChild(node_y);

            XmlNode node_id = document.CreateElement(ELEMENT_APPTIER_ID);
            node_id.InnerText = m_id;
            node_apptier.AppendChild(node_id);

            XmlNode node_technologyCode = document.CreateElement("technology-code");
            node_technologyCode.InnerText = m_technologyCode;
            node_apptier.AppendChild(node_technologyCode);

            XmlNode node_name = document.CreateElement("apptier-name");
            node_name.InnerText = m_name;
            node_apptier.AppendChild(node_name);

            XmlNode node_renameEnabled = document.CreateElement(ELEMENT_RENAME_ENABLED);
            node_renameEnabled.InnerText = m_isRenameEnabled ? "true" : "false";
            node_apptier.AppendChild(node_renameEnabled);

            XmlNode node_deleteEnabled = document.CreateElement(ELEMENT_DELETE_ENABLED);
            node_deleteEnabled.InnerText = m_isDeleteEnabled ? "true" : "false";
            node_apptier.AppendChild(node_deleteEnabled);

            return node_apptier;
        }

        /// <summary>
        /// Calls the base first so the base mouse-down subscription is added or removed together
        /// with these. In draw-only mode no rename, move or click handlers are attached.
        /// </summary>
        public override void HandleEvents(bool add)
        {
            base.HandleEvents(add);

            if (ContainerGet().IsDrawOnlyMode())
            { 
                //nothing
            }
            else if (add)
            {
                // The same flag guards removal below, and it is assigned only in the constructors,
                // so textbox handlers are removed exactly when they were added.
                if (m_isRenameEnabled)
                {
                    m_textbox.SpecialKeyEvent += new PreciseTextBox.SpecialKeyDelegate(TextDone);
                    m_textbox.LostFocus += new System.EventHandler(TextLostFocus);
                }

                MoveStartEvent += new ItemEventDelegate(MyMoveStartHandler);
                MoveCompleteEvent += new ItemEventDelegate(MyMoveCompleteHandler);
                ContainerGet().ItemMouseDownEvent += new ItemEventDelegate(AnyItemMouseDownHandler);
                ContainerGet().GeneralClickEvent += new DragAndDrop.SomethingHappenedDelegate(GeneralClickEvent);
            }
            else
            {
                if (m_isRenameEnabled)
                {
                    m_textbox.SpecialKeyEvent -= new PreciseTextBox.SpecialKeyDelegate(TextDone);
                    m_textbox.LostFocus -= new System.EventHandler(TextLostFocus);
                }

                MoveStartEvent -= new ItemEventDelegate(MyMoveStartHandler);
                MoveCompleteEvent -= new ItemEventDelegate(MyMoveCompleteHandler);
                ContainerGet().ItemMouseDownEvent -= new ItemEventDelegate(AnyItemMouseDownHandler);
                ContainerGet().GeneralClickEvent -= new DragAndDrop.SomethingHappenedDelegate(GeneralClickEvent);
            }
        }

        /// <summary>
        /// A click on the container background deselects the tier and commits any rename in
        /// progress.
        /// </summary>
        private void GeneralClickEvent()
        {
            HandleSelection(false);
            TextDone(true);
        }

        private bool IsSmall()
        {
            if (m_apptierImage == IMAGE_APPTIER_SMALL)
            {
                return true;
            }

            return false;
        }

        public override void Deselect()
        {
            HandleSelection(false);
        }

        /// <summary>
        /// Deletes only when the X is showing, which happens after HandleSelection(true), and not
        /// while the name is being edited. The item itself is removed later, in the delete
        /// callback.
        /// </summary>
        public override bool DeleteIfSelected()
        {
            if (m_isEditText)
            {
                return false;
            }
            if (m_pictureX == null)
            {
                return false;
            }
            if (!m_pictureX.Visible)
            {
                return false;
            }

            SendDeleteRequest();
            return true;
        }

        /// <summary>
        /// Only the empty tier image has a selected variant; other images are redrawn unchanged.
        /// Selecting always redraws, and since Redraw creates a fresh X with Visible false, the X
        /// is made visible afterwards. Deselecting redraws only if the selected empty image was
        /// showing.
        /// </summary>
        private void HandleSelection(bool isSelected)
        {
            if (isSelected)
            { 
                //selected
                if (m_apptierImage == IMAGE_APPTIER_EMPTY)
                {
                    m_apptierImage = IMAGE_APPTIER_EMPTY_SELECTED;
                }
                Redraw();
                if (m_pictureX != null)
                {
                    if (!m_pictureX.Visible)
                    {
                        m_pictureX.Visible = true;
                    }
                }
            }
            else
            { 
                //not selected
                if (m_apptierImage == IMAGE_APPTIER_EMPTY_SELECTED)
                {
                    m_apptierImage = IMAGE_APPTIER_EMPTY;
                    Redraw();
                }
                if (m_pictureX != null)
                {
                    if (m_pictureX.Visible)
                    {
                        m_pictureX.Visible = false;
                    }
                }
            }

        }

        private void MyMoveCompleteHandler(Item source)
        {
            // After a drag the item is rebuilt and shown as selected, so the X appears at the new
            // position.
            Redraw();
            HandleSelection(true);
        }

        /// <summary>
        /// A mouse-down on another item deselects this one; a mouse-down on this item leaves its
        /// selection as it is.
        /// </summary>
        protected override void AnyItem_ItemMouseDownEvent(Item source)
        {
            if (source == this)
            {
                //me
            }
            else
            {
                //another item
                HandleSelection(false);
            }
        }

        public override void UpdateItemStatus()
        {
            base.UpdateItemStatus();
            Redraw();
        }

        private void Redraw()
        {
            // Order matters: old pictures leave the container, new ones are built off-screen, and
            // then all are added and positioned together.
            ImagesClear();
            DrawAppTier();
            ContainerAdd();
        }

        private void DrawAppTier()
        {
            Bitmap image = ImageManager.GetImage(m_apptierImage);
            m_size = image.Size;
            // Passing moveItem as true makes the tier picture the drag handle; the X and the text
            // are added without it.
            PreciseTransparentPicture picture = ImageAdd(image, new Point(0, 0), true, true, "apptier " + m_name);
            if (ContainerGet().IsEnableApptierClick())
            {
                picture.Cursor = Cursors.Hand;
                picture.Click += new EventHandler(pictureAppTier_Click);
            }

            //draw X in draw mode
            if (!ContainerGet().IsDrawOnlyMode())
            {
                // Features are off while the name is being edited, while moving, or in connection
                // mode. In that case the picture starts a connection on mouse-down and mouse-up
                // instead of selecting.
                if (isFeaturesEnabled())
                {
                    //enable drag selection for the apptier
                    picture.Cursor = Cursors.SizeAll;
                    picture.Click += new EventHandler(pictureAppTier_Click);

                    if (m_isDeleteEnabled)
                    {
                        //draw "X"
                        DrawXImage();
                    }
                }
                else
                {
                    //enable drag connection
                    picture.Cursor = Cursors.Cross;
                    picture.MouseDown += new MouseEventHandler(ConnectHandler);
                    picture.MouseUp += new MouseEventHandler(ConnectHandler);
                }
            }

            // The name is added last, so when every picture is brought to front it ends above the
            // tier image and the X.
            SetText();
        }

        private void DrawXImage()
        {
            Bitmap image = ImageManager.GetImage(IMAGE_X);
            // Centred horizontally over the tier picture and placed 13 pixels down; a tier width
            // of 80 and an X width of 16 give (32, 13).
            Point location = new Point((m_size.Width - image.Width) / 2, 13);
            m_pictureX = ImageAdd(image, location, true, "X for apptier " + m_name);
            m_pictureX.Click += new EventHandler(DeleteApptier);
            m_pictureX.Cursor = Cursors.Arrow;
            m_pictureX.Visible = false;
        }

        private void pictureAppTier_Click(object sender, EventArgs e)
        {
            ContainerGet().ApptierClick(m_name);

            // In draw-only mode the click only reports the name, and no selection follows.
            if (ContainerGet().IsDrawOnlyMode())
            {
                //no more actions needed
                return;
            }

            HandleSelection(true);
        }

        private void ConnectHandler(object sender, MouseEventArgs e)
        {
            ContainerGet().ConnectionHandle(this);
        }

        private void DeleteApptier(object sender, EventArgs e)
        {
            SendDeleteRequest();
        }

        private void SendDeleteRequest()
        {
            Request request = new Request("custom-delete-apptier");
            request.AddParameter(ELEMENT_APPTIER_ID, m_id);

            ContainerGet().GetOwner().GetMainForm().SendRequest("in-applications-simple",
                request, new CommunicationResponseHandler.DelegateHandlerValidReponse(SendDeleteRequestCallback),
                true, null, true, false, true, com.precise.shared.logger.clsLogger.LogLevels.Fine);
        }

        /// <summary>
        /// Runs only when the server accepts the delete. Handlers are detached first so the removed
        /// item stops reacting to container events, then the pictures and the item are removed, and
        /// only then are listeners told.
        /// </summary>
        private void SendDeleteRequestCallback(XmlDocument response)
        {
            HandleEvents(false);

            DeleteMe();

            if (deleteEvent != null)
            {
                deleteEvent(this);
            }
        }



        private void SetText()
        {
            if (m_isEditText)
            {
                return;
            }

            DrawText();

            if (ContainerGet().IsEnableApptierClick())
            {
                m_textPicture.Click += new EventHandler(TextClick);
                m_textPicture.Cursor = Cursors.Hand;
            }

            if (!ContainerGet().IsDrawOnlyMode())
            {
                if (m_isRenameEnabled && isFeaturesEnabled())
                {
                    //enable rename
                    m_textPicture.Click += new EventHandler(TextClick);
                    m_textPicture.Cursor = Cursors.IBeam;
                }
            }
        }

        private void DrawText()
        {
            System.Drawing.Font font = PreciseLabel.FONT_NORMAL;
            // A 1x1 bitmap supplies a Graphics object used only to measure the name before the
            // real bitmap is sized.
            Graphics graphic = Graphics.FromImage(new Bitmap(1, 1));

            SizeF size_string = graphic.MeasureString(m_name, font);

            System.Drawing.Brush brush = new SolidBrush(Color.FromArgb(82, 82, 82));

            // Pads the measured size by 10 pixels across and 5 down; a name measuring 60.4 by 13.2
            // gets a 70 by 18 bitmap.
            Bitmap text_image = new Bitmap(10 + (int)size_string.Width, 5 + (int)size_string.Height);
            graphic = Graphics.FromImage(text_image);

            graphic.PageUnit = GraphicsUnit.Pixel;
            graphic.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            graphic.DrawString(m_name, font, brush, 0, 0);

            // Centres the text under the tier by its measured width; a tier width of 80 and a text
            // width of 60 give x = 10.
            int x = m_size.Width / 2 - (int)size_string.Width / 2;

            // Pulls the text up into the lower part of the tier picture by 14 pixels, or by 2 for
            // the small image.
            int y_adjustment = -14;
            if (IsSmall())
            {
                y_adjustment = -2;
            }

            m_textPicture = ImageAdd(text_image, new Point(x, m_size.Height + y_adjustment), true, "text for apptier " + m_name);
        }

        /// <summary>
        /// Returns false while editing, while moving, or in connection mode. DrawAppTier and
        /// SetText use it to choose which handlers and cursors to attach.
        /// </summary>
        private bool isFeaturesEnabled()
        {
            if (m_isEditText)
            {
                return false;
            }

            if (MoveModeEnabled())
            {
                return false;
            }

            if (ContainerGet().ConnectionModeEnabled())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Puts the textbox where the name picture was, at the same size, and selects all its text.
        /// m_isEditText is set before Redraw so the rebuild draws no name picture under the
        /// textbox.
        /// </summary>
        private void TextClick(object sender, EventArgs e)
        {
            ContainerGet().ApptierClick(m_name);

            if (ContainerGet().IsDrawOnlyMode())
            {

                //no more actions needed
                return;
            }

            m_textbox.Size = m_textPicture.Size;
            m_textbox.Location = m_textPicture.Location;
            ContainerGet().Controls.Add(m_textbox);

            m_textbox.Text = m_name;


            ContainerGet().Controls.Remove(m_textPicture);

            m_textbox.SelectionStart = 0;
            m_textbox.SelectionLength = m_textbox.Text.Length;
            m_textbox.BringToFront();
            m_isEditText = true;

            Redraw();

            m_textbox.Focus();
        }

        private void TextLostFocus(object sender, System.EventArgs e)
        {
            //ignore loss of focus
        }

        override public void ContainerClick()
        {
            TextDone(true);

            base.ContainerClick();
        }

        /// <summary>
        /// Several events call this, so the locked flag lets only the first call through. During a
        /// commit the flag stays set until the success or error callback runs TextDoneFinalize; if
        /// no edit is in progress, the flag is cleared and nothing else happens.
        /// </summary>
        private void TextDone(bool commit)
        {
            lock (m_renameCommitLocker)
            {
                if (m_inRenameCommitMode)
                {
                    //ignore multiple calls
                    return;
                }
                m_inRenameCommitMode = true; //re-entry from SendRenameRequest should return
            }

            //several triggers for text done, but there must be only one action
            if (!m_isEditText)
            {
                //already called
                m_inRenameCommitMode = false;
                return;
            }

            if (commit)
            {
                // The textbox stays on screen until the server replies; the new name is taken only
                // in the success callback.
                SendRenameRequest();
            }
            else
            {
                //cancel rename
                TextDoneFinalize();
            }
        }

        //update screen after text change request was done
        private void TextDoneFinalize()
        {
            // Removes the textbox and clears the edit flag before Redraw so the name picture is
            // drawn again, then clears the guard so later edits can commit.
            ContainerGet().Controls.Remove(m_textbox);
            m_isEditText = false;
            Redraw();
            ImagesUpdateLocation();

            m_inRenameCommitMode = false;
        }

        private void SendRenameRequest()
        {
            Request request = new Request("custom-rename-apptier");
            request.AddParameter("apptier-name", m_textbox.Text);
            request.AddParameter(ELEMENT_APPTIER_ID, m_id);

            ContainerGet().GetOwner().GetMainForm().SendRequest("in-applications-simple",
                request, new CommunicationResponseHandler.DelegateHandlerValidReponse(SendRenameRequestCallback),
                false, new CommunicationResponseHandler.DelegateHandlerErrorReponse(SendRenameRequestErrorCallback),
                true, false, true, com.precise.shared.logger.clsLogger.LogLevels.Fine);
        }

        /// <summary>
        /// The name is read from the textbox when the reply arrives; on error the old name is kept
        /// and redrawn.
        /// </summary>
        private void SendRenameRequestCallback(XmlDocument response)
        {
            m_name = m_textbox.Text;
            TextDoneFinalize();
        }

        private void SendRenameRequestErrorCallback(string response)
        {
            TextDoneFinalize();
        }

        /// <summary>
        /// Starting a drag commits any pending rename.
        /// </summary>
        private void MyMoveStartHandler(Item source)
        {
            TextDone(true);
        }

        /// <summary>
        /// A mouse-down on another item commits a rename in progress on this one.
        /// </summary>
        private void AnyItemMouseDownHandler(Item source)
        {
            if (source == this)
            {
                //my self
                return;
            }

            //another item
            TextDone(true);
        }

        /// <summary>
        /// Size of the tier picture only, excluding the name text.
        /// </summary>
        public Size GetSize()
        {
            return m_size;
        }

        public string GetName()
        {
            return m_name;
        }

        public string GetId()
        {
            return m_id;
        }
    }
}
