using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DuplicateRemover
{
    /// <summary>
    /// The contacts of one group of similar contacts (FormMergeSimilars), side by side: one card
    /// per contact with a "merge" check box (PreviewContact.Selected), an "original" radio button
    /// (PreviewContactList.OriginalIndex) and the contact drawn by PreviewContactRender. Cards
    /// wider than the control scroll horizontally; a card taller than its place scrolls itself.
    /// </summary>
    internal class CtlSimilarListBox : Control
    {
        private const string dbgMODULENAME = "CtlSimilarListBox";

        private PreviewContactList m_lst;
        private List<TItem> m_lstItems = new List<TItem>();
        private HScrollBar m_hscroll;
        private ToolTip m_tt;
        private int m_nCardWidth;
        /// <summary>
        /// CardHeight uses this flag rather than m_hscroll.Visible, which reads false while the
        /// control itself is not shown.
        /// </summary>
        private bool m_bHScroll;
        private bool m_bInLayout;
        private bool m_bFilling;

        /// <summary>
        /// Raised when the user checks or clears the "merge" check box of a contact.
        /// </summary>
        public event EventHandler ItemCheckChanged;
        /// <summary>
        /// Raised when the user chooses another contact as the original.
        /// </summary>
        public event EventHandler OriginalChanged;

        public string MergeText { get; set; }
        public string OriginalText { get; set; }
        public bool ShowSimilarReasonLog { get; set; }

        /// <summary>
        /// The controls of one card; rcCard is its place without the horizontal scroll offset.
        /// </summary>
        private class TItem
        {
            public PreviewContact c;
            public CheckBox chkMerge;
            public RadioButton rbOriginal;
            public CtlPreview ctlPreview;
            public Rectangle rcCard;
        }

        public CtlSimilarListBox()
        {
            // The control is double-buffered and redrawn on resize, so the card frames neither
            // flicker nor leave traces.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            MergeText = "Merge";
            OriginalText = "Original";
            m_hscroll = new HScrollBar();
            m_hscroll.Dock = DockStyle.Bottom;
            m_hscroll.Visible = false;
            m_hscroll.ValueChanged += new EventHandler(m_hscroll_ValueChanged);
            Controls.Add(m_hscroll);
            m_tt = new ToolTip();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_tt != null)
            {
                m_tt.Dispose();
                m_tt = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A path of rc with corners rounded by the radius r (in pixels); the caller disposes it.
        /// A radius larger than half of a side is cut to it.
        /// </summary>
        public static GraphicsPath GetRoundedRect(Rectangle rc, float r)
        {
            GraphicsPath path = new GraphicsPath();
            // d is the corner diameter: r = 6 on a 100 x 20 rectangle gives 12, and r = 20 on 100
            // x 30 gives 30.
            float d = Math.Min(2.0f * r, Math.Min(rc.Width, rc.Height));
            // A zero radius or an empty rectangle gives a plain rectangle.
            if (d <= 0.0f)
            {
                path.AddRectangle(rc);
                return path;
            }
            // The arcs go clockwise from the top-left corner, and CloseFigure joins the last one
            // to the first.
            path.AddArc(rc.Left, rc.Top, d, d, 180.0f, 90.0f);
            path.AddArc(rc.Right - d, rc.Top, d, d, 270.0f, 90.0f);
            path.AddArc(rc.Right - d, rc.Bottom - d, d, d, 0.0f, 90.0f);
            path.AddArc(rc.Left, rc.Bottom - d, d, d, 90.0f, 90.0f);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Shows the contacts of lst in its order; the list is changed in place by the check boxes
        /// and radio buttons.
        /// </summary>
        public void SetItems(PreviewContactList lst)
        {
            SuspendLayout();
            try
            {
                // The old cards' controls are removed and disposed before the new ones are made.
                foreach (TItem item in m_lstItems)
                {
                    Controls.Remove(item.chkMerge);
                    Controls.Remove(item.rbOriginal);
                    Controls.Remove(item.ctlPreview);
                    item.chkMerge.Dispose();
                    item.rbOriginal.Dispose();
                    item.ctlPreview.Dispose();
                }
                m_lstItems.Clear();
                m_lst = lst;
                // m_lstItems is already empty here, so the layout that this change triggers
                // through ValueChanged stops at its empty check.
                m_hscroll.Value = 0;

                int cItems = (m_lst == null) ? 0 : m_lst.Count;
                // While m_bFilling is set, the CheckedChanged handlers return at once. Setting the
                // boxes from the list therefore neither writes back to it nor raises events.
                m_bFilling = true;
                for (int i = 0; i < cItems; i++)
                {
                    TItem item = new TItem();
                    item.c = m_lst[i];
                    item.chkMerge = new CheckBox();
                    item.chkMerge.Text = MergeText;
                    item.chkMerge.AutoSize = true;
                    item.chkMerge.BackColor = SystemColors.Window;
                    item.chkMerge.Tag = item;
                    item.chkMerge.CheckedChanged += new EventHandler(chkMerge_CheckedChanged);
                    item.rbOriginal = new RadioButton();
                    item.rbOriginal.Text = OriginalText;
                    item.rbOriginal.AutoSize = true;
                    item.rbOriginal.BackColor = SystemColors.Window;
                    item.rbOriginal.Tag = item;
                    item.rbOriginal.CheckedChanged += new EventHandler(rbOriginal_CheckedChanged);
                    // All previews share the one tool tip, which this control disposes.
                    item.ctlPreview = new CtlPreview(item.c, m_tt, ShowSimilarReasonLog);
                    item.ctlPreview.Font = Font;
                    Controls.Add(item.chkMerge);
                    Controls.Add(item.rbOriginal);
                    Controls.Add(item.ctlPreview);
                    m_lstItems.Add(item);
                }
                UpdateStates();
                m_bFilling = false;

                // The width is measured after the controls exist, since it uses their preferred
                // sizes. CardHeight here still uses the scroll bar state of the last layout.
                m_nCardWidth = CalcCardWidth();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".SetItems", ex);
            }
            finally
            {
                // It is reset here too, so an exception cannot leave the handlers muted.
                m_bFilling = false;
                ResumeLayout(false);
                LayoutItems();
                Invalidate();
            }
        }

        /// <summary>
        /// The check boxes and radio buttons follow the list: the original is always merged, so
        /// its check box is checked and disabled; a contact left out is drawn grey.
        /// </summary>
        private void UpdateStates()
        {
            int iOriginal = (m_lst == null) ? -1 : m_lst.OriginalIndex;
            // The flag is saved and restored, so a call from SetItems leaves m_bFilling set for
            // the rest of the fill.
            bool bFilling = m_bFilling;
            m_bFilling = true;
            for (int i = 0; i < m_lstItems.Count; i++)
            {
                TItem item = m_lstItems[i];
                // The original is matched by the index of the contact's EntryID in the list, not
                // by the card's place.
                bool bOriginal = m_lst.ItemIndex(item.c.EntryID) == iOriginal;
                item.rbOriginal.Checked = bOriginal;
                item.chkMerge.Checked = item.c.Selected;
                item.chkMerge.Enabled = !bOriginal;
                item.ctlPreview.SetGrayed(!item.c.Selected);
            }
            m_bFilling = bFilling;
            Invalidate();
        }

        private void chkMerge_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bFilling)
                return;
            try
            {
                TItem item = (TItem)((CheckBox)sender).Tag;
                // The list is changed first, and UpdateStates then brings the grey state and
                // frames in line.
                item.c.Selected = item.chkMerge.Checked;
                UpdateStates();
                if (ItemCheckChanged != null)
                    ItemCheckChanged(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".chkMerge_CheckedChanged", ex);
            }
        }

        private void rbOriginal_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bFilling)
                return;
            try
            {
                TItem item = (TItem)((RadioButton)sender).Tag;
                // Only the newly checked button acts; the one that lost the check follows.
                if (!item.rbOriginal.Checked)
                    return;
                // The radio buttons share this control as parent, so checking one clears the
                // others.
                m_lst.OriginalIndex = m_lst.ItemIndex(item.c.EntryID);
                UpdateStates();
                if (OriginalChanged != null)
                    OriginalChanged(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".rbOriginal_CheckedChanged", ex);
            }
        }

        private Padding CardPadding
        {
            get { return new Padding(8, 6, 8, 8).Scale(); }
        }

        private int CardGap
        {
            get { return 8.ScaleX(); }
        }

        private int HeaderHeight
        {
            get
            {
                if (m_lstItems.Count == 0)
                    return 0;
                // The height is taken from the first card, as all cards have the same texts and
                // font.
                return m_lstItems[0].chkMerge.PreferredSize.Height + m_lstItems[0].rbOriginal.PreferredSize.Height + 4.ScaleX();
            }
        }

        private int CardHeight
        {
            get
            {
                // For example, 300 pixels high with gaps of 8 and a 17 pixel bar gives 300 - 16 -
                // 17 = 267. It is never less than the header, padding and minimal preview, so a
                // control that is too small clips the cards.
                int nHeight = ClientSize.Height - 2 * CardGap - (m_bHScroll ? m_hscroll.Height : 0);
                return Math.Max(nHeight, HeaderHeight + CardPadding.Vertical + PreviewContactRender.GetMinSize().Height);
            }
        }

        /// <summary>
        /// One width for all cards: the widest contact as laid out at the height the cards have
        /// now, at least the minimal preview and the header texts, at most 280 pixels (scaled).
        /// </summary>
        private int CalcCardWidth()
        {
            Padding pad = CardPadding;
            Size szMin = PreviewContactRender.GetMinSize();
            int nHeightPreview = Math.Max(szMin.Height, CardHeight - HeaderHeight - pad.Vertical);
            // This is the widest a preview may get: 280 pixels scaled, but never below the minimal
            // preview width.
            Size szMax = new Size(Math.Max(szMin.Width, 280.ScaleX()), nHeightPreview);
            int nWidth = szMin.Width;
            using (Graphics g = CreateGraphics())
            {
                foreach (TItem item in m_lstItems)
                {
                    Size sz = PreviewContactRender.CalcPreferredSize(g, szMin, szMax, Font, item.c, true, false, ShowSimilarReasonLog);
                    nWidth = Math.Max(nWidth, sz.Width);
                    nWidth = Math.Max(nWidth, item.chkMerge.PreferredSize.Width);
                    nWidth = Math.Max(nWidth, item.rbOriginal.PreferredSize.Width);
                }
            }
            // Padding is added on both sides, e.g. 8 + 8 pixels at 100 %.
            return nWidth + pad.Horizontal;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutItems();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            foreach (TItem item in m_lstItems)
                item.ctlPreview.Font = Font;
        }

        /// <summary>
        /// Places the cards side by side from the left, shifted by the horizontal scroll bar,
        /// which shows only when the cards do not fit.
        /// </summary>
        private void LayoutItems()
        {
            // Setting the scroll bar's value below calls back here.
            if (m_bInLayout)
                return;
            if (m_lstItems.Count == 0)
            {
                m_bHScroll = false;
                m_hscroll.Visible = false;
                return;
            }
            m_bInLayout = true;
            try
            {
                int nGap = CardGap;
                // For example, 3 cards 200 pixels wide with a gap of 8 give 8 + 3 * 208 = 632
                // pixels.
                int nTotalWidth = nGap + m_lstItems.Count * (m_nCardWidth + nGap);
                bool bHScroll = nTotalWidth > ClientSize.Width;
                if (bHScroll)
                {
                    m_hscroll.Minimum = 0;
                    // A scroll bar's largest value is Maximum - LargeChange + 1, here the total
                    // width minus the client width. For 632 pixels of cards in a 500 pixel client,
                    // Maximum 631 and LargeChange 500 let Value reach 132.
                    m_hscroll.Maximum = nTotalWidth - 1;
                    m_hscroll.LargeChange = Math.Max(1, ClientSize.Width);
                    m_hscroll.SmallChange = Math.Max(1, m_nCardWidth / 4);
                    int nMaxValue = Math.Max(0, nTotalWidth - ClientSize.Width);
                    // A wider client lowers the largest value, so a value beyond it is pulled
                    // back.
                    if (m_hscroll.Value > nMaxValue)
                        m_hscroll.Value = nMaxValue;
                }
                else
                    m_hscroll.Value = 0;
                m_bHScroll = bHScroll;
                m_hscroll.Visible = bHScroll;

                int nOffsetX = m_hscroll.Value;
                // This is read after m_bHScroll is set, so the height leaves room for a bar just
                // shown or none for a bar just hidden.
                int nHeight = CardHeight;
                int nHeaderHeight = HeaderHeight;
                Padding pad = CardPadding;
                SuspendLayout();
                for (int i = 0; i < m_lstItems.Count; i++)
                {
                    TItem item = m_lstItems[i];
                    // rcCard keeps the unscrolled place, and OnPaint shifts it by the same scroll
                    // value.
                    item.rcCard = new Rectangle(nGap + i * (m_nCardWidth + nGap), nGap, m_nCardWidth, nHeight);
                    Rectangle rc = item.rcCard;
                    rc.Offset(-nOffsetX, 0);
                    item.chkMerge.Location = new Point(rc.Left + pad.Left, rc.Top + pad.Top);
                    item.rbOriginal.Location = new Point(rc.Left + pad.Left, item.chkMerge.Bottom + 2.ScaleX());
                    // The preview stays at least 1 pixel high when the card is smaller than its
                    // header and padding.
                    item.ctlPreview.Bounds = new Rectangle(rc.Left + pad.Left, rc.Top + pad.Top + nHeaderHeight,
                        rc.Width - pad.Horizontal, Math.Max(1, rc.Height - pad.Vertical - nHeaderHeight));
                }
                ResumeLayout(false);
                Invalidate();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".LayoutItems", ex);
            }
            finally
            {
                m_bInLayout = false;
            }
        }

        private void m_hscroll_ValueChanged(object sender, EventArgs e)
        {
            LayoutItems();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!m_bHScroll)
                return;
            int nMaxValue = m_hscroll.Maximum - m_hscroll.LargeChange + 1;
            // Delta is 120 per notch, and each notch moves a quarter card (SmallChange); a
            // positive Delta moves left. Integer division drops deltas under 120.
            int nValue = m_hscroll.Value - e.Delta / 120 * m_hscroll.SmallChange;
            m_hscroll.Value = Math.Max(0, Math.Min(nMaxValue, nValue));
        }

        /// <summary>
        /// Each card is a rounded frame: the original's in the highlight colour and wider, a
        /// contact left out of the merge in a light colour.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            try
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                int iOriginal = (m_lst == null) ? -1 : m_lst.OriginalIndex;
                // The radius is 6 pixels at 100 %, scaled by the DPI factor.
                float r = 6.0f * WinApi.PrimaryDPIScaleFactor.Width;
                for (int i = 0; i < m_lstItems.Count; i++)
                {
                    TItem item = m_lstItems[i];
                    Rectangle rc = item.rcCard;
                    rc.Offset(-m_hscroll.Value, 0);
                    // Cards outside the area to repaint are skipped.
                    if (!rc.IntersectsWith(e.ClipRectangle))
                        continue;
                    bool bOriginal = m_lst.ItemIndex(item.c.EntryID) == iOriginal;
                    Color clr = bOriginal ? SystemColors.Highlight : (item.c.Selected ? SystemColors.ControlDark : SystemColors.ControlLight);
                    using (GraphicsPath path = GetRoundedRect(rc, r))
                    using (Brush brush = new SolidBrush(SystemColors.Window))
                    using (Pen pen = new Pen(clr, (bOriginal ? 2.0f : 1.0f) * WinApi.PrimaryDPIScaleFactor.Width))
                    {
                        e.Graphics.FillPath(brush, path);
                        e.Graphics.DrawPath(pen, path);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnPaint", ex);
            }
        }

        /// <summary>
        /// One contact drawn by PreviewContactRender, which lays out from the control's client
        /// origin; a vertical scroll bar is placed where the renderer keeps room for it, and
        /// truncated values show in a tool tip.
        /// </summary>
        private class CtlPreview : Control
        {
            private PreviewContact m_c;
            private PreviewContactRender m_render = new PreviewContactRender();
            private VScrollBar m_vscroll;
            private ToolTip m_tt;
            private string m_sToolTip;
            private bool m_bVScroll;
            private bool m_bShowSimilarReasonLog;
            private bool m_bGrayed;

            public CtlPreview(PreviewContact c, ToolTip tt, bool bShowSimilarReasonLog)
            {
                // Selectable lets Focus take the focus, so the wheel reaches the preview. TabStop
                // false keeps it out of the tab order.
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
                TabStop = false;
                m_c = c;
                m_tt = tt;
                m_bShowSimilarReasonLog = bShowSimilarReasonLog;
                BackColor = SystemColors.Window;
                m_vscroll = new VScrollBar();
                m_vscroll.Visible = false;
                // The value is read at paint time through ViewOffsetY, so a repaint is all a
                // change needs.
                m_vscroll.ValueChanged += delegate(object sender, EventArgs e) { Invalidate(); };
                Controls.Add(m_vscroll);
            }

            public void SetGrayed(bool bGrayed)
            {
                if (m_bGrayed == bGrayed)
                    return;
                m_bGrayed = bGrayed;
                Recalc();
            }

            private int ViewOffsetY
            {
                get { return m_bVScroll ? m_vscroll.Value * m_render.TextLineHeight : 0; }
            }

            private void Recalc()
            {
                // There is nothing to lay out while there is no client area, e.g. before the first
                // layout.
                if (ClientSize.Width <= 0 || ClientSize.Height <= 0)
                    return;
                try
                {
                    using (Graphics g = CreateGraphics())
                    {
                        m_render.Init(g, ClientSize, Font, m_bGrayed ? SystemColors.GrayText : ForeColor, SystemColors.GrayText,
                            m_c, true, false, m_bShowSimilarReasonLog);
                    }
                    Rectangle rcVScroll = new Rectangle();
                    int nAllLines = 0;
                    int nVisibleLines = 0;
                    // A scroll bar appears only when some lines are hidden and at least one line
                    // fits.
                    if (m_render.GetVScrollParams(ref rcVScroll, ref nAllLines, ref nVisibleLines) && nAllLines > nVisibleLines && nVisibleLines > 0)
                    {
                        // The largest value a scroll bar takes is Maximum - LargeChange + 1, here
                        // the number of lines that do not fit.
                        m_vscroll.Bounds = rcVScroll;
                        m_vscroll.Minimum = 0;
                        m_vscroll.Maximum = nAllLines - 1;
                        m_vscroll.LargeChange = nVisibleLines;
                        m_vscroll.SmallChange = 1;
                        // When a resize shows more lines, the value is pulled back so no empty
                        // space follows the last line.
                        if (m_vscroll.Value > nAllLines - nVisibleLines)
                            m_vscroll.Value = nAllLines - nVisibleLines;
                        m_bVScroll = true;
                    }
                    else
                    {
                        m_bVScroll = false;
                        m_vscroll.Value = 0;
                    }
                    m_vscroll.Visible = m_bVScroll;
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + ".CtlPreview.Recalc", ex);
                }
                // The preview is repainted even when the renderer failed.
                Invalidate();
            }

            protected override void OnResize(EventArgs e)
            {
                base.OnResize(e);
                Recalc();
            }

            protected override void OnFontChanged(EventArgs e)
            {
                base.OnFontChanged(e);
                Recalc();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                try
                {
                    m_render.Draw(e.Graphics, ViewOffsetY, false);
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + ".CtlPreview.OnPaint", ex);
                }
            }

            protected override void OnMouseWheel(MouseEventArgs e)
            {
                base.OnMouseWheel(e);
                if (!m_bVScroll)
                    return;
                int nMaxValue = m_vscroll.Maximum - m_vscroll.LargeChange + 1;
                // Each notch moves by the system's wheel line count.
                int nValue = m_vscroll.Value - e.Delta / 120 * SystemInformation.MouseWheelScrollLines;
                m_vscroll.Value = Math.Max(0, Math.Min(nMaxValue, nValue));
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                // The wheel reaches the control with the focus: a click on a card lets it scroll.
                Focus();
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                try
                {
                    string sToolTip;
                    Rectangle rcToolTip;
                    int nOffsetY = ViewOffsetY;
                    if (m_render.GetToolTip(e.Location, out sToolTip, out rcToolTip, nOffsetY) && !string.IsNullOrEmpty(sToolTip))
                    {
                        // The tip is shown again only when the text changes, not on every mouse
                        // move over the same value.
                        if (sToolTip != m_sToolTip)
                        {
                            m_sToolTip = sToolTip;
                            // rcToolTip is in unscrolled coordinates. The scroll offset is taken
                            // off, and the tip sits 2 pixels below the value.
                            m_tt.Show(sToolTip, this, rcToolTip.Left, rcToolTip.Bottom - nOffsetY + 2);
                        }
                    }
                    else
                        HideToolTip();
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + ".CtlPreview.OnMouseMove", ex);
                }
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);
                HideToolTip();
            }

            private void HideToolTip()
            {
                // m_sToolTip is null while no tip is shown.
                if (m_sToolTip == null)
                    return;
                m_sToolTip = null;
                m_tt.Hide(this);
            }
        }
    }
}
