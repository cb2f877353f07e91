/*
 * Lays out and paints a read-only preview of one contact: a photo pinned at the top left and,
 * beside it, a column of fields (name, company, phones, e-mails, addresses, home page, merge
 * reason and an optional log) that scrolls vertically. Init stores the contact, fonts, colors and
 * flags and then calls Recalc. Recalc measures every field with TextRenderer and stores, in
 * instance fields, a rectangle per field plus a flag marking text that was cut short. Draw,
 * GetToolTip, GetVirtualSize and GetVScrollParams only read those stored rectangles, so Recalc
 * must run again whenever the client size, font or contact changes. Static helpers give a minimum
 * size, a preferred size computed on a throwaway instance, and a proportional photo shrink.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Linq;

namespace DuplicateRemover
{
    /// <summary>
    /// Not bound to any control: the owner passes the Graphics, the client size and the current
    /// vertical scroll offset into each call, and this instance keeps only the last computed
    /// layout.
    /// </summary>
    internal class PreviewContactRender
    {
        private const string dbgMODULENAME = "PreviewContactRender";

    #region private: vars
        /// <summary>
        /// Contact being shown. When it is null, Recalc_ returns early and leaves the previous
        /// rectangles unchanged, Draw paints at most the border, and GetToolTip returns false.
        /// </summary>
        PreviewContact m_c;
        /// <summary>
        /// m_fntBold is rebuilt from m_fnt in Init. It is used for the full name, for the
        /// merge-reason caption, and for the company name when the full name is empty.
        /// </summary>
        private Font m_fnt;
        private Font m_fntBold;
        private Color m_clrFore;
        /// <summary>
        /// Color for the short note drawn to the right of a phone number; every other text uses
        /// m_clrFore.
        /// </summary>
        private Color m_clrForePhoneNote;
        /// <summary>
        /// Band of whole text lines starting at the left padding and spanning both the photo and
        /// text columns. Draw uses it as the clip, and MouseOnText and IsPartiallyVisible use its
        /// top and bottom to ignore lines scrolled out of view.
        /// </summary>
        private Rectangle m_rcTextClip;
        /// <summary>
        /// When set, Recalc decides whether a scrollbar is needed; when clear, the layout never
        /// reserves room for one.
        /// </summary>
        private bool m_bAutoVScroll;
        /// <summary>
        /// Area kept free for the scrollbar at the right edge, or an empty rectangle when the
        /// layout has no scrollbar. GetVScrollParams reports scrolling as needed only when this is
        /// non-empty.
        /// </summary>
        private Rectangle m_rcVScroll;
        private Size m_szClient;

        private int m_nTextLineHeight;  // height of one text line (for both rendeing text and calculating rectangles)

        /// <summary>
        /// When set, each value is measured and drawn as "name=value". _MesureText and DrawText
        /// both check this flag, so the rectangles match the text that is actually painted.
        /// </summary>
        private bool m_bShowPropNames;
        private bool m_bShowSimilarReasonLog;

        /// <summary>
        /// Photo rectangle in client coordinates. Draw does not shift it by the scroll offset, so
        /// the photo stays still while the text scrolls.
        /// </summary>
        Rectangle rcPhoto;

        Bitmap m_bmpDefaultPhoto;

        /// <summary>
        /// Each field pairs a layout rectangle with a tooltip flag. The rectangle is empty when the
        /// field's text is empty, and the flag is set when the measured text was truncated.
        /// GetToolTip offers a tooltip only for fields whose flag is set, except for the addresses.
        /// </summary>
        Rectangle rcFullName;
        bool bFullNameTT;
        Rectangle rcCompanyName;
        bool bCompanyNameTT;
        Rectangle rcJobTitle;
        bool bJobTitleTT;
        Rectangle rcDepartment;
        bool bDepartmentTT;
        Rectangle rcBusinessTelephoneNumber;
        bool bBusinessTelephoneNumberTT;
        /// <summary>
        /// Each Note rectangle holds the phone-kind label placed right after the number. It is
        /// empty when the number was truncated or the label would not fit whole.
        /// </summary>
        Rectangle rcBusinessTelephoneNumberNote;
        Rectangle rcBusiness2TelephoneNumber;
        bool bBusiness2TelephoneNumberTT;
        Rectangle rcBusiness2TelephoneNumberNote;
        Rectangle rcPrimaryTelephoneNumber;
        bool bPrimaryTelephoneNumberTT;
        Rectangle rcPrimaryTelephoneNumberNote;
        Rectangle rcMobileTelephoneNumber;
        bool bMobileTelephoneNumberTT;
        Rectangle rcMobileTelephoneNumberNote;
        Rectangle rcHomeTelephoneNumber;
        bool bHomeTelephoneNumberTT;
        Rectangle rcHomeTelephoneNumberNote;
        Rectangle rcEmail1Address;
        bool bEmail1AddressTT;
        Rectangle rcEmail2Address;
        bool bEmail2AddressTT;
        Rectangle rcEmail3Address;
        bool bEmail3AddressTT;
        Rectangle rcHomeAddress;
        bool bHomeAddressTT;
        Rectangle rcBusinessAddress;
        bool bBusinessAddressTT;
        Rectangle rcOtherAddress;
        bool bOtherAddressTT;
        Rectangle rcBusinessHomePage;
        bool bBusinessHomePageTT;

        /// <summary>
        /// Multi-line similarity log, laid out only when m_bShowSimilarReasonLog is set.
        /// </summary>
        Rectangle rcSimilarReasonLog;
        bool bSimilarReasonLogTT;

        /// <summary>
        /// H is the bold "why merge" caption, and V is the list of matching fields on the same line
        /// right after it. rcSimilarReasonFieldsTT spans both.
        /// </summary>
        Rectangle rcSimilarReasonFieldsH;
        Rectangle rcSimilarReasonFieldsV;
        bool bSimilarReasonFieldsTT;
        Rectangle rcSimilarReasonFieldsTT;  // one rectangle for both H + V for tooltip

        /// <summary>
        /// Static caches shared by all instances. The paddings are built on first access, and
        /// m_nMaxPhotoWidth_ uses 0 to mean "not yet computed".
        /// </summary>
        private static System.Nullable<System.Windows.Forms.Padding> m_padContent_;
        private static System.Nullable<System.Windows.Forms.Padding> m_padVScroll_;
        private static int m_nMaxPhotoWidth_;

        /// <summary>
        /// Content padding of 8, 8, 4, 1 (left, top, right, bottom) before Scale() is applied. It
        /// is computed once and reused by every instance and by the static size helpers.
        /// </summary>
        private static Padding padContent
        {
            get
            {
                if (!m_padContent_.HasValue)
                {
                    m_padContent_ = new Padding(8, 8, 4, 1).Scale();
                }
                return m_padContent_.Value;
            }
        }

        /// <summary>
        /// Only the right side is non-zero: a gap between the scrollbar and the client's right
        /// edge. The left and right sides of the scrollbar area both enter the width calculations.
        /// </summary>
        private static Padding padVScroll
        {
            get
            {
                if (!m_padVScroll_.HasValue)
                {
                    m_padVScroll_ = new Padding(0, 0, 4, 0).Scale();
                }
                return m_padVScroll_.Value;
            }
        }
    #endregion

        public int TextLineHeight
        {
            get { return m_nTextLineHeight; }
        }

        /// <summary>
        /// Recomputed on every read as 15 times the horizontal DPI factor, truncated. For example,
        /// a factor of 1.5 gives (int)22.5 = 22.
        /// </summary>
        private static int VScrollWidth
        {
            get
            {
                return (int)(15 * WinApi.PrimaryDPIScaleFactor.Width);
            }
        }

        /// <summary>
        /// Computed once on first read, so later changes to PrimaryDPIScaleFactor are not picked
        /// up. GetMinSize also uses it as the photo's maximum height.
        /// </summary>
        private static int PhotoMaxWidth
        {
            get
            {
                if (m_nMaxPhotoWidth_ == 0)
                {
                    m_nMaxPhotoWidth_ = (int)(65 * WinApi.PrimaryDPIScaleFactor.Width);
                }
                return m_nMaxPhotoWidth_;
            }
        }

        /// <summary>
        /// Falls back to the DefaultPhoto64x64 resource when the contact has no photo. The fallback
        /// is loaded once per instance and kept in m_bmpDefaultPhoto.
        /// </summary>
        private Bitmap Photo
        {
            get
            {
                if (m_c.Photo != null)
                {
                    return m_c.Photo;
                }
                else
                {
                    if (m_bmpDefaultPhoto == null)
                    {
                        m_bmpDefaultPhoto = Properties.Resources.DefaultPhoto64x64;
                    }
                    return m_bmpDefaultPhoto;
                }
            }
        }
        /// <summary>
        /// Size of the current bitmap passed through Scale(), or 0x0 when Photo yields null.
        /// </summary>
        private Size PhotoSize
        {
            get
            {
                var bmp = this.Photo;
                if (bmp == null)
                    return new Size(0, 0);
                return bmp.Size.Scale();
            }
        }

        /// <summary>
        /// Must be called before any other instance method. Until it runs, m_nTextLineHeight is 0
        /// and Recalc_ divides by it. The contact's text fields must be non-null, because their
        /// Length is read directly.
        /// </summary>
        public void Init(Graphics g, Size szClient, Font fnt, Color clrFore, Color clrForePhoneNote, PreviewContact c, bool bAutoVScroll, bool bShowPropNames, bool bShowSimilarReasonLog)
        {
            // Font is compared by reference, so the bold variant is recreated only when a
            // different Font object is passed in.
            if ((m_fnt == null) || (m_fnt != fnt))
            {
                m_fnt = fnt;
                m_fntBold = new Font(fnt.FontFamily, fnt.Size, FontStyle.Bold);
            }
            m_c = c;
            this.m_clrFore = clrFore;
            m_clrForePhoneNote = clrForePhoneNote;
            this.m_bAutoVScroll = bAutoVScroll;
            m_rcVScroll = new Rectangle();
            m_szClient = szClient;
            m_rcTextClip = new Rectangle();
            this.m_bShowPropNames = bShowPropNames;
            this.m_bShowSimilarReasonLog = bShowSimilarReasonLog;

            // Font.Height serves as the vertical grid: single-line fields take exactly one line,
            // and multi-line fields, the scrollbar and the clip are rounded to whole lines.
            m_nTextLineHeight = m_fnt.Height;

            Recalc(g, szClient);
        }

    #region Public method: Recalc
        /// <summary>
        /// With auto-scroll on, the layout runs once without a scrollbar. If the content is taller
        /// than the client, it runs again with the scrollbar's width removed from the text column.
        /// The second pass can wrap addresses onto more lines, and its result is kept as is.
        /// </summary>
        public void Recalc(Graphics g, Size szClient)
        {
            if (!m_bAutoVScroll)
            {
                Recalc_(g, szClient, false);
                return;
            }
            // GetVirtualSize reads the rectangles this first pass just produced. m_rcVScroll is
            // empty at this point, so only the content decides.
            Recalc_(g, szClient, false);
            if (GetVirtualSize().Height > szClient.Height)
            {
                // Indent right part to make room for VScroll only in one case: vscroll is actually used!
                Recalc_(g, szClient, true);
            }
        }
    #endregion

    #region Private method: Recalc_
        /// <summary>
        /// Places the photo first, then stacks the fields top to bottom in the text column at
        /// ptHere. Each measured rectangle's height advances ptHere, so an empty field takes no
        /// space. The merge-reason row and the log then go below the photo when there is one.
        /// </summary>
        private void Recalc_(Graphics g, Size szClient, bool bVScrollVisible)
        {
            // Inner client height. It limits the photo's height and decides which axis the photo
            // shrinks along.
            int nMaxHeight = szClient.Height - padContent.Top - padContent.Bottom;
            int nX = padContent.Left;
            int nY = padContent.Top;

            m_szClient = szClient;

            if (m_c == null)
            {
                return;
            }

            // Photo
            if (this.Photo == null)
            {
                rcPhoto = new Rectangle();
            }
            else
            {
                // Vertical align: top
                // Horizontal align: left
                // Scale down while saving proportions

                int nOffsetX = nX, nOffsetY = nY;   // for every elem
                int nW, nH;

                nW = PhotoSize.Width;
                nH = PhotoSize.Height;

                // Shrinks the photo proportionally with integer math. For example, with max width
                // 65 and nMaxHeight 200, a 130x100 photo is only too wide, so nH = 100*65/130 = 50
                // and nW = 65. A 130x400 photo exceeds both limits with equal ratios (2 and 2), so
                // the width branch wins the tie: nH = 400*65/130 = 200 and nW = 65.
                if ((nW > PhotoMaxWidth) && (nH > nMaxHeight))
                {
                    if ((nW / (double)PhotoMaxWidth) >= (nH / (double)nMaxHeight))
                    {
                        // stretch width
                        nH = nH * PhotoMaxWidth / nW;       // 240 / 3.35 = 71.64
                        nW = PhotoMaxWidth;                 // 200
                    }
                    else
                    {
                        // stretch height
                        nW = nW * nMaxHeight / nH;          // 480 / 2 = 240
                        nH = nMaxHeight;                    // 240
                    }
                }
                else if (nW > PhotoMaxWidth)
                {
                    // stretch width
                    nH = nH * PhotoMaxWidth / nW;
                    nW = PhotoMaxWidth;
                }
                else if (nH > nMaxHeight)
                {
                    // stretch height
                    nW = nW * nMaxHeight / nH;
                    nH = nMaxHeight;
                }
                // Uses the start of the content area, before nX is moved past the photo.
                rcPhoto = new Rectangle(nOffsetX, nOffsetY, nW, nH);

                // Sets nX to 2*nX + nW. With a left padding of 8 and a photo 65 wide, the text
                // column starts at 8 + 65 + 8 = 81, leaving a gap equal to the left padding.
                nX += (nW + nX) / 1;   // 2 --> 1;  We don't center photo anymore
            }

            // Moves the photo 2 px right and down after nX was already advanced, so the text
            // column does not move. Draw's 1 px frame is drawn one pixel outside this rectangle.
            if (!rcPhoto.IsEmpty) rcPhoto.Offset(2, 2);

            // Calc visible lines count
            int nVisLinesCount = (szClient.Height - padContent.Top - padContent.Bottom) / this.TextLineHeight;

            // Scroll bar
            if (!bVScrollVisible)
            {
                m_rcVScroll = new Rectangle();
            }
            else
            {
                // Sits flush right, leaving padVScroll.Right to the edge, and is exactly as tall
                // as the visible whole lines.
                m_rcVScroll = new Rectangle(szClient.Width - (VScrollWidth + padVScroll.Right), padContent.Top, VScrollWidth, nVisLinesCount * TextLineHeight);
            }

            // (size available for width)
            int nWidthRight = szClient.Width - nX - padContent.Right - (!bVScrollVisible ? 0 : (padVScroll.Left + m_rcVScroll.Width + padVScroll.Right));
            Point ptHere = new Point(nX, nY);
            // The clip starts at the left padding rather than at nX, so the merge row and the log,
            // which can sit under the photo, are still clipped to whole lines.
            m_rcTextClip = new Rectangle(new Point(padContent.Left, nY), new Size(nX - padContent.Left + nWidthRight, nVisLinesCount * TextLineHeight));

            // FullName
            this.rcFullName = this.MesureSingleLineText(g, this.m_c.FullName, Globals.Lang["LID_PROPC_FULLNAME"], out bFullNameTT, this.m_fntBold, ptHere, new Size(nWidthRight, this.TextLineHeight));
            ptHere.Offset(0, this.rcFullName.Height);

            // CompanyName
            Font fntCompanyJobTitle = (this.m_c.FullName.Length == 0) ? this.m_fntBold : this.m_fnt;
            this.rcCompanyName = this.MesureSingleLineText(g, this.m_c.CompanyName, Globals.Lang["LID_PROPC_COMPANYNAME"], out bCompanyNameTT, fntCompanyJobTitle, ptHere, new Size(nWidthRight, this.TextLineHeight));
            ptHere.Offset(0, this.rcCompanyName.Height);

            // JobTitle
            this.rcJobTitle = this.MesureSingleLineText(g, this.m_c.JobTitle, Globals.Lang["LID_PROPC_JOBTITLE"], out bJobTitleTT, this.m_fnt, ptHere, new Size(nWidthRight, this.TextLineHeight));
            ptHere.Offset(0, this.rcJobTitle.Height);

            // Department
            this.rcDepartment = this.MesureSingleLineText(g, this.m_c.Department, Globals.Lang["LID_PROPC_DEPARTMENT"], out bDepartmentTT, this.m_fnt, ptHere, new Size(nWidthRight, this.TextLineHeight));
            ptHere.Offset(0, this.rcDepartment.Height);

            // BusinessTelephoneNumber
            this.rcBusinessTelephoneNumber = this.MesureSingleLinePhone(g, this.m_c.BusinessTelephoneNumber, Globals.Lang["LID_PROPC_BUSINESSTELEPHONENUMBER"], out bBusinessTelephoneNumberTT, this.m_fnt, ptHere, new Size(nWidthRight, this.TextLineHeight), Globals.Lang["LID_PREVIEW_CONTACT_PHONE_WORK"], ref rcBusinessTelephoneNumberNote);
            ptHere.Offset(0, this.rcBusinessTelephoneNumber.Height);

            // Business2TelephoneNumber
            this.rcBusiness2TelephoneNumber = this.MesureSingleLinePhone(g, this.m_c.Business2TelephoneNumber, Globals.Lang["LID_PROPC_BUSINESS2TELEPHONENUMBER"], out bBusiness2TelephoneNumberTT, this.m_fnt, ptHere, new Size(nWidthRight, this.TextLineHeight), Globals.Lang["LID_PREVIEW_CONTACT_PHONE_WORK"], ref rcBusiness2TelephoneNumberNote);
            ptHere.Offset(0, this.rcBusiness2TelephoneNumber.Height);

            // PrimaryTelephoneNumber
            this.rcPrimaryTelephoneNumber = this.MesureSingleLinePhone(g, this.m_c.PrimaryTelephoneNumber, Globals.Lang["LID_PROPC_PRIMARYTELEPHONENUMBER"], out bPrimaryTelephoneNumberTT, this.m_fnt, ptHere, new Size(nWidthRight, this.TextLineHeight), Globals.Lang["LID_PREVIEW_CONTACT_PHONE_PRIMARY"], ref rcPrimaryTelephoneNumberNote);
            ptHere.Offset(0, this.rcPrimaryTelephoneNumber.Height);

            // MobileTelephoneNumber
            this.rcMobileTelephoneNumber = this.MesureSingleLinePhone(g, this.m_c.MobileTelephoneNumber, Globals.Lang["LID_PROPC_MOBILETELEPHONENUMBER"], out bMobileTelephoneNumberTT, this.m_fnt, ptHere, new Size(nWidthRight, this.TextLineHeight), Globals.Lang["LID_PREVIEW_CONTACT_PHONE_MOBILE"], ref rcMobileTelephoneNumberNote);
            ptHere.Offset(0, this.rcMobileTelephoneNumber.Height);

            // HomeTelephoneNumber
            this.rcHomeTelephoneNumber = this.MesureSingleLinePhone(g, this.m_c.HomeTelephoneNumber, Globals.Lang["LID_PROPC_HOMETELEPHONENUMBER"], out bHomeTelephoneNumberTT, this.m_fnt, ptHere, new Size(nWidthRight, this.TextLineHeight), Globals.Lang["LID_PREVIEW_CONTACT_PHONE_HOME"], ref rcHomeTelephoneNumberNote);
            ptHere.Offset(0, this.rcHomeTelephoneNumber.Height);

            // Email1Address
            this.rcEmail1Address = this.MesureSingleLineText(g, this.m_c.Email1Address, Globals.Lang["LID_PROPC_EMAIL1ADDRESS"], out bEmail1AddressTT, this.m_fnt, ptHere, new Size(nWidthRight, this.TextLineHeight));
            ptHere.Offset(0, this.rcEmail1Address.Height);

            // Email2Address
            this.rcEmail2Address = this.MesureSingleLineText(g, this.m_c.Email2Address, Globals.Lang["LID_PROPC_EMAIL2ADDRESS"], out bEmail2AddressTT, this.m_fnt, ptHere, new Size(nWidthRight, this.TextLineHeight));
            ptHere.Offset(0, this.rcEmail2Address.Height);

            // Email3Address
            this.rcEmail3Address = this.MesureSingleLineText(g, this.m_c.Email3Address, Globals.Lang["LID_PROPC_EMAIL3ADDRESS"], out bEmail3AddressTT, this.m_fnt, ptHere, new Size(nWidthRight, this.TextLineHeight));
            ptHere.Offset(0, this.rcEmail3Address.Height);

            // HomeAddress
            this.rcHomeAddress = this.MesureMultiLineText(g, this.m_c.HomeAddress.FullAddress, Globals.Lang["LID_PROPC_HOMEADDRESS"], out bHomeAddressTT, this.m_fnt, ptHere, new Size(nWidthRight, this.TextLineHeight * 10));
            ptHere.Offset(0, this.rcHomeAddress.Height);

            // BusinessAddress
            this.rcBusinessAddress = this.MesureMultiLineText(g, this.m_c.BusinessAddress.FullAddress, Globals.Lang["LID_PROPC_BUSINESSADDRESS"], out bBusinessAddressTT, this.m_fnt, ptHere, new Size(nWidthRight, this.TextLineHeight * 10));
            ptHere.Offset(0, this.rcBusinessAddress.Height);

            // OtherAddress
            this.rcOtherAddress = this.MesureMultiLineText(g, this.m_c.OtherAddress.FullAddress, Globals.Lang["LID_PROPC_OTHERADDRESS"], out bOtherAddressTT, this.m_fnt, ptHere, new Size(nWidthRight, this.TextLineHeight * 10));
            ptHere.Offset(0, this.rcOtherAddress.Height);

            // BusinessHomePage
            this.rcBusinessHomePage = this.MesureSingleLineText(g, this.m_c.BusinessHomePage, Globals.Lang["LID_PROPC_BUSINESSHOMEPAGE"], out bBusinessHomePageTT, this.m_fnt, ptHere, new Size(nWidthRight, this.TextLineHeight));
            ptHere.Offset(0, this.rcBusinessHomePage.Height);

            // SimilarReasonFields:   H + V layout:       (reason) + (similar fields: Email1, Email2, Email3)
            //                        tooltip:            SimilarReasonFieldsH(rcSimilarReasonFieldsH) + SimilarReasonFieldsV(rcSimilarReasonFieldsV)
            if (string.IsNullOrEmpty(this.m_c.SimilarReasonFields))
            {
                this.rcSimilarReasonFieldsH = new Rectangle();
                this.rcSimilarReasonFieldsV = new Rectangle();
                this.bSimilarReasonFieldsTT = false;
                this.rcSimilarReasonFieldsTT = new Rectangle();
            }
            else
            {
                Point ptSimilarReasonFields;
                Size szProposedSimilarReasonFields;
                // Without a photo, the row simply continues in the text column.
                if (this.rcPhoto.IsEmpty)
                {
                    ptSimilarReasonFields = ptHere;
                    szProposedSimilarReasonFields = new Size(nWidthRight, this.TextLineHeight);
                }
                else
                {
                    // With a photo, the row starts at the left padding under the photo. If the
                    // fields ended above the photo's bottom, Y is pushed down to the next line
                    // boundary below the photo.
                    ptSimilarReasonFields = new Point(padContent.Left, ptHere.Y);
                    if (ptSimilarReasonFields.Y < this.rcPhoto.Bottom)
                    {
                        // Ceiling division onto the line grid. For example, a photo bottom of 75,
                        // a top padding of 8 and a line height of 15 give (75 - 8 + 14) / 15 = 5
                        // blocks, so Y = 8 + 75 = 83.
                        int nBlocksCount = (this.rcPhoto.Bottom - padContent.Top + this.m_nTextLineHeight - 1) / this.m_nTextLineHeight;
                        ptSimilarReasonFields.Y = padContent.Top + nBlocksCount * this.m_nTextLineHeight;
                    }
                    // Widens the row by the distance it moved left, so it spans both the photo
                    // column and the text column.
                    szProposedSimilarReasonFields = new Size(nWidthRight + (ptHere.X - ptSimilarReasonFields.X), TextLineHeight);
                }

                // H layout
                bool bElipsis;
                // The caption is measured bold with no property-name prefix. Its bElipsis decides
                // whether there is any room left for the field list.
                Rectangle rcReasonCaption = this.MesureSingleLineText(g, Globals.Lang["LID_PREVIEW_CONTACT_WHY_MERGE"], "", out bElipsis, this.m_fntBold, ptSimilarReasonFields, szProposedSimilarReasonFields);

                // V layout
                Rectangle rcReasonFields;
                // A truncated caption already fills the row, so the field list gets no rectangle
                // and is not drawn.
                if (bElipsis)
                {
                    rcReasonFields = new Rectangle();
                }
                else
                {
                    Point ptReasonFields = new Point(rcReasonCaption.Right, ptSimilarReasonFields.Y);
                    // The field list gets what is left of the row to the right of the caption.
                    Size szReasonFields = new Size(szProposedSimilarReasonFields.Width - (ptReasonFields.X - ptSimilarReasonFields.X), szProposedSimilarReasonFields.Height);
                    rcReasonFields = this.MesureSingleLineText(g, this.m_c.SimilarReasonFields, "", out bElipsis, this.m_fnt, ptReasonFields, szReasonFields);
                }
                this.rcSimilarReasonFieldsH = rcReasonCaption;
                this.rcSimilarReasonFieldsV = rcReasonFields;
                // Comes from the last measurement taken: the field list when it was measured,
                // otherwise the caption.
                this.bSimilarReasonFieldsTT = bElipsis;
                this.rcSimilarReasonFieldsTT = this.rcSimilarReasonFieldsH;
                if (rcReasonFields.IsEmpty)
                {
                    this.rcSimilarReasonFieldsTT = rcReasonCaption;
                }
                else
                {
                    // One rectangle running from the caption's left edge to the field list's right
                    // edge, so hovering over either part shows the tooltip.
                    this.rcSimilarReasonFieldsTT = new Rectangle(rcReasonCaption.X, rcReasonCaption.Y, rcReasonFields.Right - rcReasonCaption.Left, rcReasonCaption.Height);
                }

                // The reason row is always exactly one line tall.
                ptHere.Y = ptSimilarReasonFields.Y + this.m_nTextLineHeight;
            }

            // SimilarReasonLog
            if (m_bShowSimilarReasonLog)
            {
                Point ptSimilarReasonLog;
                Size szProposedSimilarReasonLog;
                if (rcPhoto.IsEmpty)
                {
                    ptSimilarReasonLog = ptHere;
                    szProposedSimilarReasonLog = new Size(nWidthRight, TextLineHeight * 20);
                }
                else
                {
                    ptSimilarReasonLog = new Point(padContent.Left, ptHere.Y);
                    if (ptSimilarReasonLog.Y < rcPhoto.Bottom)
                    {
                        // ptSimilarReasonLog.Y moves down below the photo, aligned to a text line
                        int nBlocksCount = (rcPhoto.Bottom - padContent.Top + m_nTextLineHeight - 1) / m_nTextLineHeight;
                        ptSimilarReasonLog.Y = padContent.Top + nBlocksCount * m_nTextLineHeight;
                    }
                    szProposedSimilarReasonLog = new Size(nWidthRight + (ptHere.X - ptSimilarReasonLog.X), TextLineHeight * 20);
                }
                rcSimilarReasonLog = this.MesureMultiLineText(g, this.m_c.SimilarReasonLog, "", out bSimilarReasonLogTT, this.m_fnt, ptSimilarReasonLog, szProposedSimilarReasonLog);
                // Advances ptHere past the log.
                ptHere.Y = ptSimilarReasonLog.Y + rcSimilarReasonLog.Height;
            }
        }
    #endregion

    #region Public method: Draw
        /// <summary>
        /// Paints from the last Recalc. Text rectangles are shifted up by nViewOffsetY, while the
        /// border, the photo and its frame stay fixed.
        /// </summary>
        public void Draw(Graphics g, int nViewOffsetY, bool bDrawBorder)
        {
            if (bDrawBorder)
            {
                // Drawn from the size stored by the last Recalc, not from the Graphics bounds.
                g.DrawRectangle(Pens.Black, 0, 0, m_szClient.Width - 1, m_szClient.Height - 1);
            }

            if (m_c == null) return;

            // VScroll rect
            if (!m_rcVScroll.IsEmpty)
            {
                // The scrollbar area itself is left to the owner. It is only outlined when
                // Globals.IsDebug is set.
                if (Globals.IsDebug) g.DrawRectangle(Pens.Black, m_rcVScroll);
            }

            // Photo
            if (this.Photo != null)
            {
                // Drawn before the clip is set and without the scroll offset, so the photo is
                // never clipped to the text lines.
                g.DrawImage(this.Photo, rcPhoto);
                g.DrawRectangle(Pens.Black, new Rectangle(rcPhoto.Left - 1, rcPhoto.Top - 1, rcPhoto.Width + 1, rcPhoto.Height + 1));
            }
            else if (!rcPhoto.IsEmpty)
            {
                g.DrawRectangle(Pens.Black, new Rectangle(rcPhoto.Left - 1, rcPhoto.Top - 1, rcPhoto.Width + 1, rcPhoto.Height + 1));
            }

            // Text right part
            if (m_rcTextClip.Width > 0 && m_rcTextClip.Height > 0)
            {
                // Replaces any clip already on g and stays in effect after Draw returns. Text
                // below the last whole visible line is cut off.
                g.SetClip(m_rcTextClip, CombineMode.Replace);
            }
            // Fonts and property names match those used during measurement. Any mismatch would
            // draw text wider than its stored rectangle and cut it off with an ellipsis.
            DrawSingleLineText(g, m_c.FullName, Globals.Lang["LID_PROPC_FULLNAME"], m_fntBold, rcFullName, nViewOffsetY);
            DrawSingleLineText(g, m_c.CompanyName, Globals.Lang["LID_PROPC_COMPANYNAME"], (m_c.FullName.Length == 0) ? m_fntBold : m_fnt, rcCompanyName, nViewOffsetY);
            DrawSingleLineText(g, m_c.JobTitle, Globals.Lang["LID_PROPC_JOBTITLE"], m_fnt, rcJobTitle, nViewOffsetY);
            DrawSingleLineText(g, m_c.Department, Globals.Lang["LID_PROPC_DEPARTMENT"], m_fnt, rcDepartment, nViewOffsetY);
            DrawSingleLinePhone(g, m_c.BusinessTelephoneNumber, Globals.Lang["LID_PROPC_BUSINESSTELEPHONENUMBER"], m_fnt, rcBusinessTelephoneNumber, nViewOffsetY, Globals.Lang["LID_PREVIEW_CONTACT_PHONE_WORK"], rcBusinessTelephoneNumberNote);
            DrawSingleLinePhone(g, m_c.Business2TelephoneNumber, Globals.Lang["LID_PROPC_BUSINESS2TELEPHONENUMBER"], m_fnt, rcBusiness2TelephoneNumber, nViewOffsetY, Globals.Lang["LID_PREVIEW_CONTACT_PHONE_WORK"], rcBusiness2TelephoneNumberNote);
            DrawSingleLinePhone(g, m_c.PrimaryTelephoneNumber, Globals.Lang["LID_PROPC_PRIMARYTELEPHONENUMBER"], m_fnt, rcPrimaryTelephoneNumber, nViewOffsetY, Globals.Lang["LID_PREVIEW_CONTACT_PHONE_PRIMARY"], rcPrimaryTelephoneNumberNote);
            DrawSingleLinePhone(g, m_c.MobileTelephoneNumber, Globals.Lang["LID_PROPC_MOBILETELEPHONENUMBER"], m_fnt, rcMobileTelephoneNumber, nViewOffsetY, Globals.Lang["LID_PREVIEW_CONTACT_PHONE_MOBILE"], rcMobileTelephoneNumberNote);
            DrawSingleLinePhone(g, m_c.HomeTelephoneNumber, Globals.Lang["LID_PROPC_HOMETELEPHONENUMBER"], m_fnt, rcHomeTelephoneNumber, nViewOffsetY, Globals.Lang["LID_PREVIEW_CONTACT_PHONE_HOME"], rcHomeTelephoneNumberNote); 
            DrawSingleLineText(g, m_c.Email1Address, Globals.Lang["LID_PROPC_EMAIL1ADDRESS"], m_fnt, rcEmail1Address, nViewOffsetY);
            DrawSingleLineText(g, m_c.Email2Address, Globals.Lang["LID_PROPC_EMAIL2ADDRESS"], m_fnt, rcEmail2Address, nViewOffsetY);
            DrawSingleLineText(g, m_c.Email3Address, Globals.Lang["LID_PROPC_EMAIL3ADDRESS"], m_fnt, rcEmail3Address, nViewOffsetY);
            DrawMultiLineText(g, m_c.HomeAddress.FullAddress, Globals.Lang["LID_PROPC_HOMEADDRESS"], m_fnt, rcHomeAddress, nViewOffsetY);
            DrawMultiLineText(g, m_c.BusinessAddress.FullAddress, Globals.Lang["LID_PROPC_BUSINESSADDRESS"], m_fnt, rcBusinessAddress, nViewOffsetY);
            DrawMultiLineText(g, m_c.OtherAddress.FullAddress, Globals.Lang["LID_PROPC_OTHERADDRESS"], m_fnt, rcOtherAddress, nViewOffsetY);
            DrawSingleLineText(g, m_c.BusinessHomePage, Globals.Lang["LID_PROPC_BUSINESSHOMEPAGE"], m_fnt, rcBusinessHomePage, nViewOffsetY);
            // When SimilarReasonFields is empty, both reason rectangles are empty and these calls
            // draw nothing.
            DrawSingleLineText(g, Globals.Lang["LID_PREVIEW_CONTACT_WHY_MERGE"], "", m_fntBold, rcSimilarReasonFieldsH, nViewOffsetY);
            DrawSingleLineText(g, m_c.SimilarReasonFields, "", m_fnt, rcSimilarReasonFieldsV, nViewOffsetY);
            if (m_bShowSimilarReasonLog)
            {
                DrawMultiLineText(g, m_c.SimilarReasonLog, "", m_fnt, rcSimilarReasonLog, nViewOffsetY);
            }
        }
    #endregion

    #region Public static method: HasVisibleData
        /// <summary>
        /// Checks the contact's own data. The default photo does not count, and the log counts only
        /// when it would be shown. The three address objects must be non-null, because FullAddress
        /// is read directly.
        /// </summary>
        public static bool HasVisibleData(PreviewContact c, bool bShowSimilarReasonLog)
        {
            if (c.Photo != null) return true;
            return !string.IsNullOrEmpty(c.FullName) || !string.IsNullOrEmpty(c.CompanyName) || !string.IsNullOrEmpty(c.JobTitle) || !string.IsNullOrEmpty(c.Department)
                || !string.IsNullOrEmpty(c.BusinessTelephoneNumber) || !string.IsNullOrEmpty(c.Business2TelephoneNumber) || !string.IsNullOrEmpty(c.PrimaryTelephoneNumber) || !string.IsNullOrEmpty(c.MobileTelephoneNumber) || !string.IsNullOrEmpty(c.HomeTelephoneNumber)
                || !string.IsNullOrEmpty(c.Email1Address) || !string.IsNullOrEmpty(c.Email2Address) || !string.IsNullOrEmpty(c.Email3Address)
                || !string.IsNullOrEmpty(c.HomeAddress.FullAddress) || !string.IsNullOrEmpty(c.BusinessAddress.FullAddress) || !string.IsNullOrEmpty(c.OtherAddress.FullAddress)
                || !string.IsNullOrEmpty(c.BusinessHomePage)
                || !string.IsNullOrEmpty(c.SimilarReasonFields)
                || (bShowSimilarReasonLog && !string.IsNullOrEmpty(c.SimilarReasonLog));
        }
    #endregion

    #region Public method: GetVirtualSize
        /// <summary>
        /// Smallest size that holds every laid-out rectangle plus its padding. An empty rectangle
        /// contributes (0,0), so absent fields never stretch the result.
        /// </summary>
        public Size GetVirtualSize()
        {
            Point ptRightBottom = new Point(0, 0);

            // The photo is padded on the right by padContent.Left, so the gap after it equals the
            // gap before it. All other rectangles get padContent.Right and padContent.Bottom.
            Point[] arr = new Point[] {
                RightBottom(this.m_rcVScroll),
                RightBottom(this.rcPhoto, padContent.Left, padContent.Bottom),
                RightBottom(this.rcFullName),
                RightBottom(this.rcCompanyName),
                RightBottom(this.rcJobTitle),
                RightBottom(this.rcDepartment),
                RightBottom(this.rcBusinessTelephoneNumber),
                    RightBottom(this.rcBusinessTelephoneNumberNote),
                RightBottom(this.rcBusiness2TelephoneNumber),
                    RightBottom(this.rcBusiness2TelephoneNumberNote),
                RightBottom(this.rcPrimaryTelephoneNumber),
                    RightBottom(this.rcPrimaryTelephoneNumberNote),
                RightBottom(this.rcMobileTelephoneNumber),
                    RightBottom(this.rcMobileTelephoneNumberNote),
                RightBottom(this.rcHomeTelephoneNumber),
                    RightBottom(this.rcHomeTelephoneNumberNote),
                RightBottom(this.rcEmail1Address),
                RightBottom(this.rcEmail2Address),
                RightBottom(this.rcEmail3Address),
                RightBottom(this.rcHomeAddress),
                RightBottom(this.rcBusinessAddress),
                RightBottom(this.rcOtherAddress),
                RightBottom(this.rcBusinessHomePage),
                RightBottom(this.rcSimilarReasonFieldsH),
                RightBottom(this.rcSimilarReasonFieldsV),
                RightBottom(this.rcSimilarReasonLog)
            };

            for(int i=0; i<arr.GetLength(0); i++)
            {
                if (ptRightBottom.X < arr[i].X) ptRightBottom.X = arr[i].X;
                if (ptRightBottom.Y < arr[i].Y) ptRightBottom.Y = arr[i].Y;
            }

            return new Size(ptRightBottom.X, ptRightBottom.Y);
        }

        /// <summary>
        /// For example, a rectangle with right 200 and bottom 23, and paddings of 4 and 1, yields
        /// (204, 24).
        /// </summary>
        private static Point RightBottom(Rectangle rc)
        {
            return RightBottom(rc, padContent.Right, padContent.Bottom);
        }

        private static Point RightBottom(Rectangle rc, int OffsetX, int OffsetY)
        {
            // IsEmpty is true only when location and size are all zero. That is the form
            // _MesureText returns for empty text.
            if (rc.IsEmpty) return new Point(0, 0);
            return new Point(rc.Right + OffsetX, rc.Bottom + OffsetY);
        }
    #endregion

    #region Private rendering methods
        /// <summary>
        /// Measures one line with an end ellipsis and ModifyString, so truncation can be detected.
        /// A non-zero height is forced to exactly one TextLineHeight, which keeps every single-line
        /// field on the line grid.
        /// </summary>
        private Rectangle MesureSingleLineText(Graphics g, string sText, string sPropName, out bool bElipsis, Font fnt, Point pt, Size szProposed)
        {
            Rectangle rcText = _MesureText(g, sText, sPropName, out bElipsis, fnt, pt, szProposed, TextFormatFlags.EndEllipsis | TextFormatFlags.ModifyString | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
            if (rcText.Height > 0)
            {
                rcText.Height = this.TextLineHeight;
            }
            return rcText;
        }

        /// <summary>
        /// Measures the number first. The kind label is tried only when the number was not
        /// truncated and ends before the right limit. The label gets the remaining width and is
        /// kept only if it fits whole; otherwise rcPhoneNote is cleared.
        /// </summary>
        private Rectangle MesureSingleLinePhone(Graphics g, string sPhone, string sPropName, out bool bElipsis, Font fnt, Point pt, Size szProposed, string sPhoneNote, ref Rectangle rcPhoneNote)
        {
            Rectangle rcPhone = this.MesureSingleLineText(g, sPhone, sPropName, out bElipsis, fnt, pt, szProposed);

            bool bNote = false;
            if (rcPhone.Width > 0 && !bElipsis)
            {
                Point pt1 = new Point(rcPhone.Right, pt.Y);
                if (pt1.X < (pt.X + szProposed.Width))
                {
                    bool bNoteElipsis;
                    rcPhoneNote = this.MesureSingleLineText(g, sPhoneNote, null, out bNoteElipsis, fnt, pt1, new Size(pt.X + szProposed.Width - pt1.X, szProposed.Height));
                    bNote = !bNoteElipsis;
                }
            }
            if (!bNote)
            {
                rcPhoneNote = new Rectangle();
            }
            return rcPhone;
        }

        /// <summary>
        /// Wraps text word by word within szProposed, then rounds the measured height to the
        /// nearest whole number of lines.
        /// </summary>
        private Rectangle MesureMultiLineText(Graphics g, string sText, string sPropName, out bool bElipsis, Font fnt, Point pt, Size szProposed)
        {
            Rectangle rcText = this._MesureText(g, sText, sPropName, out bElipsis, fnt, pt, szProposed, TextFormatFlags.ModifyString | TextFormatFlags.NoPrefix | TextFormatFlags.WordEllipsis);

            if (rcText.Height > 0)
            {
                // For example, a measured height of 44 with 15 px lines gives Math.Round(2.93) = 3
                // lines, or 45 px. A height of 37 gives 2.47, rounded to 2 lines, or 30 px.
                int nValignedHeight = (int)Math.Round((float)rcText.Height / this.TextLineHeight) * this.TextLineHeight;
                rcText.Height = nValignedHeight;
            }

            return rcText;
        }

        /// <summary>
        /// Empty text yields an empty rectangle with no truncation. Otherwise the measured size is
        /// returned at pt, and bElipsis reports whether MeasureText changed the measured string.
        /// </summary>
        private Rectangle _MesureText(Graphics g, string sText, string sPropName, out bool bElipsis, Font fnt, Point pt, Size szProposed, TextFormatFlags nFlags)
        {
            if (sText.Length == 0)
            {
                bElipsis = false;
                return new Rectangle();
            }
            else
            {
                string sMeasured = sText + " ";
                // Builds sMeasured as a separate string equal to sText. The later comparison
                // detects truncation only if MeasureText alters sMeasured's contents under
                // ModifyString while sText keeps the original.
                sMeasured = sMeasured.Substring(0, sText.Length);
                if (this.m_bShowPropNames && !string.IsNullOrEmpty(sPropName))
                {
                    // Both strings get the same prefix as separate instances, so the comparison
                    // below still works when property names are shown.
                    sMeasured = sPropName + "=" + sText;
                    sText = sPropName + "=" + sText;
                }
                Size szText = TextRenderer.MeasureText(g, sMeasured, fnt, szProposed, nFlags);
                // True only when the measured string no longer equals the full text, which happens
                // when TextRenderer cut it to fit.
                bElipsis = (sText != sMeasured);
                return new Rectangle(pt, szText);
            }
        }

        /// <summary>
        /// Skips empty rectangles and empty text. It applies the same "name=value" prefix as
        /// _MesureText and shifts the rectangle up by the scroll offset.
        /// </summary>
        private void DrawText(Graphics g, string sText, string sPropName, Font fntText, Rectangle rcText, int nViewOffsetY, Color clrFore, TextFormatFlags nFlags)
        {
            if (rcText.IsEmpty) return;

            Rectangle rcTextN = rcText;
            rcTextN.Offset(0, -nViewOffsetY);

            if (sText.Length > 0)
            {
                if (this.m_bShowPropNames && !string.IsNullOrEmpty(sPropName))
                {
                    sText = sPropName + "=" + sText;
                }

                // PreserveGraphicsClipping makes TextRenderer honor the clip set in Draw; without
                // it, scrolled text could spill outside the visible lines.
                TextRenderer.DrawText(g, sText, fntText, rcTextN, clrFore, Color.Transparent, nFlags | TextFormatFlags.PreserveGraphicsClipping);
            }
        }

        private void DrawSingleLineText(Graphics g, string sText, string sPropName, Font fntText, Rectangle rcText, int nViewOffsetY, Color clrFore)
        {
            this.DrawText(g, sText, sPropName, fntText, rcText, nViewOffsetY, clrFore, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
        }

        private void DrawSingleLineText(Graphics g, string sText, string sPropName, Font fntText, Rectangle rcText, int nViewOffsetY)
        {
            this.DrawSingleLineText(g, sText, sPropName, fntText, rcText, nViewOffsetY, this.m_clrFore);
        }

        private void DrawSingleLinePhone(Graphics g, string sPhone, string sPropName, Font fnt, Rectangle rcPhone, int nViewOffsetY, string sNote, Rectangle rcNote)
        {
            this.DrawSingleLineText(g, sPhone, sPropName, fnt, rcPhone, nViewOffsetY);
            // The label uses its own color and no property-name prefix. An empty rcNote means the
            // label did not fit, so it is not drawn.
            this.DrawSingleLineText(g, sNote, null, fnt, rcNote, nViewOffsetY, this.m_clrForePhoneNote);
        }

        /// <summary>
        /// Uses the same word-wrap flags as MesureMultiLineText, minus ModifyString, so the text
        /// wraps the same way it was measured.
        /// </summary>
        private void DrawMultiLineText(Graphics g, string sText, string sPropName, Font fntText, Rectangle rcText, int nViewOffsetY)
        {
            this.DrawText(g, sText, sPropName, fntText, rcText, nViewOffsetY, this.m_clrFore, TextFormatFlags.NoPrefix | TextFormatFlags.WordEllipsis);
        }
    #endregion

    #region Public static method: CalcPreferredSize(calc size by contact's data)
        /// <summary>
        /// Room for two photo widths side by side, three paddings and the scrollbar area, with one
        /// photo width as the height. For example, with paddings 8, 8, 4, 1, a scroll gap of 4 and
        /// a factor of 1, the width is 8+65+8+65+4+(0+15+4) = 169 and the height is 8+65+1 = 74.
        /// </summary>
        public static Size GetMinSize()
        {
            bool bVScroll = true;
            int nMaxPhotoWidth = PreviewContactRender.PhotoMaxWidth;
            return new System.Drawing.Size(
                padContent.Left + nMaxPhotoWidth + padContent.Left + nMaxPhotoWidth + padContent.Right +
                (!bVScroll ? 0 : (padVScroll.Left + VScrollWidth + padVScroll.Right)), 
                padContent.Top + nMaxPhotoWidth + padContent.Bottom);
        }

        /// <summary>
        /// Rounds a height down to whole text lines plus paddings. For example, 200 with paddings 8
        /// and 1 and a line height of 15 gives (191 / 15) = 12 lines, so 8 + 180 + 1 = 189.
        /// </summary>
        private int CorrectIntegralHeight(int nIntegralHeight)
        {
            int nTextLines = (nIntegralHeight - padContent.Top - padContent.Bottom) / this.TextLineHeight;
            return padContent.Top + nTextLines * this.TextLineHeight + padContent.Bottom;
        }

        /// <summary>
        /// Lays the contact out on a temporary instance with szMax as the client size; colors play
        /// no part in measurement. The virtual size is then clamped first to szMin and then to
        /// szMax, so szMax wins if the two conflict.
        /// </summary>
        public static System.Drawing.Size CalcPreferredSize(Graphics g, Size szMin, Size szMax, Font fnt, PreviewContact c, bool bVScroll, bool bShowPropNames, bool bShowSimilarReason)
        {
            PreviewContactRender r = new PreviewContactRender();
            r.Init(g, szMax, fnt, Color.Black, Color.Black, c, bVScroll, bShowPropNames, bShowSimilarReason);
            Size szReal = r.GetVirtualSize();
            if (szReal.Width < szMin.Width) szReal.Width = szMin.Width;
            if (szReal.Height < szMin.Height) szReal.Height = szMin.Height;
            if (szReal.Width > szMax.Width) szReal.Width = szMax.Width;
            if (szReal.Height > szMax.Height) szReal.Height = szMax.Height;
            // When the height is set by the photo rather than by the text, it is kept as is.
            // Otherwise it is snapped down to whole lines, so no partial line shows.
            if (szReal.Height != RightBottom(r.rcPhoto, padContent.Left, padContent.Bottom).Y)
            {
                szReal.Height = r.CorrectIntegralHeight(szReal.Height);
            }
            return szReal;
        }
    #endregion

    #region Public method: GetVScrollParams
        public bool GetVScrollParams(ref Rectangle rcVScroll, ref int nAllLines, ref int nVisibleLines)
        {
            rcVScroll = m_rcVScroll;
            // Counts lines from the top padding. For example, a virtual height of 249, a top
            // padding of 8 and a line height of 15 give 241 / 15 = 16 lines. Returns true only
            // when the layout reserved a scrollbar.
            nAllLines = (this.GetVirtualSize().Height - padContent.Top) / this.m_nTextLineHeight;
            nVisibleLines = (m_szClient.Height - padContent.Top - padContent.Bottom) / this.m_nTextLineHeight;
            return !m_rcVScroll.IsEmpty;
        }
    #endregion

    #region Public method: GetToolTip
        /// <summary>
        /// Checks fields in layout order, and the first hit wins. The mouse point is in client
        /// coordinates, and each rectangle is compared after the scroll offset. rcTT is returned in
        /// unscrolled layout coordinates, and phone labels never produce a tooltip.
        /// </summary>
        public bool GetToolTip(Point pt, out string sTT, out Rectangle rcTT, int nViewOffsetY)
        {
            sTT = "";
            rcTT = new Rectangle();
            if (m_c == null) return false;

            if (this.bFullNameTT && this.MouseOnText(pt, this.rcFullName, nViewOffsetY))
            {
                sTT = this.m_c.FullName;
                rcTT = this.rcFullName;
                return true;
            }
            if (this.bCompanyNameTT && this.MouseOnText(pt, this.rcCompanyName, nViewOffsetY))
            {
                sTT = this.m_c.CompanyName;
                rcTT = this.rcCompanyName;
                return true;
            }
            if (this.bJobTitleTT && this.MouseOnText(pt, this.rcJobTitle, nViewOffsetY))
            {
                sTT = this.m_c.JobTitle;
                rcTT = this.rcJobTitle;
                return true;
            }
            if (this.bDepartmentTT && this.MouseOnText(pt, this.rcDepartment, nViewOffsetY))
            {
                sTT = this.m_c.Department;
                rcTT = this.rcDepartment;
                return true;
            }
            if (this.bBusinessTelephoneNumberTT && this.MouseOnText(pt, this.rcBusinessTelephoneNumber, nViewOffsetY))
            {
                sTT = this.m_c.BusinessTelephoneNumber;
                rcTT = this.rcBusinessTelephoneNumber;
                return true;
            }
            if (this.bBusiness2TelephoneNumberTT && this.MouseOnText(pt, this.rcBusiness2TelephoneNumber, nViewOffsetY))
            {
                sTT = this.m_c.Business2TelephoneNumber;
                rcTT = this.rcBusiness2TelephoneNumber;
                return true;
            }
            if (this.bPrimaryTelephoneNumberTT && this.MouseOnText(pt, this.rcPrimaryTelephoneNumber, nViewOffsetY))
            {
                sTT = this.m_c.PrimaryTelephoneNumber;
                rcTT = this.rcPrimaryTelephoneNumber;
                return true;
            }
            if (this.bMobileTelephoneNumberTT && this.MouseOnText(pt, this.rcMobileTelephoneNumber, nViewOffsetY))
            {
                sTT = this.m_c.MobileTelephoneNumber;
                rcTT = this.rcMobileTelephoneNumber;
                return true;
            }
            if (this.bHomeTelephoneNumberTT && this.MouseOnText(pt, this.rcHomeTelephoneNumber, nViewOffsetY))
            {
                sTT = this.m_c.HomeTelephoneNumber;
                rcTT = this.rcHomeTelephoneNumber;
                return true;
            }
            if (this.bEmail1AddressTT && this.MouseOnText(pt, this.rcEmail1Address, nViewOffsetY))
            {
                sTT = this.m_c.Email1Address;
                rcTT = this.rcEmail1Address;
                return true;
            }
            if (this.bEmail2AddressTT && this.MouseOnText(pt, this.rcEmail2Address, nViewOffsetY))
            {
                sTT = this.m_c.Email2Address;
                rcTT = this.rcEmail2Address;
                return true;
            }
            if (this.bEmail3AddressTT && this.MouseOnText(pt, this.rcEmail3Address, nViewOffsetY))
            {
                sTT = this.m_c.Email3Address;
                rcTT = this.rcEmail3Address;
                return true;
            }
            // Addresses also offer a tooltip when they are cut by the top or bottom edge of the
            // visible lines, even if their text was not truncated.
            if ((this.bHomeAddressTT || this.IsPartiallyVisible(this.rcHomeAddress, nViewOffsetY)) && this.MouseOnText(pt, this.rcHomeAddress, nViewOffsetY))
            {
                sTT = this.m_c.HomeAddress.FullAddress;
                rcTT = this.rcHomeAddress;
                return true;
            }
            if ((this.bBusinessAddressTT || this.IsPartiallyVisible(this.rcBusinessAddress, nViewOffsetY)) && this.MouseOnText(pt, this.rcBusinessAddress, nViewOffsetY))
            {
                sTT = this.m_c.BusinessAddress.FullAddress;
                rcTT = this.rcBusinessAddress;
                return true;
            }
            if ((this.bOtherAddressTT || this.IsPartiallyVisible(this.rcOtherAddress, nViewOffsetY)) && this.MouseOnText(pt, this.rcOtherAddress, nViewOffsetY))
            {
                sTT = this.m_c.OtherAddress.FullAddress;
                rcTT = this.rcOtherAddress;
                return true;
            }
            if (this.bBusinessHomePageTT && this.MouseOnText(pt, this.rcBusinessHomePage, nViewOffsetY))
            {
                sTT = this.m_c.BusinessHomePage;
                rcTT = this.rcBusinessHomePage;
                return true;
            }
            if (this.bSimilarReasonFieldsTT && this.MouseOnText(pt, this.rcSimilarReasonFieldsTT, nViewOffsetY))
            {
                // The tooltip text joins the caption and the field list, because either part may
                // be cut off.
                sTT = Globals.Lang["LID_PREVIEW_CONTACT_WHY_MERGE"] + this.m_c.SimilarReasonFields;
                rcTT = rcSimilarReasonFieldsTT;
                return true;
            } // <-- do not use rcSimilarReasonFieldsV!
            return false;
        }

        /// <summary>
        /// True when the scrolled rectangle crosses the clip's top edge or its bottom edge. For
        /// example, with a clip top of 8 and an offset of 30, a rectangle from 30 to 75 maps to 0
        /// to 45, which crosses 8.
        /// </summary>
        private bool IsPartiallyVisible(Rectangle rcText, int nViewOffsetY)
        {
            return rcText.Top - nViewOffsetY < this.m_rcTextClip.Top && rcText.Bottom - nViewOffsetY > this.m_rcTextClip.Top || rcText.Top - nViewOffsetY < this.m_rcTextClip.Bottom && rcText.Bottom - nViewOffsetY > this.m_rcTextClip.Bottom;
        }

        /// <summary>
        /// The point must fall inside the scrolled rectangle and also inside the clip's visible
        /// line band, so hidden parts of a field never trigger a tooltip.
        /// </summary>
        private bool MouseOnText(Point ptMouse, Rectangle rcText, int nViewOffsetY)
        {
            return ptMouse.X >= rcText.Left && ptMouse.X < rcText.Right && ptMouse.Y >= rcText.Top - nViewOffsetY && ptMouse.Y < rcText.Bottom - nViewOffsetY && ptMouse.Y >= m_rcTextClip.Top && ptMouse.Y < m_rcTextClip.Bottom;
        }
    #endregion

    #region Public static method: ShrinkPhoto
        /// <summary>
        /// Proportional shrink against an arbitrary box, using the same branches as the photo code
        /// in Recalc_. For example, 600x480 in a 200x240 box has ratios 3 and 2, so the width
        /// branch gives 480*200/600 = 160, and the result is 200x160. A 480x240 photo in the same
        /// box is only too wide, so it becomes 200x100.
        /// </summary>
        public static Size ShrinkPhoto(Size szPhotoMax, Size szPhoto)
        {
            int nPhotoWidth = szPhoto.Width;
            int nPhotoHeight = szPhoto.Height;

            if ((nPhotoWidth > szPhotoMax.Width) && (nPhotoHeight > szPhotoMax.Height))
            {
                if ((nPhotoWidth / (double)szPhotoMax.Width) >= (nPhotoHeight / (double)szPhotoMax.Height))
                {
                    // stretch width
                    nPhotoHeight = nPhotoHeight * szPhotoMax.Width / nPhotoWidth;       // 240 / 3.35 = 71.64
                    nPhotoWidth = szPhotoMax.Width;                                     // 200
                }
                else
                {
                    // stretch height
                    nPhotoWidth = nPhotoWidth * szPhotoMax.Height / nPhotoHeight;       // 480 / 2 = 240
                    nPhotoHeight = szPhotoMax.Height;                                   // 240
                }
            }
            else if (nPhotoWidth > szPhotoMax.Width)
            {
                // stretch width
                nPhotoHeight = nPhotoHeight * szPhotoMax.Width / nPhotoWidth;
                nPhotoWidth = szPhotoMax.Width;
            }
            else if (nPhotoHeight > szPhotoMax.Height)
            {
                // stretch height
                nPhotoWidth = nPhotoWidth * szPhotoMax.Height / nPhotoHeight;
                nPhotoHeight = szPhotoMax.Height;
            }
            // Integer division can reach 0 for very thin images, so each side is kept at a minimum
            // of 1.
            if (nPhotoWidth <= 0) nPhotoWidth = 1;
            if (nPhotoHeight <= 0) nPhotoHeight = 1;

            return new Size(nPhotoWidth, nPhotoHeight);
        }
    #endregion
    }
}
