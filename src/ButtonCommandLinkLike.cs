/*
 * Draws a button in the command-link style: an optional icon on the left, then a main text with an
 * optional description under it, with the text block centred vertically in a padded area. Mouse
 * events update two flags, and each change triggers a repaint. OnPaint measures the icon and text
 * first, then fills the background, draws the content and draws a rounded border, picking colours
 * from the state derived from the two flags. The control paints its whole client area itself, so
 * background erasing is filtered out and double buffering is turned on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace DuplicateRemover
{
    public partial class ButtonCommandLinkLike : UserControl
    {
        /// <summary>
        /// The three looks the button can take; DrawState picks one from the two mouse flags.
        /// </summary>
        private enum EDrawState { Normal, Over, Pressed };

        private Icon m_oIcon;
        private string m_textDesc;
        private Font m_fontDesc;
        private bool m_bMouseOver = false;
        private bool m_bMousePressed = false;

        /// <summary>
        /// The setter repaints only when the value really changes, so a stream of mouse moves
        /// inside the control does not keep invalidating it.
        /// </summary>
        private bool IsMouseOver
        {
            get { return m_bMouseOver; }
            set
            {
                if (m_bMouseOver != value)
                {
                    m_bMouseOver = value;
                    this.Invalidate();
                }
            }
        }

        private bool IsMousePressed
        {
            get { return m_bMousePressed; }
            set
            {
                if (m_bMousePressed != value)
                {
                    m_bMousePressed = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Pressed needs both flags. If the left button is held but the pointer has moved outside,
        /// or the pointer hovers with no button held, the result is Over.
        /// </summary>
        private EDrawState DrawState
        {
            get
            {
                if (m_bMouseOver && m_bMousePressed) return EDrawState.Pressed;
                if (m_bMouseOver || m_bMousePressed) return EDrawState.Over;
                return EDrawState.Normal;
            }
        }

        public ButtonCommandLinkLike()
        {
            InitializeComponent();

            // The control fills every pixel in OnPaint, so painting only in WM_PAINT into an
            // off-screen buffer avoids flicker. EnableNotifyMessage is what makes OnNotifyMessage
            // receive messages.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.EnableNotifyMessage, true);
        }

        /// <summary>
        /// Every message except WM_ERASEBKGND goes on to the base handler. OnPaint fills the full
        /// client rectangle, so no separate erase step is needed.
        /// </summary>
        protected override void OnNotifyMessage(Message m)
        {
            //Filter out the WM_ERASEBKGND message
            if (m.Msg != WinApi.WM_ERASEBKGND) base.OnNotifyMessage(m);
        }

        /// <summary>
        /// Setting a new icon repaints right away. Null means no icon, and the text then starts at
        /// the left of the padded area.
        /// </summary>
        public Icon Icon
        {
            get { return m_oIcon; }
            set { m_oIcon = value; Invalidate(); }
        }

        /// <summary>
        /// These attributes expose Text in the designer and property grid and let it be serialized
        /// and bound. The setter repaints because the text is drawn by OnPaint, not by a child
        /// control.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Bindable(true)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                this.Invalidate();
            }
        }

        public virtual string TextDesc
        {
            get { return m_textDesc; }
            set { m_textDesc = value; Invalidate(); }
        }

        /// <summary>
        /// Falls back to Font while no description font is set. Assigning null brings the fallback
        /// back.
        /// </summary>
        public virtual Font FontDesc
        {
            get { return m_fontDesc ?? this.Font; }
            set { m_fontDesc = value; Invalidate(); }
        }

        //=============================================================================
        // Mouse events
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Only the left button changes the pressed flag. The bit test still matches when other
            // buttons are down at the same time.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                IsMousePressed = true;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                IsMousePressed = false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Tests the pointer against the client bounds on every move. While the left button is
            // held, a move outside clears the over flag, so the look drops from Pressed to Over.
            IsMouseOver = (e.X >= 0) && (e.X < this.ClientRectangle.Right) && (e.Y >= 0) && (e.Y < this.ClientRectangle.Bottom);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            IsMouseOver = true;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            IsMouseOver = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Brush brushBkg = null;
            Brush brush = null;

            try
            {
                Rectangle rc = this.ClientRectangle;
                // One pixel narrower and shorter, so the right and bottom border lines fall inside
                // the client area.
                Rectangle rcBorder = new Rectangle(rc.Left, rc.Top, rc.Width - 1, rc.Height - 1 );

                // Fixed margins of 9 left and right and 6 top and bottom are added to the
                // control's own Padding before scaling. With zero Padding, the default 263x76 size
                // and a Scale that leaves values unchanged, rcDraw comes out as (9, 6, 245, 64).
                Padding padding = WinApi.Scale(new Padding(9 + Padding.Left, /*padding*/ 6 + Padding.Top, 9 + Padding.Right, /*padding*/ 6 + Padding.Bottom));
                int lColsSeparator = WinApi.ScaleX(10);
                Rectangle rcDraw = new Rectangle(padding.Left, padding.Top, (rc.Width - padding.Horizontal), (rc.Height - padding.Vertical));

                Rectangle rcImage = new Rectangle(0, 0, 0, 0);
                RectangleF rcText = new RectangleF();
                Font font = this.Font;
                RectangleF rcTextDesc = new RectangleF();
                Font fontDesc = this.FontDesc;

                //1. Measure
                //Icon
                if (m_oIcon != null)
                {
                    // The icon is placed at the top-left of rcDraw, at its scaled size, and then
                    // centred.
                    rcImage = new Rectangle(rcDraw.Location, WinApi.Scale(m_oIcon.Size));
                    // Centres the icon vertically. A 32-pixel icon in a 64-pixel area moves down
                    // by 16. The next line pulls an icon taller than the area back to its top
                    // edge.
                    rcImage.Offset(0, (rcDraw.Height - rcImage.Height) / 2);
                    if (rcImage.Top < rcDraw.Top) rcImage.Offset(0, rcDraw.Top - rcImage.Top);
                }
                //Text
                if ((!String.IsNullOrEmpty(this.Text)) || (!String.IsNullOrEmpty(this.TextDesc)))
                {
                    // Both text and description start after the icon plus a scaled 10-unit gap, or
                    // at the padded left edge when there is no icon.
                    int lLeft = ((m_oIcon == null) ? rcDraw.Left : rcImage.Right + lColsSeparator);

                    if (!String.IsNullOrEmpty(this.Text))
                    {
                        // The width limit makes MeasureString wrap long text to the room left of
                        // the column start, so the height it returns covers every wrapped line.
                        SizeF sizeText = e.Graphics.MeasureString(this.Text, font, rcDraw.Right - lLeft);
                        rcText = new RectangleF(lLeft, rcDraw.Top, sizeText.Width, sizeText.Height);
                    }
                    //Description
                    if (!String.IsNullOrEmpty(this.TextDesc))
                    {
                        SizeF sizeTextDesc = e.Graphics.MeasureString(this.TextDesc, fontDesc, rcDraw.Right - lLeft);
                        rcTextDesc = new RectangleF(lLeft, rcDraw.Top, sizeTextDesc.Width, sizeTextDesc.Height);
                    }
                    //Align Text and Description
                    if ((!rcText.IsEmpty) && (rcTextDesc.IsEmpty))
                    {
                        rcText.Offset(0, (int)((rcDraw.Height - rcText.Height) / 2));
                        if (rcText.Top < rcDraw.Top) rcText.Offset(0, rcDraw.Top - rcText.Top);
                    }
                    else if ((rcText.IsEmpty) && (!rcTextDesc.IsEmpty))
                    {
                        rcTextDesc.Offset(0, (int)((rcDraw.Height - rcTextDesc.Height) / 2));
                        if (rcTextDesc.Top < rcDraw.Top) rcTextDesc.Offset(0, rcDraw.Top - rcTextDesc.Top);
                    }
                    else if ((!rcText.IsEmpty) && (!rcTextDesc.IsEmpty))
                    {
                        // With both present, they are stacked as one block with a 3-pixel gap, and
                        // the block is centred. Example: text 22 high and description 20 high give
                        // a 45-high block. In rcDraw (top 6, height 64) it moves down by
                        // (int)(19/2) = 9, so the text starts at 15 and the description at 15 + 22
                        // + 3 = 40.
                        int lHeightSeparator = 3 /*px*/;
                        RectangleF rcNew = new RectangleF(rcText.Left, rcText.Top, Math.Max(rcText.Width, rcTextDesc.Width), rcText.Height + lHeightSeparator + rcTextDesc.Height  );
                        rcNew.Offset(0, (int)((rcDraw.Height - rcNew.Height) / 2));
                        if (rcNew.Top < rcDraw.Top) rcNew.Offset(0, rcDraw.Top - rcNew.Top);

                        rcText = new RectangleF(rcText.Left, rcNew.Top, rcText.Width, rcText.Height );
                        rcTextDesc = new RectangleF(rcTextDesc.Left, rcNew.Top + rcText.Height + lHeightSeparator, rcTextDesc.Width, rcTextDesc.Height );
                    }
                }

                //2. Draw
                switch (DrawState)
                {
                    case EDrawState.Normal: brushBkg = new SolidBrush(this.BackColor); break;
                    case EDrawState.Over: brushBkg = new LinearGradientBrush(rc, this.BackColor, SystemColors.ButtonFace, LinearGradientMode.Vertical); break;
                    case EDrawState.Pressed: brushBkg = new SolidBrush(SystemColors.ButtonFace); break;
                    default: throw new Exception("invalid button state");
                }

                // Fills the full client rectangle, not just rcBorder, so nothing from an earlier
                // frame shows outside the border.
                e.Graphics.FillRectangle(brushBkg, rc);

                if (m_oIcon != null)
                {
                    e.Graphics.DrawIcon(m_oIcon, rcImage);
                }
                if ((!rcText.IsEmpty) || (!rcTextDesc.IsEmpty))
                {
                    using (brush = new SolidBrush(this.ForeColor))
                    {
                        // Draws into the measured rectangles, so wrapping matches what was
                        // measured.
                        if (!rcText.IsEmpty) e.Graphics.DrawString(this.Text, this.Font, brush, rcText);

                        //Description
                        if (!rcTextDesc.IsEmpty) e.Graphics.DrawString(this.TextDesc, this.FontDesc, brush, rcTextDesc);
                    }
                }

                Color clrBorder;
                switch (DrawState)
                {
                    // Normal gets a light grey border. Over and Pressed both use the system
                    // highlight colour.
                    case EDrawState.Normal: clrBorder = Color.FromArgb(0xc6, 0xc6, 0xc6); break;
                    case EDrawState.Over: clrBorder = SystemColors.Highlight; break;
                    case EDrawState.Pressed: clrBorder = SystemColors.Highlight; break;
                    default: throw new Exception("invalid button state");
                }

                DrawBorder(e.Graphics, rcBorder, clrBorder);
            }
            finally
            {
                // The finally block disposes the background brush even when drawing throws part
                // way through.
                if (brushBkg != null) brushBkg.Dispose();
                if (brush != null) brush.Dispose();
            }
        }

        /// <summary>
        /// Draws the border as a rounded rectangle. The outline is inset by one pixel on each side,
        /// the corner radius is 8 and the pen width is 1, all scaled by the primary DPI factor. At
        /// a factor of 1.5, rectangle (0, 0, 262, 75) becomes (1, 1, 259, 72), because (int)1.5 = 1
        /// and (int)3.0 = 3.
        /// </summary>
        private static void DrawBorder(Graphics g, Rectangle rc, Color clr )
        {
            SizeF sz = WinApi.PrimaryDPIScaleFactor;
            using (GraphicsPath path = CtlSimilarListBox.GetRoundedRect(new Rectangle(rc.Left + (int)(1.0f * sz.Width), rc.Top + (int)(1.0f * sz.Height), rc.Width - (int)(2.0f * sz.Width), rc.Height - (int)(2.0f * sz.Height)), 8.0f * sz.Width))
            {
                g.DrawPath(new Pen(clr, 1 * sz.Width), path);
            }
        }
    }
}
