using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.precise.shared.clsRequest;
using com.precise.shared.logger;
using com.precise.shared.progressRequest;
using com.precise.shared.BaseControls;
using com.precise.shared.Shared;
using System.Xml;
using System.Windows.Forms;

namespace com.precise.applications.draw
{
public class ItemArrow : Item
{

	public const string IMAGE_DOT = "draw_dot";
	public const string ELEMENT_CONNECTION = "connection";
	private const string ELEMENT_PRODUCER = "producer";
	private const string ELEMENT_CONSUMER = "consumer";
	private const string ELEMENT_DELETE_ENABLED = "delete-enabled";

	private ItemApptier m_consumer;
	private ItemApptier m_producer;
	private Timer m_timerConnection;
	private Point m_lastLocation;
	private Point m_arrowStartOffset;
	private Point m_arrowEndOffset;
	private Bitmap m_arrow;
	private Bitmap m_wideArrow;
	private bool m_isDeleteEnabled;
	private bool m_isBig;

	private PreciseTransparentPicture m_pictureX;
	private PreciseTransparentPicture m_pictureSelectStart;
	private PreciseTransparentPicture m_pictureSelectEnd;
	private PreciseTransparentPicture m_pictureArrowAndX;

	private static Color ARROW_COLOR = Color.FromArgb(44, 138, 219);

	/// <summary>
	/// When the connection is added when working with the UI
	/// </summary>
	public ItemArrow(DragAndDrop container, ItemApptier consumer, ItemApptier producer, bool isBig)
		: base(new Point(0, 0), container)
	{
		Init(consumer, producer, true, isBig);
	}

	/// <summary>
	/// When the initial status is loaded from XML
   /// </summary>
	public ItemArrow(DragAndDrop container, XmlNode xml, bool isBig)
		: base(new Point(0, 0), container)
	{
		bool deleteEnabled = XmlUtility.GetChildTextMandatoryAsBool(xml, ELEMENT_DELETE_ENABLED);
		ItemApptier consumer = GetApptier(container, xml, ELEMENT_CONSUMER);
		ItemApptier producer = GetApptier(container, xml, ELEMENT_PRODUCER);

		Init(consumer, producer, deleteEnabled, isBig);
	}

	private ItemApptier GetApptier(DragAndDrop container, XmlNode xml, string elementName)
	{
		string name = XmlUtility.GetChildTextMandatory(xml, elementName);
		return container.GetApptier(name);
	}

	private void Init(ItemApptier consumer, ItemApptier producer, bool deleteEnabled, bool isBig)
	{
		m_consumer = consumer;
		m_producer = producer;
		m_isDeleteEnabled = deleteEnabled;
		m_isBig = isBig;
		DrawArrow();
		// In draw-only mode no timer or handlers are created, so later TrackMouse calls would hit
		// a null timer.
		if (ContainerGet().IsDrawOnlyMode())
			return;
		m_timerConnection = new Timer();
		m_timerConnection.Interval = 50;
		m_timerConnection.Tick += new EventHandler(TimerConnectionTick);
		HandleEvents(true);
	}

	protected override void AnyItem_ItemMouseDownEvent(Item source)
	{
		ShowOrHideImages(false);
	}

	public override void Deselect()
	{
		ShowOrHideImages(true);
	}

	public override bool DeleteIfSelected()
	{
		// A visible X means the arrow is selected. It is null when deletion is disabled or the
		// images were not prepared.
		if (m_pictureX == null)
			return false;
		if (!m_pictureX.Visible) 
			return false;

		DeleteArrow();
		return true;
	}

	/// <summary>
	/// Show x and depending on selection. Change location of images.
	/// </summary>
	private void ShowOrHideImages(bool forceHide)
	{
		Point mouse = GetCursorLocation();
		bool visible = false;
		if (!forceHide)
		{
			if (IsOnArrow(mouse))
				visible = true;
		}

		if (m_pictureX != null)
		{
			m_pictureX.Visible = visible;
			m_pictureArrowAndX.Visible = visible;
			m_pictureArrowAndX.SendToBack();
		}
		if (m_pictureSelectStart != null)
		{
			m_pictureSelectStart.Visible = visible;
			m_pictureSelectEnd.Visible = visible;
		}
	}


	/// <summary>
	/// Checks whether the mouse on the arrow or not
	/// </summary>
	/// <param name="mouse">A point, taken from the eventargs</param>
	/// <returns>True if mouse on the arrow</returns>
	private bool IsOnArrow(Point mouse)
	{
		Point cursorRelative = new Point(mouse.X - ItemLocation.X, mouse.Y - ItemLocation.Y);
		if (cursorRelative.X < 0)
			return false;
		if (cursorRelative.Y < 0)
			return false;
		if (cursorRelative.X >= m_wideArrow.Width)
			return false;
		if (cursorRelative.Y >= m_wideArrow.Height)
			return false;
		// Only RGB is compared, so alpha and antialiasing do not affect the hit test. Pixels
		// outside the wide line never match.
		Color pixel = m_wideArrow.GetPixel(cursorRelative.X, cursorRelative.Y);
		if (pixel.R != ARROW_COLOR.R)
			return false;
		if (pixel.G != ARROW_COLOR.G)
			return false;
		if (pixel.B != ARROW_COLOR.B)
			return false;
		return true;
	}

	public override XmlNode toXml(XmlDocument document)
	{
		XmlNode itemsNode = document.CreateElement(ELEMENT_CONNECTION);
		XmlNode deleteEnabledNode = document.CreateElement(ELEMENT_DELETE_ENABLED);
		// Delete-enabled is written because the XML constructor reads it as mandatory.
		deleteEnabledNode.InnerText = XmlConvert.ToString(m_isDeleteEnabled);
		itemsNode.AppendChild(deleteEnabledNode);
		XmlNode consumerNode = document.CreateElement(ELEMENT_CONSUMER);
		consumerNode.InnerText = m_consumer.GetName();
		itemsNode.AppendChild(consumerNode);
		XmlNode producerNode = document.CreateElement(ELEMENT_PRODUCER);
		producerNode.InnerText = m_producer.GetName();
		itemsNode.AppendChild(producerNode);
		return itemsNode;
	}


	public override void HandleEvents(bool add)
	{
		base.HandleEvents(add);
		if (add)
		{
			ContainerGet().GeneralClickEvent += new DragAndDrop.SomethingHappenedDelegate(GeneralClickEvent);
			GlobalMouseHandler.getInstance().OnMouseUp += new GlobalMouseHandler.MouseUpEventDelegate(ItemArrow_OnMouseUp);
		}
		else
		{
			ContainerGet().GeneralClickEvent -= new DragAndDrop.SomethingHappenedDelegate(GeneralClickEvent);
		}

		HandleEvents(m_consumer, add);
		// With no producer the arrow is still being dragged, so it follows the cursor by timer
		// instead of producer move events.
		if (m_producer == null)
			TrackMouse(add);
		else
			HandleEvents(m_producer, add);
	}

	void ItemArrow_OnMouseUp()
	{
		ContainerGet().ConnectionHandleByPoint(GetCursorLocation());
		// This handler unsubscribes itself, so it runs for only one mouse-up after the events are
		// hooked.
		GlobalMouseHandler.getInstance().OnMouseUp -= new GlobalMouseHandler.MouseUpEventDelegate(ItemArrow_OnMouseUp);
		GeneralClickEvent();
	}

	private void GeneralClickEvent()
	{
		ShowOrHideImages(false);
	}

	private void TimerConnectionTick(Object sender, EventArgs e)
	{
		// Redraw runs only when the cursor moved since the last 50 ms tick.
		if (m_lastLocation.Equals(GetCursorLocation()))
			return;
		m_lastLocation = GetCursorLocation();
		Redraw();
	}

	private void TrackMouse(bool add)
	{
		if (add)
		{
			m_timerConnection.Start();
		}
		else
		{
			m_timerConnection.Stop();
		}
	}

	private void HandleEvents(ItemApptier apptier, bool add)
	{
		if (ContainerGet().IsDrawOnlyMode())
			return;
		if (add)
		{
			apptier.MoveProgressEvent += new ItemEventDelegate(MyMovedHandler);
			if (m_isDeleteEnabled)
				apptier.DeleteEvent += new ItemEventDelegate(MyDeleteHandler);
		}
		else
		{
			apptier.MoveProgressEvent -= new ItemEventDelegate(MyMovedHandler);
			if (m_isDeleteEnabled)
				apptier.DeleteEvent -= new ItemEventDelegate(MyDeleteHandler);
		}
	}
	private void MyDeleteHandler(Item item)
	{
		DeleteArrow();
	}

	public override void UpdateItemStatus()
	{
		base.UpdateItemStatus();
		Redraw();
	}


	private void MyMovedHandler(Item source)
	{
		Redraw();
	}


	private void Redraw()
	{
		// Images are cleared before redrawing so copies do not pile up on every move.
		ImagesClear();
		DrawArrow();
		ContainerAdd();
	}

	private Point GetCursorLocation()
	{
		Point mouse = ContainerGet().PointToClient(Cursor.Position);
		return mouse;
	}

	private void DrawArrow()
	{
		Point target;
		bool endIncludeSize;
		if (m_producer == null)
		{// the arrow still moving
			target = GetCursorLocation();
			endIncludeSize = false;
		}
		else
		{
			target = m_producer.ItemLocation;
			endIncludeSize = true;
		}

		// The item sits at the top-left corner of the box around both ends, and the drawing
		// offsets are relative to it.
		ItemLocation = new Point(Math.Min(m_consumer.ItemLocation.X, target.X), Math.Min(m_consumer.ItemLocation.Y, target.Y));

		m_arrow = DrawArrow(m_consumer.ItemLocation, target, m_consumer.GetSize(), endIncludeSize);

		PreciseTransparentPicture pictureArrow = ImageAdd(m_arrow, new Point(0, 0), false, "arrow");
		if (ContainerGet().IsDrawOnlyMode())
			return;
		pictureArrow.Click += new EventHandler(pictureArrow_Click);
		
		PrepareImages();
	}

	private void PrepareImages()
	{
		// No dots or X are built while a connection is being made.
		if (ContainerGet().ConnectionModeEnabled())
			return;

		PrepareImagesDots();
		if (m_isDeleteEnabled)
		{
			Point middle = PrepareImageX();
			PrepareImageArrowWithX(middle);
		}
	}

	/// <summary>
	/// Instead of drawing two images 1) X to remove connection 2) Arrow If posible I want to draw one image.
	/// This way the BIG image is only over both small images cover the whole problem locations.
	/// </summary>
	/// <param name="middle">The middle X of the two little images</param>
	private void PrepareImageArrowWithX(Point middle)
	{
		Bitmap arrowX = new Bitmap(m_arrow);
		Graphics clippedGraph = Graphics.FromImage(arrowX);

		Bitmap x = ImageManager.GetImage(IMAGE_X);
		clippedGraph.DrawImage(x, middle);

		m_pictureArrowAndX = ImageAdd(arrowX, new Point(0, 0), true, "arrrow with X");
		m_pictureArrowAndX.Visible = false;
	}

	private Point PrepareImageX()
	{
		Bitmap x = ImageManager.GetImage(IMAGE_X);
		// This centres the X image on the middle of the line. For example, offsets (0,0) and
		// (100,60) with a 16x16 X give (42,22).
		Point middle = new Point((m_arrowStartOffset.X + m_arrowEndOffset.X - x.Width) / 2, (m_arrowStartOffset.Y + m_arrowEndOffset.Y - x.Height) / 2);

		m_pictureX = ImageAdd(x, middle, true, "X for arrrow");
		m_pictureX.Visible = false;
		m_pictureX.Cursor = Cursors.Arrow;
		m_pictureX.Click += new EventHandler(DeleteClick);
		return middle;
	}

	private void PrepareImagesDots()
	{
		Bitmap dot = ImageManager.GetImage(IMAGE_DOT);

		Point startLoc = new Point(m_arrowStartOffset.X, m_arrowStartOffset.Y - dot.Height / 2);
		m_pictureSelectStart = ImageAdd(dot, startLoc, false, "dot start");
		m_pictureSelectStart.Visible = false;

		Point endLoc = new Point(m_arrowEndOffset.X - dot.Width / 2, m_arrowEndOffset.Y - dot.Height / 2);
		m_pictureSelectEnd = ImageAdd(dot, endLoc, false, "dot end");
		m_pictureSelectEnd.Visible = false;
	}

	private void pictureArrow_Click(object sender, EventArgs e)
	{
		ContainerGet().ConnectionCancelIfRequired();
	}


	private void DeleteClick(object sender, EventArgs e)
	{
		DeleteArrow();
	}

	public void DeleteArrow()
	{
		// Arrows loaded with delete-enabled false never send a delete request.
		if (!m_isDeleteEnabled)
			return;
		SendDeleteRequest();
	}

	private void SendDeleteRequest()
	{
		Request r = new Request("custom-delete-connection");
		r.AddParameter(ELEMENT_PRODUCER, m_producer.GetId());
		r.AddParameter(ELEMENT_CONSUMER, m_consumer.GetId());

		ContainerGet().GetOwner().GetMainForm().SendRequest("in-applications-simple", r, new CommunicationResponseHandler.DelegateHandlerValidReponse(SendDeleteRequestCallback), true, null, true, false, true, clsLogger.LogLevels.Fine);
	}

	private void SendDeleteRequestCallback(XmlDocument response)
	{
		// The item is removed only after the server accepts the delete. A failed request leaves
		// the arrow on screen.
		DeleteArrowItemOnly();
	}

	public void DeleteArrowItemOnly()
	{
		HandleEvents(false);
		DeleteMe();
	}

	public bool Connect(ItemApptier itemApptier)
	{
		// Connecting a tier to itself is refused, and no request is sent.
		if (itemApptier == m_consumer)
			return false;
		// The producer is set and the timer stopped before the request, so the arrow is fixed
		// locally before the server replies.
		m_producer = itemApptier;
		HandleEvents(m_producer, true);
		TrackMouse(false);
		SendConnectRequest();
		return true;
	}

	private void SendConnectRequest()
	{
		Request r = new Request("custom-add-connection");
		r.AddParameter(ELEMENT_PRODUCER, m_producer.GetId());
		r.AddParameter(ELEMENT_CONSUMER, m_consumer.GetId());

		ContainerGet().GetOwner().GetMainForm().SendRequest("in-applications-simple", r, new CommunicationResponseHandler.DelegateHandlerValidReponse(SendConnectRequestCallback), true, null, true, false, true, clsLogger.LogLevels.Fine);
	}

	private void SendConnectRequestCallback(XmlDocument response)
	{
		ContainerGet().ConnectionAdd();
	}

	public bool IsSimilar(ItemArrow addingConnection, ItemApptier target)
	{
		// Either direction matches, so an opposite link between the same two tiers also counts as
		// a duplicate.
		if (m_consumer == addingConnection.m_consumer && m_producer == target)
			return true;
		if (m_producer == addingConnection.m_consumer && m_consumer == target)
			return true;
		return false;
	}

	/// <summary>
	/// Return The arrow image. Based on the start and end locations
	/// </summary>
	/// <param name="from">The start location relative to the drawing container</param>
	/// <param name="to">The end location relative to the drawing container TO location is where the arrow head will be</param>
	/// <param name="size">Same parameter sent in the FROM location, when including the size we will actually start from the end of the start item and not in the middle</param>
	/// <param name="moveEndByImageSize">Can be true if the target is not null otherwise false Same parameter sent in the TO location, when including the size we will actually end at the end of the end item and not in the middle</param>
	/// <returns>A bitmap with the arrow image</returns>
	public Bitmap DrawArrow(Point from, Point to, Size size, bool moveEndByImageSize)
	{
		int fromX = from.X;
		int toX = to.X;
		int fromY = from.Y;
		int toY = to.Y;

		MoveLocationsBySmallest(ref fromX, ref toX);
		MoveLocationsBySmallest(ref fromY, ref toY);

		// The item size is added so the bitmap can hold a line that leaves from the far edge of
		// the consumer. For example, tiers at x=100 and x=300 with width 40 give a width of 240.
		int width = Math.Abs(fromX - toX) + size.Width;
		int height = Math.Abs(fromY - toY) + size.Height;
		// A zero dimension is raised to 1 because a Bitmap needs positive sizes.
		if (width == 0)
			width = 1;
		if (height == 0)
			height = 1;

		Bitmap bitmap = new Bitmap(width, height);

		bitmap.MakeTransparent();

		int fromXBefore = fromX;
		int toXBefore = toX;
		bool centered = MoveLocationsByPosition(ref fromX, ref toX, size.Width, moveEndByImageSize, fromY, toY, false);
		// Height is scaled by 2/3 so a vertical link attaches above the bottom edge of the
		// consumer. The flag from the X pass stops a second recentring. For example, height 30
		// gives 20.
		MoveLocationsByPosition(ref fromY, ref toY, size.Height * 2 / 3, moveEndByImageSize, fromXBefore, toXBefore, centered);

		m_arrowStartOffset = new Point(fromX, fromY);
		m_arrowEndOffset = new Point(toX, toY);
		DrawArrow(bitmap);
		return bitmap;
	}

	/// <summary>
	/// Note that this function assumes we want the final arrow on the bitmap in the changes we did
	/// If this is not the case we should first draw and only afterwards to set the global variables
	/// </summary>
	private Bitmap DrawArrow(Bitmap bitmap)
	{
		int size;
		if (m_isBig)
			size = 2;
		else
			size = 1;
		Graphics g = Graphics.FromImage(bitmap);
		Pen pen = new Pen(ARROW_COLOR, size);
		float adjustableArrow;
		if (m_isBig)
			adjustableArrow = 6;
		else
			adjustableArrow = 3;
		pen.CustomEndCap = new AdjustableArrowCap(adjustableArrow, adjustableArrow, true);
		g.SmoothingMode = SmoothingMode.AntiAlias;
		g.DrawLine(pen, m_arrowStartOffset, m_arrowEndOffset);

		//Draw wide
		m_wideArrow = new Bitmap(bitmap.Width, bitmap.Height);
		Graphics gWide = Graphics.FromImage(m_wideArrow);
		// The 10-pixel invisible copy is only a hit area for IsOnArrow, so a thin line can still
		// be clicked.
		Pen penw = new Pen(ARROW_COLOR, 10);
		gWide.DrawLine(penw, m_arrowStartOffset, m_arrowEndOffset);
		return bitmap;
	}

	/// <summary>
	/// The arrow is not centered and actually starts from the location and not from the location-size
	/// This function correct it, and re-centers so that the start point will be from the plus the size
	/// and the end point will be to the start plus the size
	/// This is in case that the arrow is going downwards or up
	/// In this case we are usually over the location
	/// </summary>
	/// <param name="start"></param>
	/// <param name="end"></param>
	private void MoveLocationsBySmallest(ref int start, ref int end)
	{
		if (start > end)
		{
			// Both ends become offsets from the smaller one, so the smaller is always 0. For
			// example, start 150 and end 100 become 50 and 0.
			start = start - end;
			end = 0;
		}
		else
		{
			end = end - start;
			start = 0;
		}
	}

	/// <summary>
	/// Move the to the center (in case we are exactly under/over the element)
	/// Before (weird) (start and end are in the element):
	///    ....Start....
	///    ....End....
	/// And after
	///    ....Start....
	///         |
	///    ....End....
	/// What we actually want to see is
	///    ....Start....
	///         |
	///         |
	///         |
	///    ....End....
	/// Note start and end after being moved needs both to be far away from start and end as they are much outside
	/// Returns true if moved to exactly under
	/// </summary>
	private bool MoveLocationsByPosition(ref int startX, ref int endX, int width, bool moveEndByImageSize, int otherDimentionStart, int otherDimentionEnd, bool movedToCenter)
	{
		bool testAgain = false;
		// When the other axis spans more than five widths, the line is steep enough to leave from
		// the middle. For example, width 40 and a vertical gap of 201 take this branch.
		if (Math.Abs(otherDimentionEnd - otherDimentionStart) > 5 * width)
		{
			//do nothing, less images cover good
			testAgain = true;
		}
		else if (endX > startX + width)
			startX = startX + width;
		else if (startX > endX + width)
		{
			if (moveEndByImageSize)
				endX = endX + width;
		}
		else
		{
			if (!movedToCenter)
				testAgain = true;	
		}

		if (testAgain)
		{
			// Half the width centres the point on the item. For example, a start of 0 and width 40
			// become 20.
			startX = startX + width / 2;
			if (moveEndByImageSize)
				endX = endX + width / 2;
		}
		return testAgain;
	}

} //end of class ItemArrow
} //end of namespace
