/*
 * A flat, owner-painted button whose background image follows its state: disabled, pressed or
 * clicked, hovered, or normal. The mouse and enabled-change handlers update the state flags and
 * call SetImageAndColor, which asks getBackgroundImage for the image named by the current prefix
 * plus a state suffix. OnPaint draws that image. With no prefix set, it instead builds one from
 * left, center and right part images across the width. It then centers the text and draws a dotted
 * border when focused. Font, FlatStyle and BackColor setters do nothing, and Size stays fixed
 * unless AllowResize is set.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Drawing;

namespace com.precise.shared.BaseControls
{
    public class PreciseButton : Button
    {
    	public const string RESOURCE_ADD = "~ADD";
    	public const string RESOURCE_ADD_EXISTING = "~ADD_EXISTING";
    	public const string RESOURCE_EDIT_ADVANCED = "~EDIT_ADVANCED";
    	public const string RESOURCE_EDIT = "~EDIT";
    	public const string RESOURCE_REMOVE = "~REMOVE";
    	public const string RESOURCE_DELETE = "~DELETE";
    	public const string RESOURCE_MOVE = "~MOVE";
    	public const string RESOURCE_DISCONNECT = "~DISCONNECT";


		/// <summary>
		/// Image name prefixes that are joined with a state suffix below, for example "left_part_"
		/// + "BUTTON_HOVER".
		/// </summary>
		public const string PREFIX_IMAGE_LEFT_PART = "left_part_";
    	public const string PREFIX_IMAGE_CENTER_PART = "center_part_";
    	public const string PREFIX_IMAGE_RIGHT_PART = "right_part_";
    	public const string PREFIX_IMAGE_STRECH = "strech_";
    	public const string PREFIX_IMAGE_RIGHT = "right_";
    	public const string PREFIX_IMAGE_LEFT = "left_";
    	public const string PREFIX_IMAGE_LEFT_ALL = "left_all_";
    	public const string PREFIX_IMAGE_BROWSE = "browse_";
    	
		public const string PREFIX_IMAGE_MIN = "min_";
    	public const string PREFIX_IMAGE_MAX = "max_";
    	
    	public const string PREFIX_APPTIER = "apptier_";
    	
    	public const string PREFIX_APPTIER_CONNECT_ARROW = "conntect_apptier_arrow_";

    	public const string PREFIX_SAVE_TO_DISK="save_to_disk_";

		public const string PREFIX_IMAGE_DOWN_ARROW="down_arrow_";
    	
    	/// <summary>
    	/// State suffixes that getBackgroundImage appends to the prefix.
    	/// </summary>
    	public const string IMAGE_BUTTON = "BUTTON";
        public const string IMAGE_BUTTON_CLICK = "BUTTON_CLICK";
        public const string IMAGE_BUTTON_DISABLED = "BUTTON_DISABLED";
        public const string IMAGE_BUTTON_HOVER = "BUTTON_HOVER";

        /// <summary>
        /// While false, the Size property reports SIZE and ignores assignments.
        /// </summary>
        private bool m_allowResize = false;
        /// <summary>
        /// True while the mouse is held down on the button. It is cleared on mouse up or mouse
        /// leave.
        /// </summary>
        private bool m_clicked = false;
        private bool m_hover = false;
        /// <summary>
        /// Set only through SetPressed. It shows the click image regardless of the mouse.
        /// </summary>
        private bool m_pressed = false;
        /// <summary>
        /// An empty prefix makes OnPaint compose the three-part image. A non-empty prefix selects
        /// one whole image per state.
        /// </summary>
        private string m_imagePrefix = "";

        
        private static Font NORMAL_FONT = new Font("Arial", 11, FontStyle.Regular, GraphicsUnit.Pixel);
        private static Font BOLD_FONT = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);
        private static Size SIZE = new Size(81, 18);
        
        public PreciseButton()
        {
			// Base setters are used because the hiding properties in this class discard
			// assignments.
			base.Size = SIZE;
			base.Font = PreciseButton.NORMAL_FONT;
			base.BackColor = Color.Transparent;
			this.FlatAppearance.BorderSize = 0;
			base.FlatStyle = FlatStyle.Flat;
			this.MouseDown += new MouseEventHandler(PreciseButton_MouseDown);
			this.MouseUp += new MouseEventHandler(PreciseButton_MouseUp);
			this.MouseEnter += new EventHandler(PreciseButton_MouseHover);
			this.MouseLeave += new EventHandler(PreciseButton_MouseLeave);
			this.EnabledChanged += new EventHandler(PreciseButton_EnabledChanged);
			this.TabStop = true;
			
			// With the empty prefix, the image name is just the suffix, for example "BUTTON".
			SetImageAndColor();
        }
        
        public void SetImagePrefix(string prefix)
        {
        	m_imagePrefix = prefix;
        	// The resize goes through this class's Size setter, so it takes effect only when
        	// AllowResize is true.
        	Image image = getBackgroundImage(m_imagePrefix);
        	if (image != null)
        		this.Size = image.Size;
        	SetImageAndColor(image);
        }
        
        private void SetImageAndColor(Image image)
        {
			this.BackgroundImage = image;
        }
        
		/// <summary>
		/// The setter discards values, so the font stays the one getBackgroundImage assigns.
		/// </summary>
		public new Font Font
        {
            get { return base.Font; }
            set {  }
        }
		
		public new FlatStyle FlatStyle
        {
            get { return base.FlatStyle; }
            set { }
        }
		
		public void SetPressed(bool pressed)
		{
			m_pressed = pressed;
			SetImageAndColor();
		}

	   /// <summary>
	   /// The getter returns the real size only when resizing is allowed, otherwise 81x18. With an
	   /// empty prefix, the setter keeps height 18, so 120x40 becomes 120x18.
	   /// </summary>
	   public Size Size
        {
            get
            {
				if (m_allowResize)
				{
					return base.Size;
				}
            	
            	return SIZE;
            }
            
            set
            {
            	if (m_allowResize)
            	{
					base.Size = value;
            		
					if (m_imagePrefix.Equals(""))
						base.Size = new Size(value.Width, SIZE.Height);
            	}
            }
        }
        
        public new Color BackColor
        {
            get { return base.BackColor; }
            set { }
        }
        
		private void PreciseButton_EnabledChanged(object sender, EventArgs e)
		{
			SetImageAndColor();
		}
		
		private void PreciseButton_MouseLeave(object sender, EventArgs e)
		{
			// Leaving also clears m_clicked, so a press released outside the button does not keep
			// the click image.
			m_hover = false;
			m_clicked = false;
			SetImageAndColor();
		}

		private void PreciseButton_MouseHover(object sender, EventArgs e)
		{
			m_hover = true;
			SetImageAndColor();
		}
		
		private void PreciseButton_MouseUp(object sender, MouseEventArgs e)
		{
			m_clicked = false;
			SetImageAndColor();
		}

		private void PreciseButton_MouseDown(object sender, MouseEventArgs e)
		{
			m_clicked = true;
			SetImageAndColor();
		}

		private void SetImageAndColor()
		{
			SetImageAndColor(getBackgroundImage(m_imagePrefix));
		}
		
		/// <summary>
		/// Also resets the font and ForeColor as a side effect: blue-gray when enabled, light gray
		/// when disabled. Pressed wins over clicked, which wins over hover. The result is whatever
		/// ImageManager returns for prefix plus suffix.
		/// </summary>
		private Image getBackgroundImage(string imagePrefix)
		{
			base.Font = PreciseButton.NORMAL_FONT;
			string postfix;

			if (Enabled) 
			{
				this.ForeColor = Color.FromArgb(90, 99, 160);

				if (m_pressed)
					postfix = IMAGE_BUTTON_CLICK;
				else if (m_clicked)
					postfix = IMAGE_BUTTON_CLICK;
				else if (m_hover) 
					postfix = IMAGE_BUTTON_HOVER;
				else
					postfix = IMAGE_BUTTON;

			} 
			else 
			{	
				this.ForeColor = Color.FromArgb(175, 175, 175);
				postfix = IMAGE_BUTTON_DISABLED;
			}

			return ImageManager.GetImage(imagePrefix + postfix);
		}

		public bool AllowResize
		{
			get {return m_allowResize;}
			set 
			{m_allowResize=value;}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			
			// set graphics settings
			graphics.PageUnit = GraphicsUnit.Pixel;
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			
			// paint button image
			Image image = getImage(graphics);
			if (image != null)
			{
				// White is painted under the image before it is drawn over that area.
				graphics.FillRectangle(Brushes.White, 0, 0, image.Width, image.Height);
				graphics.DrawImage(image, 0, 0, image.Width, image.Height);
				// A composed image is created anew on each paint and disposed here. The stored
				// BackgroundImage is kept.
				if (image != this.BackgroundImage)
					image.Dispose();
			}
			
			// apply text to button
			if (this.Text.Length > 0)
			{
				SizeF stringSize = graphics.MeasureString(this.Text, Font);
	
				int stringSizeWidth = (int)stringSize.Width;
				// Text is centered but starts at least 3 pixels from the left. For example, width
				// 81 and text 40 wide give (81 - 40) / 2 = 20. The rectangle is Width - 6 wide, so
				// longer text ends in an ellipsis.
				int startPosX = Math.Max((this.Width - stringSizeWidth)/2, 3);
	
				int stringSizeHeight = (int)stringSize.Height;
				int startPosY = Math.Max((this.Height - stringSizeHeight)/2, 0);
				
				Rectangle stringRectangle = new Rectangle(startPosX, startPosY, this.Width-6, this.Height);
							
				TextRenderer.DrawText(graphics, Text, Font, stringRectangle,ForeColor, TextFormatFlags.EndEllipsis);
			}
			
			// ----  paint border if focused ----
			if (Focused && TabStop)
			{
				Rectangle inflatedRectangle = new Rectangle(1,1,this.Width-3,this.Height - 3);
				using (Pen pen = new Pen(Color.FromArgb(27, 49, 84),1))//#1B3154  dark blue
				{
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					graphics.DrawRectangle(pen, inflatedRectangle);
				}
			}
		}
		
		/// <summary>
		/// Returns null without a background image and the stored image when a prefix is set.
		/// Otherwise it composes a new bitmap.
		/// </summary>
		private Image getImage(Graphics graphics)
		{
			Image image = this.BackgroundImage;
			if (image == null)
				return null;
				
			if (!m_imagePrefix.Equals(""))
				return image;

			return createImage(graphics);
		}
		
		/// <summary>
		/// The part images are looked up for the current state through getBackgroundImage. That
		/// call also resets the font and color.
		/// </summary>
		private Image createImage(Graphics graphics)
		{
			Image leftImage = getBackgroundImage(PREFIX_IMAGE_LEFT_PART);
			Image centerImage = getBackgroundImage(PREFIX_IMAGE_CENTER_PART);
			Image rightImage = getBackgroundImage(PREFIX_IMAGE_RIGHT_PART);
			
			Image aggregatedImage = new Bitmap(this.Width, this.Height);
			Graphics aggregatedImageGraphics = Graphics.FromImage(aggregatedImage);
			Rectangle aggregatedImageRectangle;
			
			Rectangle leftImageSourceRectangle = new Rectangle(0, 0, leftImage.Width, leftImage.Height);
			Rectangle rightImageSourceRectangle = new Rectangle(0, 0, rightImage.Width, rightImage.Height);
			Rectangle centerImageSourceRectangle = new Rectangle(0, 0, centerImage.Width, centerImage.Height);
			
			// left
			aggregatedImageRectangle = new Rectangle(0, 0, leftImage.Width, leftImage.Height);
			aggregatedImageGraphics.DrawImage(leftImage, aggregatedImageRectangle, leftImageSourceRectangle, GraphicsUnit.Pixel);
			
			// center
			for (int i = leftImage.Width; i < (Width-rightImage.Width); i = i + 1)
			{
				aggregatedImageRectangle = new Rectangle(i, 0, centerImage.Width, aggregatedImage.Height);
				aggregatedImageGraphics.DrawImage(centerImage, aggregatedImageRectangle, centerImageSourceRectangle, GraphicsUnit.Pixel);
			}
			
			// right
			aggregatedImageRectangle = new Rectangle(this.Width - rightImage.Width, 0, rightImage.Width, rightImage.Height);
			aggregatedImageGraphics.DrawImage(rightImage, aggregatedImageRectangle, rightImageSourceRectangle, GraphicsUnit.Pixel);
			
			aggregatedImageGraphics.Dispose();
			return aggregatedImage;
		}
    }
}
