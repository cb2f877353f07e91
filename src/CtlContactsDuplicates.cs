/*
 * Draws groups of duplicate contacts as owner-drawn boxes in a ListBox: one header row per group
 * followed by one row per contact, each with checkbox, photo, title link, result and details
 * markers and a grid of property cells. GetItemMetrics recomputes a row's layout from its
 * rectangle, cached font sizes and the scale factor, and the same layout drives measuring, drawing
 * and hit testing. Mouse messages go through UpdateHotItem, which tracks the control under the
 * cursor and its hover and pressed flags in m_HotItem, repaints only the affected rectangles, and
 * turns a press and release on the same control into a click handled by OnClickItem. A nested
 * CToolTip shows owner-drawn popups for the details and result areas of the hot row. InitGroups
 * fills the rows from Wizard.fp.oFoundGroups, and the Refresh methods reload or remove rows after
 * a dismiss, merge or reload.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Linq;
using WF = System.Windows.Forms;

namespace DuplicateRemover
{
	/// <summary>
	/// Rows in Items are CListItem wrappers, and every accessor here casts to that type, so nothing
	/// else may be added. Most geometry is not stored: layouts are recomputed on demand from the
	/// row rectangle, and the cached fields below hold only values that do not depend on a
	/// particular row.
	/// </summary>
	class CtlContactsDuplicates: ListBox
	{
		/// <summary>
		/// Source tag passed to Globals.Log.Assert by CListItemMetrics and CHotItem; CToolTip
		/// declares its own.
		/// </summary>
		private const string dbgMODULENAME = "CtlContactsDuplicates";
		private const TextFormatFlags DEFAULT_TEXT_FORMAT = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
		private const TextFormatFlags DEFAULT_TEXT_FORMAT4MEASURE = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
		/// <summary>
		/// Raw window message numbers handled in WndProc next to the WinApi constants: the
		/// horizontal wheel is treated like the other scroll messages, and the right button, like
		/// the left, goes through OnBeforeMouseDown.
		/// </summary>
		private const int WM_MOUSEHWHEEL = 0x020E;
		private const int WM_RBUTTONDOWN = 0x0204;

		/// <summary>
		/// Fill order of the property cells; GetItemMetrics reads it each time a row is laid out.
		/// </summary>
		private EPropsOrder m_ePropsOrder;
		/// <summary>
		/// Becomes true once the header button size has been widened, if needed, to fit the
		/// localized Dismiss and Merge captions; nothing in this class sets it back, so that
		/// measurement happens once.
		/// </summary>
		private bool m_bHeaderButtonsMeasured;
		/// <summary>
		/// Pens are built lazily by the getters below; setting a field to null (InitScaleFactor,
		/// BorderColor) makes the next getter build one with the current width or colour.
		/// </summary>
		private Pen m_penGrid1;
		private Pen m_penGrid2;
		private Pen m_penBorder;
		private Pen m_penFocus;
		/// <summary>
		/// Cached content heights; zero or less means not computed, so the getters recompute them,
		/// and InitScaleFactor, OnFontChanged and SetPropsCells reset them to zero.
		/// </summary>
		private int m_nDefaultItemContentHeight_;
		private int m_nDefaultHeaderContentHeight_;
		/// <summary>
		/// Single hot-tracking record shared by the mouse handlers, the state queries used while
		/// drawing and the tooltip, which reads the hot row and control from it.
		/// </summary>
		private CHotItem m_HotItem;

		/// <summary>
		/// Maximum number of phone properties requested from GetDisplayProps when a row's property
		/// cells are filled.
		/// </summary>
		public int MaxPhoneProps { get { return m_cMaxPhoneProps; } }

		/// <summary>
		/// The setter only stores the value and invalidates nothing, so a new order appears when
		/// rows are next painted.
		/// </summary>
		public EPropsOrder PropsOrder {
			get { return m_ePropsOrder; }
			set {
				m_ePropsOrder = value;
			}
		}

		/// <summary>
		/// When true, OnMouseEnter gives the control keyboard focus as soon as the mouse enters it.
		/// </summary>
		public bool AutoFocus { get; set; }

		/// <summary>
		/// Debug switch: when true, InitGroups keeps dismissed groups and RefreshAfterDismiss only
		/// repaints instead of removing the group's rows.
		/// </summary>
		public bool dbgShowDismissedGroups { get; set; }
		/// <summary>
		/// When true, processed items are listed by InitGroups and kept by RefreshAfterMerge
		/// instead of being removed.
		/// </summary>
		public bool dbgShowKilledDuplicates { get; set; }
		/// <summary>
		/// When true, skipped items are listed by InitGroups and kept by RefreshAfterMerge.
		/// </summary>
		public bool dbgShowSkippedItems { get; set; }
		/// <summary>
		/// When true, the layout rectangles (content, title, cells, details, tooltip parts) are
		/// outlined with GridPen.
		/// </summary>
		public bool dbgShowGrid { get; set; }
		/// <summary>
		/// When true, selected rows get a dotted FocusPen rectangle.
		/// </summary>
		public bool dbgShowFocusRect { get; set; }
		/// <summary>
		/// Static because the static ItemResult2PictureLabel reads it: it lets an item with result
		/// None but modifications show the modified marker, and in GetItemMetrics it reserves
		/// result space even when ModifyCount is zero.
		/// </summary>
		public static bool dbgShowModifiedResult { get; set; }

		/// <summary>
		/// The handler receives the clicked row's CFoundItem and sets bRefreshItem to true to have
		/// ReloadItem re-read that row's cached properties and repaint it.
		/// </summary>
		public delegate void ClickTitleEventHandler( object sender, CFoundItem item, out bool bRefreshItem );
		public event ClickTitleEventHandler ClickTitle;

		/// <summary>
		/// ClickMerge is raised before the group's rows are refreshed, so RefreshAfterMerge shows
		/// what the handler changed; GroupDismissed is raised after the rows are gone;
		/// GroupSelectionChanged follows a checkbox toggle.
		/// </summary>
		public delegate void GroupEventHandler( object sender, CFoundGroup group );
		public event GroupEventHandler ClickMerge;
		public event GroupEventHandler GroupDismissed;
		public event GroupEventHandler GroupSelectionChanged;

		/// <summary>
		/// Width is the gap left and right of every row; Height is the gap above the first header
		/// and below the last row, while neighbouring groups each take half of it (see
		/// GetItemMetrics).
		/// </summary>
		private Size BorderPadding {
			set { m_padBorder = value; }
			get { return m_padBorder; }
		}

		/// <summary>
		/// Size of each header push button; GetItemMetrics may widen it once to fit the captions.
		/// </summary>
		private Size HeaderButtonSize {
			set { m_sizeHeaderButton = value; }
			get { return m_sizeHeaderButton; }
		}

		/// <summary>
		/// Changing the colour drops the cached pen so BorderPen rebuilds it in the new colour.
		/// </summary>
		private Color BorderColor {
			get { return m_clrBorder; }
			set {
				m_clrBorder = value; m_penBorder = null;
			}
		}

		/// <summary>
		/// Colours of linked titles: LinkColor normally, LinkColorPressed while the hot row's title
		/// is hovered or pressed (OnDrawItem_GetDisplayTitleColor).
		/// </summary>
		private Color LinkColor {
			get { return m_clrLink; }
			set { m_clrLink = value; }
		}
		private Color LinkColorPressed {
			get { return m_clrLinkPressed; }
			set { m_clrLinkPressed = value; }
		}

		/// <summary>
		/// Disabled rows are filled light gray, so their grid outlines use the white pen; normal
		/// rows use the light gray one, keeping lines visible on both.
		/// </summary>
		private Pen GridPen( bool bInvert ) { return bInvert ? GridPen2 : GridPen1; }
		private Pen GridPen1 {
			// Pen widths truncate the scale factor: 1.5 gives 1 pixel, 2.0 gives 2.
			get { return m_penGrid1 = m_penGrid1 ?? new Pen( Color.LightGray, (int)m_scaleFactor.Width ); }
		}
		private Pen GridPen2 {
			get { return m_penGrid2 = m_penGrid2 ?? new Pen( Color.White, (int)m_scaleFactor.Width ); }
		}

		/// <summary>
		/// Dotted gray pen, one scaled pixel wide, for the debug focus rectangle.
		/// </summary>
		private Pen FocusPen {
			get {
				if( m_penFocus == null ) {
					m_penFocus = new Pen( Color.Gray, (int)m_scaleFactor.Width );
					m_penFocus.DashStyle = DashStyle.Dot;
				}
				return m_penFocus;
			}
		}

		private Pen BorderPen {
			get { return m_penBorder = m_penBorder ?? new Pen( m_clrBorder, (int)m_scaleFactor.Width ); }
		}

		/// <summary>
		/// Placeholder drawn in the photo box when a contact has no preview; its scaled size also
		/// fixes the photo box of every item row.
		/// </summary>
		private static Bitmap PhotoDefault { get { return Properties.Resources.DefaultPhoto96x96_2013; } }
		/// <summary>
		/// Scaled by WinApi.PrimaryDPIScaleFactor, not by m_scaleFactor; the tooltip layout uses
		/// the same sizes.
		/// </summary>
		private static Size PhotoDefaultSize { get { return new Size( (int)(PhotoDefault.Width * WinApi.PrimaryDPIScaleFactor.Width), (int)(PhotoDefault.Height * WinApi.PrimaryDPIScaleFactor.Height) ); } }
		/// <summary>
		/// Gap of 3 scaled pixels between a custom photo and its gray frame on each side.
		/// </summary>
		private static Size PhotoCustomBorderPadding { get { return new Size( (int)(3 * WinApi.PrimaryDPIScaleFactor.Width), (int)(3 * WinApi.PrimaryDPIScaleFactor.Height) ); } }
		/// <summary>
		/// Largest preview that fits the default photo box: default size minus one border padding,
		/// e.g. a 120-pixel scaled default with a 3-pixel padding leaves 117.
		/// </summary>
		public static Size PhotoCustomMaxSize { get { return PhotoDefaultSize - PhotoCustomBorderPadding; } }

		private static Bitmap DetailsPicture { get { return Properties.Resources.CtlCD_Info_24x22; } }
		/// <summary>
		/// Details icon scaled by this control's own factor, unlike the photo sizes.
		/// </summary>
		private Size DetailsPictureSize { get { return new Size( (int)(DetailsPicture.Width * m_scaleFactor.Width), (int)(DetailsPicture.Height * m_scaleFactor.Height) ); } }
		/// <summary>
		/// Content paddings (left, top, right, bottom) inside a row's border; the CD variants apply
		/// when the group's checkboxes are disabled (see GetItemContentPadding), and
		/// InitScaleFactor scales all four in place.
		/// </summary>
		Padding m_padHeaderContent = new Padding( 8, 8, 8, 3 );
		Padding m_padHeaderContentCD = new Padding( 8, 4, 8, 0 );
		Padding m_padItemContent = new Padding( 8, 2, 8, 8 );
		Padding m_padItemContentOriginalCD = new Padding( 8, 2, 8, 8 );
		/// <summary>
		/// Property grid shape and phone limit, changed together through SetPropsCells.
		/// </summary>
		int m_cPropsRows = 4;
		int m_cPropsCols = 2;
		int m_cMaxPhoneProps = 5;

		/// <summary>
		/// Checkbox glyph size, measured on first use; a zero width or height means not yet
		/// measured, which InitScaleFactor forces again.
		/// </summary>
		private Size CheckboxSize { get {
				if( m_sizeCheckbox_.Width == 0 || m_sizeCheckbox_.Height == 0 ) m_sizeCheckbox_ = CheckBoxRenderer_GetGlyphSize();
				return m_sizeCheckbox_;
		} }

		/// <summary>
		/// Unscaled defaults; InitScaleFactor multiplies the size values in place.
		/// </summary>
		Size m_padBorder = new Size( 8, 8 );
		Size m_sizeHeaderButton = new Size( 100, 32 );
		Color m_clrBorder = Color.FromArgb( 176, 176, 176 );
		Color m_clrLink = Color.MediumBlue;
		Color m_clrLinkPressed = Color.Red;

		/// <summary>
		/// Factor set by InitScaleFactor and applied to pens, the details icon and result pictures;
		/// stays 1 until then.
		/// </summary>
		SizeF m_scaleFactor = new SizeF( 1f, 1f );

		/// <summary>
		/// The hot item must exist before any message arrives because mouse and paint handlers use
		/// it; it also creates the tooltip bound to this control.
		/// </summary>
		public CtlContactsDuplicates()
		{
			m_HotItem = new CHotItem( this );
			CustomDrawDoubleBuffered = true;
		}

		/// <summary>
		/// Truncates each scaled dimension: 8 at 1.25 gives 10, 13 at 1.25 gives 16.
		/// </summary>
		private void ScaleSize( ref Size size, SizeF factor )
		{
			size.Width = (int)(size.Width * factor.Width);
			size.Height = (int)(size.Height * factor.Height);
		}
		private void ScalePadding( ref Padding pad, SizeF factor )
		{
			pad.Left = (int)(pad.Left * factor.Width);
			pad.Top = (int)(pad.Top * factor.Height);
			pad.Right = (int)(pad.Right * factor.Width);
			pad.Bottom = (int)(pad.Bottom * factor.Height);
		}

		/// <summary>
		/// Every rectangle of a row derives from the row width, so the whole control is repainted,
		/// not just the newly exposed strip.
		/// </summary>
		protected override void OnResize( EventArgs e ) {
			Invalidate();
			base.OnResize( e );
		}

		/// <summary>
		/// Zero width or height means not measured; ResultPictureMaxSize then calls
		/// RecalcResultPictureLabelMaxSize_.
		/// </summary>
		private Size m_sizeResultPictureMax_ = new Size( 0, 0 );
		private Size m_sizeCheckbox_ = new Size( 0, 0 );

		/// <summary>
		/// Scales the current sizes and paddings in place, so a second call applies its factor on
		/// top of the first; then every cached measurement and pen is cleared so it is rebuilt at
		/// the new scale on next use.
		/// </summary>
		public void InitScaleFactor( SizeF factor )
		{
			m_scaleFactor = factor;
			ScaleSize( ref m_sizeHeaderButton, factor );
			ScaleSize( ref m_padBorder, factor );
			ScalePadding( ref m_padHeaderContent, factor );
			ScalePadding( ref m_padHeaderContentCD, factor );
			ScalePadding( ref m_padItemContent, factor );
			ScalePadding( ref m_padItemContentOriginalCD, factor );

			m_nDefaultItemContentHeight_ = 0;
			m_nDefaultHeaderContentHeight_ = 0;
			m_nResultLabelMaxWidth_ = 0;
			m_sizeResultPictureMax_ = new Size( 0, 0 );
			m_sizeCheckbox_ = new Size( 0, 0 );

			m_penGrid1 = null;
			m_penGrid2 = null;
			m_penBorder = null;
			m_penFocus = null;
		}

		/// <summary>
		/// Header font; when null the control's Font is used.
		/// </summary>
		private Font m_fntHeader;
		public Font FontHeader {
			get {
				if( m_fntHeader != null ) return m_fntHeader;
				return this.Font;
			}
			set {
				m_fntHeader = value;
			}
		}
		/// <summary>
		/// Derived fonts are built on first use from FontHeader or Font and dropped by
		/// OnFontChanged so they follow a font change.
		/// </summary>
		private Font m_fntHeaderBold_;
		private Font FontHeaderBold {
			get { return m_fntHeaderBold_ = m_fntHeaderBold_ ?? new Font( FontHeader, FontStyle.Bold ); }
		}
		private Font m_fntHeaderUnderlineBold_;
		private Font FontHeaderUnderlineBold {
			get { return m_fntHeaderUnderlineBold_ = m_fntHeaderUnderlineBold_ ?? new Font( FontHeader, FontStyle.Bold | FontStyle.Underline ); }
		}

		private Font m_fntUnderline_;
		private Font FontUnderline {
			get { return m_fntUnderline_ = m_fntUnderline_ ?? new Font( this.Font, FontStyle.Underline ); }
		}
		private Font m_fntUnderlineBold_;
		private Font FontUnderlineBold {
			get { return m_fntUnderlineBold_ = m_fntUnderlineBold_ ?? new Font( this.Font, FontStyle.Bold | FontStyle.Underline ); }
		}
		private Font m_fntBold_;
		private Font FontBold {
			get { return m_fntBold_ = m_fntBold_ ?? new Font( this.Font, FontStyle.Bold ); }
		}

#region Setup
		/// <summary>
		/// Content height of every header row: the largest of the bold underlined header font, the
		/// button height and the result picture height, e.g. 20, 32 and 22 give 32.
		/// </summary>
		private int DefaultHeaderContentHeight
		{
			get {
				if( m_nDefaultHeaderContentHeight_ <= 0 ) {
					m_nDefaultHeaderContentHeight_ = FontHeaderUnderlineBold.Height;
					if( m_nDefaultHeaderContentHeight_ < m_sizeHeaderButton.Height ) m_nDefaultHeaderContentHeight_ = m_sizeHeaderButton.Height;
					if( m_nDefaultHeaderContentHeight_ < ResultPictureMaxSize.Height ) m_nDefaultHeaderContentHeight_ = ResultPictureMaxSize.Height;
				}
				return m_nDefaultHeaderContentHeight_;
			}
		}
		/// <summary>
		/// Content height of every item row: the title line plus m_cPropsRows property lines, or
		/// the photo height if larger, e.g. 16 + 4 × 15 = 76 against a 100-pixel photo gives 100.
		/// </summary>
		private int DefaultItemContentHeight {
			get
			{
				if( m_nDefaultItemContentHeight_ <= 0 ) {
					var nPropsHeight = FontUnderlineBold.Height + m_cPropsRows * this.Font.Height;
					var nPhotoHeight = PhotoDefaultSize.Height;
					m_nDefaultItemContentHeight_ = nPropsHeight > nPhotoHeight ? nPropsHeight : nPhotoHeight;
				}
				return m_nDefaultItemContentHeight_;
			}
		}

		#region Data

		/// <summary>
		/// Localized strings by key, shared by all instances; may be left null.
		/// </summary>
		public static Dictionary<string, string> mapLang { get; set; }
		/// <summary>
		/// Returns the key itself when the map is null or lacks the key, so a missing translation
		/// shows the key text instead of failing.
		/// </summary>
		private static string Lang( string key ) { try { return mapLang[ key ]; } catch(NullReferenceException){ return key; } catch( KeyNotFoundException ) { return key; } }

		/// <summary>
		/// Maps an item result to its icon and localized label. All error kinds share one pair;
		/// None yields nothing unless the item was modified and dbgShowModifiedResult is on; an
		/// unknown value asserts and leaves null and empty outputs.
		/// </summary>
		static void ItemResult2PictureLabel( EFoundItemResult eResult, bool bModified, out Bitmap bmpPicture, out string sLabel )
		{
			bmpPicture = null;
			sLabel = string.Empty;
			switch( eResult ) {
			case EFoundItemResult.ErrorBackup: case EFoundItemResult.ErrorMerge: case EFoundItemResult.ErrorFatal: case EFoundItemResult.ErrorOpen: case EFoundItemResult.Error:
				bmpPicture = Properties.Resources.CtlCD_Error_24x22;
				sLabel = Lang( "lblResult_Error" );
				break;
			case EFoundItemResult.None:
				if( bModified && dbgShowModifiedResult ) {
					bmpPicture = Properties.Resources.CtlCD_Saved_24x22;
					sLabel = Lang( "lblResult_Modified" );
				}
				break;
			case EFoundItemResult.Conflict:
				bmpPicture = Properties.Resources.CtlCD_Warning_24x22;
				sLabel = Lang( "lblResult_Conflict" );
				break;
			case EFoundItemResult.Processed:
				bmpPicture = Properties.Resources.CtlCD_Check_24x22;
				sLabel = Lang( "lblResult_Deleted" );
				break;
			case EFoundItemResult.Dismissed:
				bmpPicture = Properties.Resources.CtlCD_Dismissed_24x22;
				sLabel = Lang( "lblResult_Dismissed" );
				break;
			case EFoundItemResult.Skipped:
				bmpPicture = Properties.Resources.CtlCD_Dismissed_24x22;
				sLabel = Lang( "lblResult_Skipped" );
				break;
			default:
				Globals.Log.Assert( false, "CtlContactsDuplicates.ItemResult2PictureLabel", eResult.ToString() );
				break;
			}
		}
		/// <summary>
		/// Group counterpart of ItemResult2PictureLabel; None leaves both outputs empty and an
		/// unknown value asserts.
		/// </summary>
		static void GroupResult2PictureLabel( EFoundGroupResult eResult, out Bitmap bmpPicture, out string sLabel )
		{
			bmpPicture = null;
			sLabel = string.Empty;
			switch( eResult ) {
			case EFoundGroupResult.Error:
				bmpPicture = Properties.Resources.CtlCD_Error_24x22;
				sLabel = Lang( "lblResult_Error" );
				break;
			case EFoundGroupResult.Conflict:
				bmpPicture = Properties.Resources.CtlCD_Warning_24x22;
				sLabel = Lang( "lblResult_Conflict" );
				break;
			case EFoundGroupResult.Processed:
				bmpPicture = Properties.Resources.CtlCD_Check_24x22;
				sLabel = Lang( "lblResult_Merged" );
				break;
			case EFoundGroupResult.Dismissed:
				bmpPicture = Properties.Resources.CtlCD_Dismissed_24x22;
				sLabel = Lang( "lblResult_Dismissed" );
				break;
			case EFoundGroupResult.None:
				break;
			default:
				Globals.Log.Assert( false, "CtlContactsDuplicates.GroupResult2PictureLabel", "" );
				break;
			}
		}

		private int m_nResultLabelMaxWidth_;
		/// <summary>
		/// Width of the widest possible result label, so the label box has one size whatever the
		/// current result and the title does not shift when a result changes; zero or less triggers
		/// RecalcResultPictureLabelMaxSize_.
		/// </summary>
		private int ResultLabelMaxWidth {
			get { if( m_nResultLabelMaxWidth_ <= 0 ) RecalcResultPictureLabelMaxSize_(); return m_nResultLabelMaxWidth_; }
		}
		private Size ResultPictureMaxSize  {
			get { if( m_sizeResultPictureMax_.Width <= 0 || m_sizeResultPictureMax_.Height <= 0 ) RecalcResultPictureLabelMaxSize_(); return m_sizeResultPictureMax_; }
		}
		/// <summary>
		/// Walks every value of both result enums through the two mapping methods, collecting
		/// labels and the largest bitmap size. Labels are mapped with bModified false, so the
		/// modified label is not among them. The picture size is scaled by m_scaleFactor and the
		/// label width measured in FontHeader.
		/// </summary>
		private void RecalcResultPictureLabelMaxSize_()
		{
			var lstResults = new List<string>();
			System.Array arrayItemResults = Enum.GetValues( typeof( EFoundItemResult ) );
			System.Array arrayGroupResults = Enum.GetValues( typeof( EFoundGroupResult ) );
			m_sizeResultPictureMax_ = new Size( 0, 0 );
			foreach( EFoundItemResult eResult in arrayItemResults ) {
				Bitmap bmpPicture = null; string sLabel = null;
				ItemResult2PictureLabel( eResult, false, out bmpPicture, out sLabel );
				if( !string.IsNullOrEmpty( sLabel ) ) lstResults.Add( sLabel );
				if( bmpPicture != null ) {
					if( m_sizeResultPictureMax_.Width < bmpPicture.Size.Width ) m_sizeResultPictureMax_.Width = bmpPicture.Size.Width;
					if( m_sizeResultPictureMax_.Height < bmpPicture.Size.Height ) m_sizeResultPictureMax_.Height = bmpPicture.Size.Height;
				}
			}
			foreach( EFoundGroupResult eResult in arrayGroupResults ) {
				Bitmap bmpPicture = null; string sLabel = null;
				GroupResult2PictureLabel( eResult, out bmpPicture, out sLabel );
				if( !string.IsNullOrEmpty( sLabel ) ) lstResults.Add( sLabel );
				if( bmpPicture != null ) {
					if( m_sizeResultPictureMax_.Width < bmpPicture.Size.Width ) m_sizeResultPictureMax_.Width = bmpPicture.Size.Width;
					if( m_sizeResultPictureMax_.Height < bmpPicture.Size.Height ) m_sizeResultPictureMax_.Height = bmpPicture.Size.Height;
				}
			}
			ScaleSize( ref m_sizeResultPictureMax_, m_scaleFactor );
			// With no labels the width stays zero, so the getter tries again on its next call.
			if( lstResults.Count == 0 ) {
				Globals.Log.Assert( false, "CtlContactsDuplicates.RecalcResultPictureLabelMaxSize_", "lstResults.Count > 0 " );
				return;
			}
			m_nResultLabelMaxWidth_ = MeasureMaxTextWidth( this.FontHeader, lstResults );
		}

		/// <summary>
		/// Falls back to 13 × 13 when CreateGraphics or the renderer throws; the temporary Graphics
		/// is always disposed.
		/// </summary>
		private Size CheckBoxRenderer_GetGlyphSize() {
			Graphics g = null;
			var szGlyph = new Size( 13, 13 );
			try {
				g = this.CreateGraphics();
				szGlyph = WF.CheckBoxRenderer.GetGlyphSize( g, WF.VisualStyles.CheckBoxState.CheckedNormal );
			} catch { } finally {
				if( g != null ) g.Dispose();
			}
			return szGlyph;
		}

		int m_nDetailsLabelWidth4Header_ = 0;
		/// <summary>
		/// Widths of the localized details label in the header font and in the item font. Zero
		/// means not measured, and since MeasureTextWidth returns zero on failure, a failed
		/// measurement is retried on the next call.
		/// </summary>
		int DetailsLabelWidth4Header { get {
				if( m_nDetailsLabelWidth4Header_ == 0 ) m_nDetailsLabelWidth4Header_ = MeasureTextWidth( FontHeader, Lang( "lblDetails" ) );
				return m_nDetailsLabelWidth4Header_;
		} }
		int m_nDetailsLabelWidth4Item_ = 0;
		int DetailsLabelWidth4Item { get {
				if( m_nDetailsLabelWidth4Item_ == 0 ) m_nDetailsLabelWidth4Item_ = MeasureTextWidth( this.Font, Lang( "lblDetails" ) );
				return m_nDetailsLabelWidth4Item_;
		} }


		#endregion
		#endregion
		#region Floating
		/// <summary>
		/// Measures on one line with no width limit (int.MaxValue), giving the natural size;
		/// without flags, NoPrefix and SingleLine are used.
		/// </summary>
		static Size MeasureText( Graphics g, string text, Font font, TextFormatFlags? flags = null ) {
			return TextRenderer.MeasureText( g, text, font,
				new Size( int.MaxValue, int.MaxValue ), flags.HasValue ? flags.Value : TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine );
		}
		/// <summary>
		/// Same measurement against a given proposed size; the drawing code uses it with the title
		/// rectangle to record the drawn title width.
		/// </summary>
		static Size MeasureText( Graphics g, string text, Font font, Size proposedSize, TextFormatFlags? flags = null )
		{
			return TextRenderer.MeasureText( g, text, font,
				proposedSize, flags.HasValue ? flags.Value : TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine );
		}
		/// <summary>
		/// Creates and disposes its own Graphics, so it works outside painting; any exception
		/// yields 0.
		/// </summary>
		int MeasureTextWidth( Font fnt, string text, TextFormatFlags? flags = null )
		{
			Graphics g = null;
			try {
				g = this.CreateGraphics();
				var sz = MeasureText( g, text, fnt, flags );
				return sz.Width;
			} catch { return 0;
			} finally { if( g != null ) g.Dispose(); }
		}
		/// <summary>
		/// Widest of the strings, measured with one Graphics; an empty list or any exception yields
		/// 0.
		/// </summary>
		int MeasureMaxTextWidth( Font fnt, List<string> lstText, TextFormatFlags? flags = null ) {
			Graphics g = null;
			try {
				int nMax = 0;
				g = this.CreateGraphics();
				for( int i = 0 ; i < lstText.Count ; ++i ) {
					int nWd = MeasureText( g, lstText[i], fnt, flags ).Width;
					if( nMax < nWd ) nMax = nWd;
				}
				return nMax;
			} catch { return 0;
			} finally { if( g != null ) g.Dispose(); }
		}

		/// <summary>
		/// Header rows without checkboxes use m_padHeaderContentCD, the group's original item
		/// without checkboxes uses m_padItemContentOriginalCD, and all other rows the padding of
		/// their type. An invalid index asserts and falls back to the item padding.
		/// </summary>
		Padding GetItemContentPadding( int index )
		{
			CListItem item = index < 0 || index >= Items.Count ? null : Items[ index ] as CListItem;
			if( item == null ) {
				Globals.Log.Assert( false, "CtlContactsDuplicates.GetItemContentPadding", "0" );
				return m_padItemContent;
			}
			if( !item.IsCheckboxesEnabled ) {
				if( item.eType == EListItem.Header ) return m_padHeaderContentCD;
				else if( item.IsOriginal ) return m_padItemContentOriginalCD;
			}
			if( item.eType == EListItem.Item )
				return m_padItemContent;
			else
				return m_padHeaderContent;
		}
		/// <summary>
		/// Layout of one row in the same coordinates as rcBounds. An empty rectangle means the
		/// element is absent; drawing and hit testing check Width or Height before using one.
		/// </summary>
		private class CListItemMetrics
		{
			public Padding padBorder;
			public Rectangle rcBounds;
			public Rectangle rcBorder;
			public Rectangle rcFocusRect;
			public Rectangle rcContent;
			public Rectangle rcDismissButton;
			public Rectangle rcMergeButton;
			public Rectangle rcResultPicture, rcResultLabel, rcItemResultBounds;
			public Rectangle rcDetailsPicture, rcDetailsLabel, rcDetailsBounds;
			public Rectangle rcCheckbox;
			public Rectangle rcPhotoDefault, rcPhotoCustom, rcPhotoCustomBorder;
			public Rectangle rcDisplayTitleMax;
			public Rectangle rcPropsBounds;
			public Rectangle[] arPropsCells;

			/// <summary>
			/// Hit area of a control; for the title it is the full available width, which
			/// CHotItem.GetControlRect narrows to the drawn text.
			/// </summary>
			public Rectangle GetControlRect(EListItemControl eCtl)
			{
				switch( eCtl ) {
				case EListItemControl.Checkbox:
					return rcCheckbox;
				case EListItemControl.DisplayTitle:
					return rcDisplayTitleMax;
				case EListItemControl.DismissButton:
					return rcDismissButton;
				case EListItemControl.MergeButton:
					return rcMergeButton;
				case EListItemControl.ItemResult:
					return rcItemResultBounds;
				case EListItemControl.Details:
					return rcDetailsBounds;
				default:
					Globals.Log.Assert( false, dbgMODULENAME, "85" );
					return new Rectangle();
				}
			}
			/// <summary>
			/// Moves every rectangle, cells included, by the same amount; OnDrawItem uses it to
			/// switch to buffer coordinates.
			/// </summary>
			public void Offset(Point pos)
			{
				this.rcBounds.Offset( pos );
				this.rcBorder.Offset( pos );
				this.rcFocusRect.Offset( pos );
				this.rcContent.Offset( pos );
				this.rcDismissButton.Offset( pos );
				this.rcMergeButton.Offset( pos );
				this.rcResultPicture.Offset( pos );
				this.rcResultLabel.Offset( pos );
				this.rcItemResultBounds.Offset( pos );
				this.rcDetailsPicture.Offset( pos );
				this.rcDetailsLabel.Offset( pos );
				this.rcDetailsBounds.Offset( pos );
				this.rcCheckbox.Offset( pos );
				this.rcPhotoDefault.Offset( pos );
				this.rcPhotoCustom.Offset( pos );
				this.rcPhotoCustomBorder.Offset( pos );
				this.rcDisplayTitleMax.Offset( pos );
				this.rcPropsBounds.Offset( pos );
				for( int i = 0, c = this.arPropsCells == null ? 0 : this.arPropsCells.Length; i < c ; ++i )
					this.arPropsCells[i].Offset( pos );
			}

		}
		/// <summary>
		/// Computes a row's layout from the outside in: border padding from the row's position,
		/// border and content boxes, then header buttons or result and details markers, checkbox,
		/// photo, title and property grid. With bOnlyBorderPadding only padBorder is filled, which
		/// is all CalcItemHeight needs, and the row rectangle is never asked for. Returns null for
		/// an invalid index.
		/// </summary>
		private CListItemMetrics GetItemMetrics( int index, Rectangle? rcBounds = null, bool bOnlyBorderPadding = false )
		{
			CListItem item = index < 0 || index >= Items.Count ? null : Items[ index ] as CListItem;
			// The group's original while its checkboxes are disabled: no checkbox, title, result
			// or details, and one extra row of property cells instead.
			bool bIsOriginalCD = item != null && item.eType != EListItem.Header && item.IsOriginal && !item.IsCheckboxesEnabled;
			CListItemMetrics metrics = null;

			if( item == null ) {
				Globals.Log.Assert( false, "CtlContactsDuplicates.GetItemMetrics", "0" );
				return null;
			}
			metrics = new CListItemMetrics();

			metrics.padBorder = new Padding( BorderPadding.Width, 0, BorderPadding.Width, 0 );

			// Vertical gaps by position, with Height 8: the first header gets 8 above, other
			// headers 4, a group's last row 4 below, or 8 in the last group. Neighbouring groups
			// are therefore 4 + 4 = 8 apart, like the outer edges.
			if( item.eType == EListItem.Header )
				if( index == 0 )
					metrics.padBorder.Top = BorderPadding.Height;
				else
					metrics.padBorder.Top = BorderPadding.Height / 2;
			else if( IsLastItemInGroup( index ) )
				if( !IsLastGroup( index ) )
					metrics.padBorder.Bottom = BorderPadding.Height / 2;
				else
					metrics.padBorder.Bottom = BorderPadding.Height;

			if( bOnlyBorderPadding )
				return metrics;

			// Nested boxes: bounds minus padBorder gives the border box, and the border box minus
			// padContent gives the content box.
			Padding padContent = GetItemContentPadding( index );
			metrics.rcBounds = rcBounds ?? GetItemRectangle( index );
			metrics.rcBorder = new Rectangle( metrics.rcBounds.Left + metrics.padBorder.Left, metrics.rcBounds.Top + metrics.padBorder.Top,
				metrics.rcBounds.Width - metrics.padBorder.Horizontal, metrics.rcBounds.Height - metrics.padBorder.Vertical );
			// The focus rectangle sits halfway into the content padding: with padding 8, 8, 8, 3
			// it starts 4 right and 4 down and is 8 narrower and 5 shorter (11 >> 1) than the
			// border box.
			metrics.rcFocusRect = new Rectangle( metrics.rcBorder.Left + (padContent.Left >> 1), metrics.rcBorder.Top + (padContent.Top >> 1),
				metrics.rcBorder.Width - (padContent.Horizontal >> 1), metrics.rcBorder.Height - (padContent.Vertical >> 1) );
			metrics.rcContent = new Rectangle( metrics.rcBorder.Left + padContent.Left, metrics.rcBorder.Top + padContent.Top,
				metrics.rcBorder.Width - padContent.Horizontal, metrics.rcBorder.Height - padContent.Vertical );

			// Header without checkboxes: the result label and picture and the details label and
			// icon are right-aligned and vertically centred in the content box, then the result
			// pair is moved left past the details block.
			if( item.eType == EListItem.Header ) {
				if( !item.IsCheckboxesEnabled ) {
					metrics.rcResultLabel = new Rectangle( 0, 0, ResultLabelMaxWidth, FontHeader.Height );
					metrics.rcResultLabel.Offset( metrics.rcContent.Right - metrics.rcResultLabel.Width, metrics.rcContent.Top +
						(metrics.rcContent.Height - metrics.rcResultLabel.Height) / 2 );
					metrics.rcResultPicture = new Rectangle( new Point( 0, 0 ), ResultPictureMaxSize );
					metrics.rcResultPicture.Offset( metrics.rcResultLabel.Left - metrics.rcResultPicture.Width - 2,
						metrics.rcContent.Top + (metrics.rcContent.Height - metrics.rcResultPicture.Height) / 2 );
					metrics.rcDetailsLabel = new Rectangle( 0, 0, DetailsLabelWidth4Header, FontHeader.Height );
					metrics.rcDetailsLabel.Offset( metrics.rcContent.Right - metrics.rcDetailsLabel.Width, metrics.rcContent.Top +
						(metrics.rcContent.Height - metrics.rcDetailsLabel.Height) / 2 );
					metrics.rcDetailsPicture = new Rectangle( new Point( 0, 0 ), DetailsPictureSize );
					metrics.rcDetailsPicture.Offset( metrics.rcDetailsLabel.Left - metrics.rcDetailsPicture.Width - 2,
						metrics.rcContent.Top + (metrics.rcContent.Height - metrics.rcDetailsPicture.Height) / 2 );
					metrics.rcDetailsBounds = new Rectangle( metrics.rcDetailsPicture.Left, Math.Min( metrics.rcDetailsPicture.Top, metrics.rcDetailsLabel.Top ),
						metrics.rcDetailsLabel.Right - metrics.rcDetailsPicture.Left, Math.Max( metrics.rcDetailsPicture.Bottom, metrics.rcDetailsLabel.Bottom ) - Math.Min( metrics.rcDetailsPicture.Top, metrics.rcDetailsLabel.Top ) );
					// Moves the result pair left by the details width plus a 4-pixel gap so the
					// two blocks sit side by side.
					metrics.rcResultLabel.Offset( -(metrics.rcDetailsBounds.Width + 4), 0 );
					metrics.rcResultPicture.Offset( -(metrics.rcDetailsBounds.Width + 4), 0 );
				} else {

					// Header buttons are widened once so the wider localized caption plus 10
					// pixels fits; they never shrink here.
					if( !m_bHeaderButtonsMeasured ) {
						var iMinButtonWidth = Math.Max( MeasureTextWidth( FontHeader, Lang( "btnDismiss" ) ), MeasureTextWidth( FontHeader, Lang( "btnMerge" ) ) ) + 10;
						if( iMinButtonWidth > HeaderButtonSize.Width )
							HeaderButtonSize = new Size( iMinButtonWidth, HeaderButtonSize.Height );
						m_bHeaderButtonsMeasured = true;
					}
					metrics.rcMergeButton = new Rectangle( new Point( 0, 0 ), HeaderButtonSize );
					metrics.rcMergeButton.Offset( metrics.rcContent.Right - metrics.rcMergeButton.Width, metrics.rcContent.Top + (metrics.rcContent.Height - metrics.rcMergeButton.Height) / 2 );
					metrics.rcDismissButton = new Rectangle( new Point( 0, 0 ), HeaderButtonSize );
					// Merge sits at the right edge, Dismiss to its left with the content padding's
					// right value between them.
					metrics.rcDismissButton.Offset( metrics.rcMergeButton.Left - metrics.rcDismissButton.Width - padContent.Right, metrics.rcMergeButton.Top );

				}
			}

			if( item.eType == EListItem.Header ) {
				// Now we are drawing whole-group buttons in the header
				metrics.rcCheckbox = new Rectangle();
			} else {
				// Item checkbox at the content's left edge, vertically centred.
				metrics.rcCheckbox = new Rectangle( new Point( 0, 0 ), CheckboxSize );
				metrics.rcCheckbox.Offset( metrics.rcContent.Left, metrics.rcContent.Top + (metrics.rcContent.Height - metrics.rcCheckbox.Height) / 2 );
			}

			if( item.eType == EListItem.Header ) {
				metrics.rcPhotoDefault = new Rectangle();
				metrics.rcPhotoCustom = new Rectangle();
				metrics.rcPhotoCustomBorder = new Rectangle();
			} else {
				var bmpPreview = item.PhotoPreview;
				// Photo box right of the checkbox, vertically centred; a custom preview is centred
				// in it at its own size.
				metrics.rcPhotoDefault = new Rectangle( new Point( 0, 0 ), PhotoDefaultSize );
				metrics.rcPhotoDefault.Offset( metrics.rcCheckbox.Right + padContent.Left, metrics.rcContent.Top + (metrics.rcContent.Height - metrics.rcPhotoDefault.Height) / 2 );
				if( bmpPreview == null ) {
					metrics.rcPhotoCustom = new Rectangle();
					metrics.rcPhotoCustomBorder = new Rectangle();
				} else {
					metrics.rcPhotoCustom = new Rectangle( 0, 0, bmpPreview.Width, bmpPreview.Height );
					metrics.rcPhotoCustom.Offset( metrics.rcPhotoDefault.Left + (metrics.rcPhotoDefault.Width - metrics.rcPhotoCustom.Width) / 2, metrics.rcPhotoDefault.Top + (metrics.rcPhotoDefault.Height - metrics.rcPhotoCustom.Height) / 2 );
					// Frame drawn PhotoCustomBorderPadding outside the preview; the -1 accounts
					// for DrawRectangle outlining one pixel past Width and Height.
					metrics.rcPhotoCustomBorder = new Rectangle(
						metrics.rcPhotoCustom.Left - PhotoCustomBorderPadding.Width, metrics.rcPhotoCustom.Top - PhotoCustomBorderPadding.Height,
						metrics.rcPhotoCustom.Width + 2 * PhotoCustomBorderPadding.Width - 1, metrics.rcPhotoCustom.Height + 2 * PhotoCustomBorderPadding.Height - 1 );
				}
			}

			// Header title fills the content up to the Dismiss button, or up to the result picture
			// when checkboxes are disabled, less the right content padding.
			if( item.eType == EListItem.Header ) {
				metrics.rcDisplayTitleMax = metrics.rcContent;
				if( item.IsCheckboxesEnabled )
					metrics.rcDisplayTitleMax.Width = metrics.rcDismissButton.Left - padContent.Right - metrics.rcDisplayTitleMax.Left;
				else
					metrics.rcDisplayTitleMax.Width = metrics.rcResultPicture.Left - padContent.Right - metrics.rcDisplayTitleMax.Left;
			} else {
				// Item title takes one line of the underlined bold font to the right of the photo
				// box.
				metrics.rcDisplayTitleMax = new Rectangle( metrics.rcPhotoDefault.Right + padContent.Left, metrics.rcContent.Top,
					metrics.rcContent.Right - (metrics.rcPhotoDefault.Right + padContent.Right), FontUnderlineBold.Height );

				// Result space is reserved only when the item has a result other than None and
				// either was modified or dbgShowModifiedResult is on.
				bool bIsResult = item.Result != EFoundItemResult.None && (item.ModifyCount > 0 || dbgShowModifiedResult);
				if( !bIsOriginalCD && bIsResult ) {
					metrics.rcResultLabel = new Rectangle( 0, 0, ResultLabelMaxWidth, FontUnderlineBold.Height );
					metrics.rcResultPicture = new Rectangle( new Point( 0, 0 ), ResultPictureMaxSize );
					metrics.rcResultPicture.Offset( 0, (FontUnderlineBold.Height - metrics.rcResultPicture.Height) / 2 );
					// Label right-aligned at the title's right edge, picture 2 pixels to its left
					// and centred on the title line; rcItemResultBounds is their union.
					metrics.rcResultLabel.Offset( metrics.rcDisplayTitleMax.Right - metrics.rcResultLabel.Width, metrics.rcDisplayTitleMax.Top );
					metrics.rcResultPicture.Offset( metrics.rcResultLabel.Left - metrics.rcResultPicture.Width - 2, metrics.rcDisplayTitleMax.Top );
					metrics.rcItemResultBounds = new Rectangle( metrics.rcResultPicture.Left, metrics.rcResultPicture.Top < metrics.rcResultLabel.Top ? metrics.rcResultPicture.Top : metrics.rcResultLabel.Top,
						metrics.rcResultLabel.Right - metrics.rcResultPicture.Left, (metrics.rcResultPicture.Bottom > metrics.rcResultLabel.Bottom ? metrics.rcResultPicture.Bottom : metrics.rcResultLabel.Bottom) - (metrics.rcResultPicture.Top < metrics.rcResultLabel.Top ? metrics.rcResultPicture.Top : metrics.rcResultLabel.Top) );
				}
				// The details block takes the right end; the result block, if any, moves left by
				// the details width plus 4.
				if( !bIsOriginalCD ) {
					metrics.rcDetailsLabel = new Rectangle( 0, 0, DetailsLabelWidth4Item, FontUnderlineBold.Height );
					metrics.rcDetailsPicture = new Rectangle( new Point( 0, 0 ), DetailsPictureSize );
					metrics.rcDetailsPicture.Offset( 0, (FontUnderlineBold.Height - metrics.rcDetailsPicture.Height) / 2 );
					metrics.rcDetailsLabel.Offset( metrics.rcDisplayTitleMax.Right - metrics.rcDetailsLabel.Width, metrics.rcDisplayTitleMax.Top );
					metrics.rcDetailsPicture.Offset( metrics.rcDetailsLabel.Left - metrics.rcDetailsPicture.Width - 2, metrics.rcDisplayTitleMax.Top );
					metrics.rcDetailsBounds = new Rectangle( metrics.rcDetailsPicture.Left, Math.Min( metrics.rcDetailsPicture.Top, metrics.rcDetailsLabel.Top ),
						metrics.rcDetailsLabel.Right - metrics.rcDetailsPicture.Left, Math.Max( metrics.rcDetailsPicture.Bottom, metrics.rcDetailsLabel.Bottom ) - Math.Min( metrics.rcDetailsPicture.Top, metrics.rcDetailsLabel.Top ) );
					metrics.rcResultLabel.Offset( -(metrics.rcDetailsBounds.Width + 4), 0 );
					metrics.rcResultPicture.Offset( -(metrics.rcDetailsBounds.Width + 4), 0 );
					metrics.rcItemResultBounds.Offset( -(metrics.rcDetailsBounds.Width + 4), 0 );
				}
				// The title stops one right content padding before whichever block is leftmost, so
				// its text never overlaps the markers.
				if( metrics.rcItemResultBounds.Width > 0 )
					metrics.rcDisplayTitleMax.Width = metrics.rcItemResultBounds.Left - padContent.Right - metrics.rcDisplayTitleMax.Left;
				else if( metrics.rcDetailsBounds.Width > 0 )
					metrics.rcDisplayTitleMax.Width = metrics.rcDetailsBounds.Left - padContent.Right - metrics.rcDisplayTitleMax.Left;

				// A zero-height title is neither drawn nor hit by the mouse.
				if( bIsOriginalCD )
					metrics.rcDisplayTitleMax.Height = 0;
			}

			if( item.eType == EListItem.Header ) {
				metrics.rcPropsBounds = new Rectangle();
				metrics.arPropsCells = null;
			} else {
				// Cells span from the title's left edge to the details block's right edge (or the
				// title's right edge), with the left content padding between columns. Example:
				// left 100, right 500, padding 8 and 2 columns give cells 196 wide at x 100 and
				// 304.
				var nPropsPadding = padContent.Left;
				var nPropsTotalPadding = (m_cPropsCols - 1) * nPropsPadding;
				var nPropsCellWidth = ((metrics.rcDetailsBounds.Width > 0 ? metrics.rcDetailsBounds.Right : metrics.rcDisplayTitleMax.Right) - metrics.rcDisplayTitleMax.Left - nPropsTotalPadding) / m_cPropsCols;
				var nPropsCellHeight = this.Font.Height;
				// The original-without-checkboxes row gets one more row of cells in place of its
				// hidden title.
				var cRows = m_cPropsRows + (bIsOriginalCD ? 1 : 0);
				var cCols = m_cPropsCols;
				metrics.rcPropsBounds = new Rectangle( metrics.rcDisplayTitleMax.Left, metrics.rcDisplayTitleMax.Bottom,
					cCols * nPropsCellWidth + nPropsTotalPadding, cRows * nPropsCellHeight );
				metrics.arPropsCells = new Rectangle[ cRows * cCols ];
				for( int iRow = 0 ; iRow < cRows ; ++iRow ) {
					for( int iCol = 0 ; iCol < cCols ; ++iCol ) {
						// Vertical order fills a column before moving right: with 4 rows and 2
						// columns the cell at row 1, column 1 gets index 1 + 1 × 4 = 5; Horizontal
						// fills rows first, giving 1 + 1 × 2 = 3.
						var iCell = (PropsOrder == EPropsOrder.Vertical) ? iRow + iCol * cRows : iCol + iRow * cCols;
						metrics.arPropsCells[iCell] = new Rectangle( metrics.rcPropsBounds.Left + iCol * (nPropsCellWidth + nPropsPadding),
							metrics.rcPropsBounds.Top + iRow * nPropsCellHeight, nPropsCellWidth, nPropsCellHeight );
					}
				}
			}

			// A zero-size checkbox is skipped by drawing and never matches a hit test.
			if( bIsOriginalCD ) {
				metrics.rcCheckbox.Size = new Size( 0, 0 );
			}
			

			return metrics;
		}
		#endregion
		#region Helpers
		bool IsGroupCollapsed( int iItem )
		{
			return false;
		}

		/// <summary>
		/// GetGroupInfoEx without the other selectable row.
		/// </summary>
		bool GetGroupInfo( int iItem, out int iHeader, out int cItems ) {
			int iOtherSelectableItem; return GetGroupInfoEx( iItem, out iHeader, out cItems, out iOtherSelectableItem );
		}
		/// <summary>
		/// Finds a row's group: scans up to the nearest header, then down while rows share the
		/// group key. cItems counts the non-header rows: header 5 with rows 6 to 8 gives 8 − 5 = 3
		/// whichever row is passed. iOtherSelectableItem is the nearest enabled-checkbox row above
		/// iItem, else the first one below. Returns false when no header lies above.
		/// </summary>
		bool GetGroupInfoEx( int iItem, out int iHeader, out int cItems, out int iOtherSelectableItem )
		{
			string sKey = ((CListItem)Items[iItem]).Group.Key;
			int iLastItem = -1;
			iHeader = -1; cItems = 0; iOtherSelectableItem = -1;
			for( int iItemFrom = iItem ; iItemFrom >= 0 ; --iItemFrom ) {
				CListItem oItem = (CListItem)Items[iItemFrom];
				if( oItem.eType == EListItem.Header ) { iHeader = iItemFrom; break; }
				if( iItemFrom != iItem && iOtherSelectableItem < 0 && oItem.IsCheckboxEnabled ) iOtherSelectableItem = iItemFrom;
			}
			if( iHeader < 0 ) {
				Globals.Log.Assert( false, "CtlContactsDuplicates.GetGroupInfo", "iHeader" );
				iOtherSelectableItem = -1;
				return false;
			}
			iLastItem = iItem;
			for( int iItemTo = iItem + 1 ; iItemTo < Items.Count ; ++iItemTo ) {
				CListItem oItem = (CListItem)Items[iItemTo];
				if( oItem.Group.Key != sKey ) break;
				iLastItem = iItemTo;
				if( iItemTo != iItem && iOtherSelectableItem < 0 && oItem.IsCheckboxEnabled ) iOtherSelectableItem = iItemTo;
			}
			cItems = iLastItem - iHeader;
			Globals.Log.Assert( cItems >= 1, "CtlContactsDuplicates.GetGroupInfo", "cItems" );
			return true;
		}

		/// <summary>
		/// True when there is no next row or it belongs to another group.
		/// </summary>
		bool IsLastItemInGroup( int iItem )
		{
			var oItem = (CListItem)Items[iItem];
			var oNextItem = (iItem + 1) >= Items.Count ? null : (CListItem)Items[iItem + 1];
			return oNextItem == null || oNextItem.Group.Key != oItem.Group.Key;
		}
		/// <summary>
		/// True when no header follows, i.e. the row belongs to the final group.
		/// </summary>
		bool IsLastGroup( int iItem )
		{
			bool bIsLastGroup = true;
			var oItem = (CListItem)Items[iItem];
			for( int iItemTo = iItem + 1 ; iItemTo < Items.Count ; ++iItemTo ) {
				CListItem oNextItem = (CListItem)Items[iItemTo];
				if( oNextItem.eType == EListItem.Header ) { bIsLastGroup = false; break; }
			}
			return bIsLastGroup;
		}
		#endregion
		#region Events
		#region Override
		/// <summary>
		/// Derived fonts, and heights and label widths measured with them, are dropped so they are
		/// rebuilt from the new font.
		/// </summary>
		protected override void OnFontChanged( EventArgs e )
		{
			base.OnFontChanged( e );
			m_fntUnderline_ = null;
			m_fntBold_ = null;
			m_fntUnderlineBold_ = null;
			m_fntHeaderBold_ = null;
			m_fntHeaderUnderlineBold_ = null;
			m_nDefaultItemContentHeight_ = 0;
			m_nDefaultHeaderContentHeight_ = 0;
			m_nResultLabelMaxWidth_ = 0;
		}
		#endregion
		#region Click
		/// <summary>
		/// Dispatches a completed click to the handler of the control; clicks on the result and
		/// details areas do nothing, as those areas only drive the tooltip. Exceptions are logged,
		/// not rethrown.
		/// </summary>
		void OnClickItem( int iItem, EListItemControl eControl = EListItemControl.None, Rectangle? rcControl = null )
		{
			try {
				CListItem item = (CListItem)Items[iItem];
				switch( eControl ) {
				case EListItemControl.Checkbox:
					OnClickItemCheckbox( iItem, rcControl );
					break;
				case EListItemControl.DisplayTitle:
					OnClickItemTitle( iItem );
					break;
				case EListItemControl.DismissButton:
					OnClickItemDismissButton( iItem );
					break;
				case EListItemControl.MergeButton:
					OnClickItemMergeButton( iItem );
					break;
				case EListItemControl.ItemResult:
				case EListItemControl.Details:
					break;
				default:
					Globals.Log.Assert( eControl == EListItemControl.None, "CtlContactsDuplicates.OnClickItem", "eControl" );
					break;
				}
			} catch( Exception ex ) {
				Globals.Log.Error( "CtlContactsDuplicates.OnClickItem", ex );
			}
		}
		/// <summary>
		/// Acts only when the title is drawn as a link and a ClickTitle handler exists; the handler
		/// decides whether the row is reloaded.
		/// </summary>
		void OnClickItemTitle( int iItem )
		{
			try {
				var item = (CListItem)Items[iItem];
				if( !item.DisplayTitle_IsLink )
					return;
				if( ClickTitle != null ) {
					bool bRefreshItem = false;
					ClickTitle.Invoke( this, item.GroupItem, out bRefreshItem );
					if( bRefreshItem )
						ReloadItem( iItem );
				}
			} catch( Exception ex ) {
				Globals.Log.Error( "CtlContactsDuplicates.OnClickItemTitle", ex );
			}
		}
		/// <summary>
		/// Dismiss steps in order: the button must be enabled; when Globals.Lib.GetRest() is
		/// non-zero CForms.ShowBuyFullVersion must return true; the user must confirm a message
		/// naming the header's title. Only then is the group dismissed, the conflicts count in
		/// Wizard.fp.Stats recomputed, the rows refreshed and GroupDismissed raised.
		/// </summary>
		void OnClickItemDismissButton( int iItem )
		{
			try {
				var item = (CListItem)Items[iItem];
				if( !item.IsDismissButtonEnabled )
					return;
				if( Globals.Lib.GetRest() != 0 && !CForms.ShowBuyFullVersion( EBuyOnlineUtmContent.UIDialog, false, false ) )
					return;
				int iHeader, cItems;
				GetGroupInfo( iItem, out iHeader, out cItems );
				var oHeader = (CListItem)Items[iHeader];
				if( MessageBox.Show( this, string.Format( Lang( "MsgDismissWarning" ), oHeader.DisplayTitle ), Globals.Lang["LID_TITLE"], MessageBoxButtons.YesNo ) != System.Windows.Forms.DialogResult.Yes )
					return;
				item.Group.DismissGroup();
				Wizard.fp.Stats.Conflicts_ = Wizard.fp.oFoundGroups.ConflictsCount();
				RefreshAfterDismiss( iItem );
				if( GroupDismissed != null )
					GroupDismissed.Invoke( this, item.Group );
			} catch( Exception ex ) {
				Globals.Log.Error( "CtlContactsDuplicates.OnClickItemDismissButton", ex );
			}
		}
		/// <summary>
		/// Needs an enabled Merge button and a ClickMerge handler, which does the work; afterwards
		/// the rows from the header to the group's last row are reloaded or removed by
		/// RefreshAfterMerge.
		/// </summary>
		void OnClickItemMergeButton( int iItem )
		{
			try {
				CListItem item = (CListItem)Items[iItem];
				int iHeader, cItems;
				if( !item.IsMergeButtonEnabled )
					return;
				if( ClickMerge == null )
					return;
				if( !GetGroupInfo( iItem, out iHeader, out cItems ) ) {
					Globals.Log.Assert( false, "CtlContactsDuplicates.OnClickItemMergeButton", "0" );
					return;
				}
				ClickMerge.Invoke( this, item.Group );
				RefreshAfterMerge( iHeader, iHeader + cItems );
			} catch( Exception ex ) {
				Globals.Log.Error( "CtlContactsDuplicates.OnClickItemMergeButton", ex );
			}
		}
		/// <summary>
		/// Toggles an item's checkbox and keeps the group's original on a checked row. Unless the
		/// group has at least two checkable items and another selectable row exists, it throws into
		/// the logging catch before anything is changed.
		/// </summary>
		void OnClickItemCheckbox( int iItem, Rectangle? rcCheckbox = null )
		{
			CListItem item = null;
			bool bSelectionChanged = false;
			try {
				item = (CListItem)Items[iItem];
				CFoundGroup group = item.Group;
				CListItem oNewOriginal = null;
				bool bOriginalChanged = false;
				// The new state is computed first; item.Checked is written only after every check
				// has passed.
				bool bIsChecked = !item.Checked;
				int iHeader, cItems, iTheOnlyOtherSelectableItem;
				if( !item.IsCheckboxEnabled )
					return;
				if( !GetGroupInfoEx( iItem, out iHeader, out cItems, out iTheOnlyOtherSelectableItem ) ) throw new Exception( "GetGroupInfoEx" );
				if( item.eType != EListItem.Item ) throw new Exception( "Item.Type != EListItem.Item" );
				var nCheckableItems = item.Group.Selectable4ProcessingCount( true );
				if( nCheckableItems < 2 || iTheOnlyOtherSelectableItem < 0 ) throw new Exception( "cCheckableItems < 2" );

				item.Checked = bIsChecked;
				bSelectionChanged = true;
				// Uses the caller's checkbox rectangle when given, otherwise recomputes it.
				this.Invalidate( rcCheckbox ?? GetItemMetrics( iItem ).rcCheckbox );
				// with only two selectable items, the other one is toggled together with this one
				if( nCheckableItems == 2 ) {
					var item2 = (CListItem)Items[iTheOnlyOtherSelectableItem];
					var rcCheckbox2 = GetItemMetrics( iTheOnlyOtherSelectableItem ).rcCheckbox;
					item2.Checked = bIsChecked;
					bSelectionChanged = true;
					this.Invalidate( rcCheckbox2 );
				}
				// Если чекаем - оригинал переставляется на чекнутый. Если даже были чекнуты несколько, выбирается любой из чекнутых
				// Если анчекаем - оригинал тоже переставляется на любой доступный, в процедуре выше проверено что кол-во выбранных будет не менее 2х.
				for( int iItemTo = iHeader + 1 ; iItemTo < iHeader + 1 + cItems ; ++iItemTo ) {
					var oItem2 = (CListItem)Items[iItemTo];
					if( !oItem2.IsCheckboxEnabled )
						continue;
					if( oItem2.Checked ) {
						oNewOriginal = oItem2;
						break;
					}
					if( oNewOriginal == null )
						oNewOriginal = oItem2;
				}
				// At least one enabled row must exist, since the checks above found another
				// selectable one.
				if( oNewOriginal == null ) throw new Exception( "oNewOriginal == null" );
				// The original is moved by its index in group.Duplicates; an unknown key throws
				// and is logged.
				if( oNewOriginal.GroupItem.Key != group.Original.Key ) {
					int iNewOriginal = group.Duplicates.FindItemIndexByKey( oNewOriginal.GroupItem.Key );
					if( iNewOriginal == -1 ) throw new Exception( "Group.Duplicates.FindItemIndexByKey( oNewOriginal ) == -1" );
					group.SwapOriginal( iNewOriginal );
					bOriginalChanged = true;
				}
				// A new original changes what the header shows, so the whole header row is
				// repainted; otherwise only the Merge button, whose enabled state follows the
				// selection.
				if( bOriginalChanged )
					this.Invalidate( GetItemRectangle( iHeader ) );
				else
					this.Invalidate( GetItemMetrics( iHeader ).rcMergeButton );
				// Paints the invalidated areas now instead of at the next idle paint.
				this.Update();
			} catch( Exception ex ) {
				Globals.Log.Error( "CtlContactsDuplicates.OnClickItemCheckbox", ex );
			} finally {
				// Raised in finally, so once any checkbox has changed, listeners hear of it even
				// if a later step threw.
				if( bSelectionChanged && GroupSelectionChanged != null )
					GroupSelectionChanged.Invoke( this, item == null ? null : item.Group );
			}
		}

		#endregion
		#endregion
		#region Display
		/// <summary>
		/// Negative indices are ignored; every real row gets its height from CalcItemHeight.
		/// </summary>
		protected override void OnMeasureItem( MeasureItemEventArgs e )
		{
			if( e.Index >= 0 )
				e.ItemHeight = CalcItemHeight( e.Index );
		}
		/// <summary>
		/// Height is border padding plus content padding plus the fixed content height of the row
		/// type. Example: a non-first header with border padding 4 + 0, content padding 8 + 3 and
		/// content 32 gets 47. Failures are logged and give 0.
		/// </summary>
		private int CalcItemHeight( int iItem )
		{
			try {
				var item = (CListItem)Items[iItem];
				Padding padContent = GetItemContentPadding( iItem );
				var metrics = GetItemMetrics( iItem, null, true );
				switch( item.eType ) {
				case EListItem.Header:
					return metrics.padBorder.Vertical + padContent.Vertical + DefaultHeaderContentHeight;
				case EListItem.Item:
					return metrics.padBorder.Vertical + padContent.Vertical + DefaultItemContentHeight;
				default:
					throw new Exception( "Invalid item type" );
				}
			} catch( Exception ex ) {
				Globals.Log.Error( "CtlContactsDuplicates.CalcItemHeight", ex );
				return 0;
			}
		}

		/// <summary>
		/// Copies a buffer allocated at (0, 0) to the row's position by temporarily setting the
		/// private targetLoc field of BufferedGraphics through reflection and restoring it after
		/// Render. Any exception is logged.
		/// </summary>
		private static void BufferedGraphics_Render( BufferedGraphics bufferedGraphics, Point targetLoc )
		{
			try {
				FieldInfo fiTargetLoc = bufferedGraphics.GetType().GetField( "targetLoc", BindingFlags.Instance | BindingFlags.NonPublic );
				var ptOriginalLoc = (Point)fiTargetLoc.GetValue( bufferedGraphics );
				if( targetLoc != ptOriginalLoc )
					fiTargetLoc.SetValue( bufferedGraphics, targetLoc );
				bufferedGraphics.Render();
				if( ptOriginalLoc != targetLoc )
					fiTargetLoc.SetValue( bufferedGraphics, ptOriginalLoc );
			} catch( Exception ex ) {
				Globals.Log.Error( "CtlContactsDuplicates.BufferedGraphics_Render", ex );
			}
		}

		/// <summary>
		/// When true, each row is drawn into an off-screen buffer the size of the row before being
		/// copied to the screen; the constructor turns it on.
		/// </summary>
		public bool CustomDrawDoubleBuffered { get; set; }

		/// <summary>
		/// Rows with empty bounds are logged and skipped. In buffered mode the metrics are moved by
		/// minus the row location so the same drawing code works in buffer coordinates; the buffer
		/// is disposed in finally even when drawing throws.
		/// </summary>
		protected override void OnDrawItem( DrawItemEventArgs e )
		{
			BufferedGraphics bufferedGraphics = null;
			if( e.Index < 0 )
				return;
			if( e.Bounds.Width <= 0 || e.Bounds.Height <= 0 ) {
				Globals.Log.Warning( "CtlContactsDuplicates.OnDrawItem", "invalid bounds = " + e.Bounds.ToString() );
				return;
			}
			try {
				var item = (CListItem)Items[e.Index];
				var metrics = GetItemMetrics( e.Index, e.Bounds );
				var rcBuffer = new Rectangle( new Point( 0, 0 ), e.Bounds.Size );
				Graphics g = e.Graphics;
				if( CustomDrawDoubleBuffered ) {
					bufferedGraphics = BufferedGraphicsManager.Current.Allocate( e.Graphics, rcBuffer );
					g = bufferedGraphics.Graphics;
					metrics.Offset( new Point( -e.Bounds.Location.X, -e.Bounds.Location.Y ) );
				}
				switch( item.eType ) {
				case EListItem.Header:
					OnDrawItem_DrawHeader( g, item, metrics, e.Index, e.State );
					break;
				case EListItem.Item:
					OnDrawItem_DrawItem( g, item, metrics, e.Index, e.State );
					break;
				default:
					throw new Exception( "Invalid item type" );
				}
				if( CustomDrawDoubleBuffered )
					BufferedGraphics_Render( bufferedGraphics, e.Bounds.Location );
			} catch( Exception ex ) {
				Globals.Log.Error( "CtlContactsDuplicates.OnDrawItem", ex );
			} finally {
				if( bufferedGraphics != null ) {
					bufferedGraphics.Dispose();
					bufferedGraphics = null;
				}
			}
		}

		/// <summary>
		/// A header draws a 2-pixel border on its top, left and right only; item rows continue the
		/// sides and the group's last row closes the bottom, so the group reads as one box.
		/// </summary>
		private void OnDrawItem_DrawHeader( Graphics g, CListItem item, CListItemMetrics im, int index, DrawItemState eItemState )
		{
			bool bSelected = (eItemState & DrawItemState.Selected) == DrawItemState.Selected;
			string sTitle = item.DisplayTitle;
			bool bDisabled = !item.IsCheckboxesEnabled;

			g.FillRectangle( new SolidBrush( this.BackColor ), im.rcBounds );
			if( bDisabled )
				g.FillRectangle( new SolidBrush( Color.LightGray ), im.rcBorder );
			g.DrawLine( BorderPen, im.rcBorder.Left, im.rcBorder.Top, im.rcBorder.Right - 1, im.rcBorder.Top );
			g.DrawLine( BorderPen, im.rcBorder.Left, im.rcBorder.Top + 1, im.rcBorder.Right - 1, im.rcBorder.Top + 1 );
			g.DrawLine( BorderPen, im.rcBorder.Left, im.rcBorder.Top, im.rcBorder.Left, im.rcBorder.Bottom - 1 );
			g.DrawLine( BorderPen, im.rcBorder.Left + 1, im.rcBorder.Top, im.rcBorder.Left + 1, im.rcBorder.Bottom - 1 );
			g.DrawLine( BorderPen, im.rcBorder.Right - 1, im.rcBorder.Top, im.rcBorder.Right - 1, im.rcBorder.Bottom - 1 );
			g.DrawLine( BorderPen, im.rcBorder.Right - 2, im.rcBorder.Top, im.rcBorder.Right - 2, im.rcBorder.Bottom - 1 );
			if( bSelected && dbgShowFocusRect )
				g.DrawRectangle( FocusPen, im.rcFocusRect );

			// The measured width is stored on the row so hit testing and hot-item invalidation use
			// the text actually drawn.
			Font fntTitle = item.DisplayTitle_IsLink ? FontHeaderUnderlineBold : FontHeaderBold;
			Color clrTitle = OnDrawItem_GetDisplayTitleColor( item, index );
			item.DisplayTitleWidth = MeasureText( g, sTitle, fntTitle, im.rcDisplayTitleMax.Size ).Width;
			TextRenderer.DrawText( g, sTitle, fntTitle, im.rcDisplayTitleMax, clrTitle, Color.Transparent, DEFAULT_TEXT_FORMAT | TextFormatFlags.VerticalCenter );
			if( dbgShowGrid ) g.DrawRectangle( GridPen( bDisabled ), im.rcDisplayTitleMax );

			// Buttons exist only when the layout gave them a width, which happens when the group's
			// checkboxes are enabled.
			if( im.rcDismissButton.Width > 0 )
				ButtonRenderer.DrawButton( g, im.rcDismissButton, Lang( "btnDismiss" ), FontHeader, false, OnDrawItem_GetPushButtonState( item, index, EListItemControl.DismissButton ) );
			if( im.rcMergeButton.Width > 0 )
				ButtonRenderer.DrawButton( g, im.rcMergeButton, Lang( "btnMerge" ), FontHeader, false, OnDrawItem_GetPushButtonState( item, index, EListItemControl.MergeButton ) );

			// Draws the group result only where the layout reserved room and the mapping produced
			// a label or picture.
			if( im.rcResultLabel.Width > 0 || im.rcResultPicture.Width > 0 ) {
				Bitmap bmpResult = null; string sResult = null;
				GroupResult2PictureLabel( item.GroupResult, out bmpResult, out sResult );
				if( im.rcResultLabel.Width > 0 && !string.IsNullOrEmpty( sResult ) )
					TextRenderer.DrawText( g, sResult, FontHeader, im.rcResultLabel, this.ForeColor, Color.Transparent, DEFAULT_TEXT_FORMAT | TextFormatFlags.VerticalCenter );
				if( im.rcResultPicture.Width > 0 && bmpResult != null )
					g.DrawImage( bmpResult, im.rcResultPicture );
			}
			if( im.rcDetailsPicture.Width > 0 && im.rcDetailsPicture.Height > 0 )
				g.DrawImage( DetailsPicture, im.rcDetailsPicture );
			if( im.rcDetailsLabel.Width > 0 && im.rcDetailsLabel.Height > 0 )
				TextRenderer.DrawText( g, Lang( "lblDetails" ), FontHeader, im.rcDetailsLabel, this.ForeColor, Color.Transparent, DEFAULT_TEXT_FORMAT | TextFormatFlags.VerticalCenter );
			if( dbgShowGrid && im.rcDetailsBounds.Width > 0 && im.rcDetailsBounds.Height > 0 )
				g.DrawRectangle( GridPen( bDisabled ), im.rcDetailsBounds );
			if( dbgShowGrid )
				g.DrawRectangle( GridPen( bDisabled ), im.rcContent );
		}

		/// <summary>
		/// Draws an item row: gray fill when disabled, side borders, a bottom border for the
		/// group's last row, checkbox, photo, title, result and details markers, then the property
		/// cells.
		/// </summary>
		private void OnDrawItem_DrawItem( Graphics g, CListItem item, CListItemMetrics im, int index, DrawItemState eItemState )
		{
			CFoundItemProps4Contact props = item.GroupItem.CachedProps as CFoundItemProps4Contact;
			Bitmap bmpPhoto = props == null ? null : props.PhotoPreview;
			// Killed items and rows of groups whose checkboxes are disabled are filled light gray.
			bool bDisabled = item.IsKilled || !item.IsCheckboxesEnabled;
			bool bSelected = (eItemState & DrawItemState.Selected) == DrawItemState.Selected;
			string sTitle = item.DisplayTitle;
			bool bIsLastInGroup = IsLastItemInGroup( index );

			g.FillRectangle( new SolidBrush( this.BackColor ), im.rcBounds );
			if( bDisabled )
				g.FillRectangle( new SolidBrush( Color.LightGray ), im.rcBorder );
			if( bSelected && dbgShowFocusRect )
				g.DrawRectangle( FocusPen, im.rcFocusRect );
			if( dbgShowGrid )
				g.DrawRectangle( GridPen( bDisabled ), im.rcContent );
			g.DrawLine( BorderPen, im.rcBorder.Left, im.rcBorder.Top, im.rcBorder.Left, im.rcBorder.Bottom - 1 );
			g.DrawLine( BorderPen, im.rcBorder.Left + 1, im.rcBorder.Top, im.rcBorder.Left + 1, im.rcBorder.Bottom - 1 );
			g.DrawLine( BorderPen, im.rcBorder.Right - 1, im.rcBorder.Top, im.rcBorder.Right - 1, im.rcBorder.Bottom - 1 );
			g.DrawLine( BorderPen, im.rcBorder.Right - 2, im.rcBorder.Top, im.rcBorder.Right - 2, im.rcBorder.Bottom - 1 );
			// Only the group's last row draws the 2-pixel bottom line that closes the box.
			if( bIsLastInGroup ) {
				g.DrawLine( BorderPen, im.rcBorder.Left, im.rcBorder.Bottom - 1, im.rcBorder.Right - 1, im.rcBorder.Bottom - 1 );
				g.DrawLine( BorderPen, im.rcBorder.Left, im.rcBorder.Bottom - 2, im.rcBorder.Right - 1, im.rcBorder.Bottom - 2 );
			}

			if( im.rcCheckbox.Width > 0 && im.rcCheckbox.Height > 0 )
				CheckBoxRenderer.DrawCheckBox( g, im.rcCheckbox.Location, OnDrawItem_GetCheckBoxState( item, index ) );

			if( bmpPhoto == null ) {
				g.DrawImage( PhotoDefault, im.rcPhotoDefault );
			} else {
				g.DrawImage( bmpPhoto, im.rcPhotoCustom );
				g.DrawRectangle( new Pen( Color.Gray ), im.rcPhotoCustomBorder );
			}

			// Skipped for the original-without-checkboxes row, whose title height is 0.
			if( im.rcDisplayTitleMax.Height > 0 ) {
				Font fntTitle = item.DisplayTitle_IsLink ? FontUnderline : this.Font;
				Color clrTitle = OnDrawItem_GetDisplayTitleColor( item, index );
				item.DisplayTitleWidth = MeasureText( g, sTitle, fntTitle, im.rcDisplayTitleMax.Size ).Width;
				TextRenderer.DrawText( g, sTitle, fntTitle, im.rcDisplayTitleMax, clrTitle, Color.Transparent, DEFAULT_TEXT_FORMAT );
				if( dbgShowGrid ) g.DrawRectangle( GridPen( bDisabled ), im.rcDisplayTitleMax );
			}

			if( im.rcResultLabel.Width > 0 || im.rcResultPicture.Width > 0 ) {
				Bitmap bmpResult = null; string sResult = null;
				ItemResult2PictureLabel( item.Result, item.ModifyCount != 0, out bmpResult, out sResult );
				if( im.rcResultLabel.Width > 0 && !string.IsNullOrEmpty( sResult ) )
					TextRenderer.DrawText( g, sResult, this.Font, im.rcResultLabel, this.ForeColor, Color.Transparent, DEFAULT_TEXT_FORMAT | TextFormatFlags.VerticalCenter );
				if( im.rcResultPicture.Width > 0 && bmpResult != null )
					g.DrawImage( bmpResult, im.rcResultPicture );
			}
			if( im.rcDetailsPicture.Width > 0 && im.rcDetailsPicture.Height > 0 )
				g.DrawImage( DetailsPicture, im.rcDetailsPicture );
			if( im.rcDetailsLabel.Width > 0 && im.rcDetailsLabel.Height > 0 )
				TextRenderer.DrawText( g, Lang( "lblDetails" ), this.Font, im.rcDetailsLabel, this.ForeColor, Color.Transparent, DEFAULT_TEXT_FORMAT | TextFormatFlags.VerticalCenter );
			if( dbgShowGrid && im.rcDetailsBounds.Width > 0 && im.rcDetailsBounds.Height > 0 )
				g.DrawRectangle( GridPen( bDisabled ), im.rcDetailsBounds );

			int cCells = im.arPropsCells == null ? 0 : im.arPropsCells.Length;
			if( dbgShowGrid )
				g.DrawRectangle( GridPen( bDisabled ), im.rcPropsBounds );
			// Display properties are fetched once per row and cached; (m_cPropsRows + 1) ×
			// m_cPropsCols covers the extra row of the original layout, and ReloadItem clears the
			// cache.
			if( item.DisplayProps == null )
				item.DisplayProps = props.GetDisplayProps( (m_cPropsRows + 1) * m_cPropsCols, m_cMaxPhoneProps, true );
			// Cells and properties pair by index; surplus properties are not shown and surplus
			// cells stay empty.
			for( int i = 0 ; i < cCells && i < item.DisplayProps.Count ; ++i ) {
				var prop = item.DisplayProps[i];
				Rectangle rcCell = im.arPropsCells[i];
				Rectangle rcValue = rcCell;
				Rectangle rcNote = new Rectangle();
				// A note follows the value only if the value leaves room for at least the note's
				// first letter: cell 200, value 150 and first letter 8 give 150 < 192, so the
				// value gets 150 and the note the remaining 50. Otherwise the value takes the
				// whole cell and the note is dropped.
				if( !string.IsNullOrEmpty( prop.ValueNote ) ) {
					int nValueWidth = MeasureText( g, prop.Value, this.Font ).Width;
					int nFirstLetterWidth = MeasureText( g, prop.ValueNote.Substring( 0, 1 ), this.Font ).Width;
					if( nValueWidth < rcCell.Width - nFirstLetterWidth ) {
						rcValue = new Rectangle( rcCell.Left, rcCell.Top, nValueWidth, rcCell.Height );
						rcNote = new Rectangle( rcValue.Right, rcCell.Top, rcCell.Right - rcValue.Right, rcCell.Height );
					}
				}
				// Phone values are shortened from the start, keeping their trailing part visible.
				DrawTextEx( g, prop.Value, this.Font, rcValue, this.ForeColor, Color.Transparent, DEFAULT_TEXT_FORMAT, prop.IsPhone );
				if( rcNote.Width > 0 )
					TextRenderer.DrawText( g, prop.ValueNote, this.Font, rcNote, Color.FromArgb( 0x90, 0x90, 0x90 ), Color.Transparent, DEFAULT_TEXT_FORMAT );
				if( dbgShowGrid )
					g.DrawRectangle( GridPen( bDisabled ), rcCell );
			}
		}

		/// <summary>
		/// Draws text normally unless bEllipisAtStart; then, if too wide, leading characters are
		/// dropped one at a time behind "...", e.g. "...CDEFGH" is tried after "...BCDEFGH" failed.
		/// If nothing fits only "..." is drawn; empty or null text draws nothing.
		/// </summary>
		private static void DrawTextEx( Graphics g, string sValue, Font fnt, Rectangle rcValue, Color clrFore, Color clrBack, TextFormatFlags flags, bool bEllipisAtStart )
		{
			int cLength = string.IsNullOrEmpty( sValue ) ? 0 : sValue.Length;
			string sShortened = null;
			if( cLength <= 0 )
				return;
			if( !bEllipisAtStart ) {
				TextRenderer.DrawText( g, sValue, fnt, rcValue, clrFore, clrBack, flags );
				return;
			}
			// Ellipsis flags are removed so TextRenderer does not add its own end ellipsis to the
			// hand-shortened text.
			if( (flags & TextFormatFlags.EndEllipsis) != 0 ) flags ^= TextFormatFlags.EndEllipsis;
			if( (flags & TextFormatFlags.WordEllipsis) != 0 ) flags ^= TextFormatFlags.WordEllipsis;
			if( (flags & TextFormatFlags.PathEllipsis) != 0 ) flags ^= TextFormatFlags.PathEllipsis;
			if( MeasureText( g, sValue, fnt ).Width <= rcValue.Width ) {
				TextRenderer.DrawText( g, sValue, fnt, rcValue, clrFore, clrBack, flags );
				return;
			}
			for( int i = 1 ; i < cLength ; ++i ) {
				sShortened = "..." + sValue.Substring( i );
				if( MeasureText( g, sShortened, fnt ).Width <= rcValue.Width )
					break;
				sShortened = null;
			}
			if( sShortened == null )
				sShortened = "...";
			TextRenderer.DrawText( g, sShortened, fnt, rcValue, clrFore, clrBack, flags );
		}

		/// <summary>
		/// A linked title turns LinkColorPressed while the hot row's title is in any non-normal
		/// state; non-links use ForeColor.
		/// </summary>
		private Color OnDrawItem_GetDisplayTitleColor( CListItem item, int index )
		{
			if( item.DisplayTitle_IsLink ) {
				if( index == m_HotItem.index && m_HotItem.eControl == EListItemControl.DisplayTitle && m_HotItem.eControlState != EListItemControlState.Normal ) {
					return LinkColorPressed;
				}
				return LinkColor;
			} else {
				return this.ForeColor;
			}
		}
		/// <summary>
		/// Disabled buttons ignore the mouse. Hover or press alone gives Hot and both together give
		/// Pressed, so a button pressed and then left behind keeps only Pressed and is drawn Hot.
		/// </summary>
		private PushButtonState OnDrawItem_GetPushButtonState( CListItem item, int index, EListItemControl eButton )
		{
			bool bEnabled = false;
			switch( eButton ) {
			case EListItemControl.DismissButton:
				bEnabled = item.IsDismissButtonEnabled;
				break;
			case EListItemControl.MergeButton:
				bEnabled = item.IsMergeButtonEnabled;
				break;
			default:
				Globals.Log.Assert( false, "CtlContactsDuplicates.OnDrawItem_GetPushButtonState", "1654" );
				bEnabled = false;
				break;
			}
			if( !bEnabled ) return PushButtonState.Disabled;
			if( index != m_HotItem.index || eButton != m_HotItem.eControl )
				return PushButtonState.Normal;
			switch( m_HotItem.eControlState ) {
			case EListItemControlState.MouseOver:
			case EListItemControlState.Pressed:
				return PushButtonState.Hot;
			case EListItemControlState.MouseOver | EListItemControlState.Pressed:
				return PushButtonState.Pressed;
			default:
				Globals.Log.Assert( m_HotItem.eControlState == EListItemControlState.Normal, "CtlContactsDuplicates.OnDrawItem_GetPushButtonState", "1684" );
				return PushButtonState.Normal;
			}

		}
		/// <summary>
		/// Same mapping as the push buttons, with disabled boxes still showing whether they are
		/// checked.
		/// </summary>
		private CheckBoxState OnDrawItem_GetCheckBoxState( CListItem item, int index )
		{
			if( !item.IsCheckboxEnabled ) {
				if( !item.Checked )
					return CheckBoxState.UncheckedDisabled;
				else
					return CheckBoxState.CheckedDisabled;
			}

			if( m_HotItem.index != index || m_HotItem.eControl != EListItemControl.Checkbox ) {
				if( !item.Checked )
					return CheckBoxState.UncheckedNormal;
				else
					return CheckBoxState.CheckedNormal;
			} else {
				switch( m_HotItem.eControlState ) {
				case EListItemControlState.MouseOver:
				case EListItemControlState.Pressed:
					if( !item.Checked )
						return CheckBoxState.UncheckedHot;
					else
						return CheckBoxState.CheckedHot;
				case EListItemControlState.MouseOver | EListItemControlState.Pressed:
					if( !item.Checked )
						return CheckBoxState.UncheckedPressed;
					else
						return CheckBoxState.CheckedPressed;
				default:
					Globals.Log.Assert( m_HotItem.eControlState == EListItemControlState.Normal, "CtlContactsDuplicates.OnDrawItem_GetPushButtonState", "1713" );
					if( !item.Checked )
						return CheckBoxState.UncheckedNormal;
					else
						return CheckBoxState.CheckedNormal;
				}
			}
		}

		/// <summary>
		/// Fills only the client area below the last row, since rows paint their own background;
		/// nothing is filled when the last row reaches past the client bottom, and the whole client
		/// is filled when the list is empty.
		/// </summary>
		private void OnDrawBackgroud( IntPtr hdc ) {
			Rectangle rcClient = this.ClientRectangle;
			int nLastItemHeight;

			Rectangle rcBkgd;
			if( this.Items.Count == 0 )
				rcBkgd = rcClient;
			else {
				nLastItemHeight = GetItemRectangle( this.Items.Count - 1 ).Bottom;
				if( nLastItemHeight > rcClient.Bottom ) return;
				rcBkgd = new Rectangle( rcClient.Left, nLastItemHeight, rcClient.Width, rcClient.Height - nLastItemHeight );
			}
			try {
				var g = Graphics.FromHdcInternal( hdc );
				g.FillRectangle( new SolidBrush( this.BackColor ), rcBkgd );
			} catch( Exception ex ) {
				Globals.Log.Error( "CtlContactsDuplicates.OnDrawBackgroud", ex );
			}
		}
		#endregion
		#region Message handling

		protected override void WndProc( ref Message m )
		{
			switch( m.Msg ) {
			// Owner-drawn mode paints this background itself; returning 1 tells Windows the
			// background was erased.
			case WinApi.WM_ERASEBKGND:
				if( DrawMode == DrawMode.Normal )
					base.WndProc( ref m );
				else
					OnDrawBackgroud( m.WParam );
				m.Result = new IntPtr( 1 );
				return;
			// After any scroll the rows move under a still cursor, so the hot item is recomputed
			// from the current cursor position.
			case WinApi.WM_VSCROLL:
			case WinApi.WM_HSCROLL:
			case WinApi.WM_MOUSEWHEEL:
			case WM_MOUSEHWHEEL:
				base.WndProc( ref m );
				UpdateHotItem( this.PointToClient( WinApi.GetCursorPos() ), EMouseEvent.Move );
				return;
			// Navigation keys scroll the view by a line, a page or to an end instead of moving the
			// selection; Left and Right act like Up and Down. Every key-down, listed or not, is
			// consumed here without reaching the base ListBox.
			case WinApi.WM_KEYDOWN:
				switch( (Keys)m.WParam.ToInt64() ) {
				case Keys.Left:
				case Keys.Up:
					WinApi.SendMessage( this.Handle, WinApi.WM_VSCROLL, new IntPtr( WinApi.SB_LINEUP ), IntPtr.Zero );
					break;
				case Keys.Right:
				case Keys.Down:
					WinApi.SendMessage( this.Handle, WinApi.WM_VSCROLL, new IntPtr( WinApi.SB_LINEDOWN ), IntPtr.Zero );
					break;
				case Keys.PageUp:
					WinApi.SendMessage( this.Handle, WinApi.WM_VSCROLL, new IntPtr( WinApi.SB_PAGEUP ), IntPtr.Zero );
					break;
				case Keys.PageDown:
					WinApi.SendMessage( this.Handle, WinApi.WM_VSCROLL, new IntPtr( WinApi.SB_PAGEDOWN ), IntPtr.Zero );
					break;
				case Keys.Home:
					WinApi.SendMessage( this.Handle, WinApi.WM_VSCROLL, new IntPtr( WinApi.SB_TOP ), IntPtr.Zero );
					break;
				case Keys.End:
					WinApi.SendMessage( this.Handle, WinApi.WM_VSCROLL, new IntPtr( WinApi.SB_BOTTOM ), IntPtr.Zero );
					break;
				}
				m.Result = IntPtr.Zero;
				return;
			case WinApi.WM_LBUTTONDOWN: // mouse handlers pass message to default proc automatically
			case WM_RBUTTONDOWN:
				OnBeforeMouseDown( ref m );
				base.WndProc( ref m );
				return;
			default:
				base.WndProc( ref m );
				return;
			}
		}
		protected override void OnMouseEnter( EventArgs e )
		{
			if( this.AutoFocus && !this.Focused )
				this.Focus();
			base.OnMouseEnter( e );
		}
		protected override void OnMouseLeave( EventArgs e )
		{
			UpdateHotItem( new System.Drawing.Point( -1000, -1000 ), EMouseEvent.Move );
			base.OnMouseLeave( e );
		}
		protected override void OnMouseMove( MouseEventArgs e )
		{
			UpdateHotItem( e.Location, EMouseEvent.Move );
			base.OnMouseMove( e );
		}
		/// <summary>
		/// Runs before the base ListBox handles a button press; LParam carries the press point in
		/// client coordinates.
		/// </summary>
		protected virtual void OnBeforeMouseDown( ref Message m )
		{
			Point p = WinApi.MAKEPOINTS( m.LParam );
			UpdateHotItem( p, EMouseEvent.Down ); // мы подменили - теперь хотитем стал тем, который нажать
			// Selecting a row that reaches below the client area can scroll the list; here such a
			// row is selected with redraw suspended and TopIndex put back, so the view stays put
			// and the pressed control remains under the cursor.
			if( m_HotItem.IsIndexValid && m_HotItem.IsControlMouseOver && m.Msg == WinApi.WM_LBUTTONDOWN && m_HotItem.index != this.SelectedIndex ) {
				Rectangle rcItem = GetItemRectangle( m_HotItem.index );
				if( rcItem.Bottom > this.ClientRectangle.Bottom ) {
					BeginUpdate();
					int iTopIndex = TopIndex;
					this.SelectedIndex = m_HotItem.index;
					if( this.TopIndex != iTopIndex )
						this.TopIndex = iTopIndex;
					EndUpdate();
				}
			}
		}
		protected override void OnMouseDown( MouseEventArgs e )
		{
			base.OnMouseDown( e );
		}
		/// <summary>
		/// A release completes a click only when UpdateHotItem finds it over the control that was
		/// pressed; the base handler always runs.
		/// </summary>
		protected override void OnMouseUp( MouseEventArgs e )
		{
			try {
				bool bControlClicked = false;
				UpdateHotItem( e.Location, EMouseEvent.Up, out bControlClicked );
				if( bControlClicked )
					OnClickItem( m_HotItem.index, m_HotItem.eControl );
			} catch( Exception ex ) {
				Globals.Log.Error( "CtlContactsDuplicates.OnMouseUp", ex );
			} finally {
				base.OnMouseUp( e );
			}
		}
		#endregion

		#region Hit Test
		/// <summary>
		/// Hides the base methods; returns -1 when the point is not inside any row.
		/// </summary>
		public new int IndexFromPoint( Point p )
		{
			Rectangle rcItem;
			return IndexFromPointEx( p, out rcItem );
		}
		public new int IndexFromPoint( int x, int y )
		{
			Rectangle rcItem;
			return IndexFromPointEx( new Point( x, y ), out rcItem );
		}
		/// <summary>
		/// Also rejects points whose Y lies outside the returned row's rectangle, giving -1 and an
		/// empty rcItem.
		/// </summary>
		public int IndexFromPointEx( Point pt, out Rectangle rcItem )
		{
			int iItem = -1;
			iItem = base.IndexFromPoint( pt );
			if( iItem < 0 || iItem >= Items.Count ) {
				rcItem = new Rectangle();
				return -1;
			}
			rcItem = GetItemRectangle( iItem );
			if( pt.Y < rcItem.Top || pt.Y >= rcItem.Bottom )
				return -1;
			return iItem;
		}
		#endregion

		#region Hot Track
		/// <summary>
		/// Hot-tracking record: the row under the mouse (held fixed while a control is pressed),
		/// its cached metrics, the control under the mouse and its MouseOver and Pressed flags.
		/// </summary>
		class CHotItem
		{
			CtlContactsDuplicates m_lb;
			public int index;
			public CListItemMetrics metrics;
			public EListItemControl eControl;
			public EListItemControlState eControlState;

			public CHotItem( CtlContactsDuplicates lb )
			{
				m_lb = lb;
				this.ToolTip = new CToolTip( m_lb );
				Clear();
			}
			public void Clear()
			{
				index = -1; metrics = null;
				eControl = EListItemControl.None;
				eControlState = EListItemControlState.Normal;
				ToolTip.Clear();
			}
			public bool IsControlPressed { get { return eControl != EListItemControl.None && (eControlState & EListItemControlState.Pressed) == EListItemControlState.Pressed; } }
			public bool IsControlMouseOver { get { return eControl != EListItemControl.None && (eControlState & EListItemControlState.MouseOver) == EListItemControlState.MouseOver; } }
			/// <summary>
			/// Checks the index against the current rows, since rows can be removed while an index
			/// is held.
			/// </summary>
			public bool IsIndexValid { get { return index >= 0 && index < m_lb.Items.Count; } }
			public CListItem Item
			{
				get { return IsIndexValid ? (CListItem)m_lb.Items[index] : null; }
			}

			public CToolTip ToolTip { get; private set; }
			/// <summary>
			/// Recomputes metrics only when the row's rectangle has moved, e.g. after scrolling.
			/// </summary>
			public void UpdateMetrics()
			{
				if( IsIndexValid ) {
					var rcBounds = m_lb.GetItemRectangle( index );
					if( metrics == null || metrics.rcBounds != rcBounds )
						metrics = m_lb.GetItemMetrics( index );
				}
			}
			/// <summary>
			/// With bExactDT the title rectangle is narrowed to the measured text width, so a link
			/// reacts only over its text.
			/// </summary>
			public Rectangle GetControlRect( EListItemControl eCtl, bool bExactDT = true )
			{
				if( metrics == null ) {
					Globals.Log.Assert( false, dbgMODULENAME, "126" );
					return new Rectangle();
				}
				var rc = metrics.GetControlRect( eCtl );
				if( bExactDT && eCtl == EListItemControl.DisplayTitle ) {
					if( !IsIndexValid ) {
						Globals.Log.Assert( false, dbgMODULENAME, "134" );
					} else {
						rc.Width = Item.DisplayTitleWidth;
					}
				}
				return rc;
			}
		}

		/// <summary>
		/// Calculates mouse-based state according to current control state and pressing event
		/// Expects current item .eControl and .eControlState set according
		/// Depending on the control under the mouse and eMouseEvent, may modify .eControl and .eControlState
		/// Repaints the control if anything changed
		/// </summary>
		private void UpdateHotItem( Point ptMouse, EMouseEvent eMouseEvent )
		{
			bool bControlClicked;
			UpdateHotItem( ptMouse, eMouseEvent, out bControlClicked );
		}
		/// <summary>
		/// bControlClicked becomes true only for a release over the same control that was pressed.
		/// </summary>
		private void UpdateHotItem( Point ptMouse, EMouseEvent eMouseEvent, out bool bControlClicked )
		{
			bControlClicked = false;
			try {
				bool bCreateToolTip = false;

				EListItemControl eControl = EListItemControl.None;
				// The hot item follows the item under the cursor, except while a control is pressed:
				// then it stays fixed until the mouse goes up. If the cursor leaves all items, the
				// hot item is cleared.
				if( !( m_HotItem.index >= 0 && m_HotItem.index < Items.Count && m_HotItem.IsControlPressed && eMouseEvent != EMouseEvent.Down ) ) {
					// fix: if until mouse up user drag the mouse cursor outside the control, we may got a lousy hot item update
					Rectangle rcBounds;
					int iItemUnder = IndexFromPointEx( ptMouse, out rcBounds );
					// Off every row: the hot item is cleared and the released control painted at
					// once.
					if( iItemUnder < 0 || iItemUnder >= Items.Count ) {
						if( m_HotItem.index != iItemUnder ) {
							ClearHotItem();
							this.Update();
						}
						return;
					}
					if( m_HotItem.index != iItemUnder ) {
						SetHotItem_( iItemUnder );
						bCreateToolTip = true;
					}
				}

				// Ensure that item is set and metrics are valid
				if( m_HotItem.index < 0 || m_HotItem.index >= Items.Count )
					return;

				m_HotItem.UpdateMetrics();

				// Hit order is checkbox, title (only left of DisplayTitleWidth), Dismiss, Merge,
				// result, details; the first match wins and empty rectangles never match.
				if( ptMouse.X >= m_HotItem.metrics.rcCheckbox.Left && ptMouse.X < m_HotItem.metrics.rcCheckbox.Right && ptMouse.Y >= m_HotItem.metrics.rcCheckbox.Top && ptMouse.Y < m_HotItem.metrics.rcCheckbox.Bottom ) {
					// очевидно что этим можно управлять только нажимая на сам чекбокс
					eControl = EListItemControl.Checkbox;
				} else if( ptMouse.X >= m_HotItem.metrics.rcDisplayTitleMax.Left && ptMouse.X < m_HotItem.metrics.rcDisplayTitleMax.Right && ptMouse.Y >= m_HotItem.metrics.rcDisplayTitleMax.Top && ptMouse.Y < m_HotItem.metrics.rcDisplayTitleMax.Bottom && ptMouse.X < m_HotItem.metrics.rcDisplayTitleMax.Left + m_HotItem.Item.DisplayTitleWidth ) {
					eControl = EListItemControl.DisplayTitle;
				}else if( ptMouse.X >= m_HotItem.metrics.rcDismissButton.Left && ptMouse.X < m_HotItem.metrics.rcDismissButton.Right && ptMouse.Y >= m_HotItem.metrics.rcDismissButton.Top && ptMouse.Y < m_HotItem.metrics.rcDismissButton.Bottom ) {
					eControl = EListItemControl.DismissButton;
				} else if( ptMouse.X >= m_HotItem.metrics.rcMergeButton.Left && ptMouse.X < m_HotItem.metrics.rcMergeButton.Right && ptMouse.Y >= m_HotItem.metrics.rcMergeButton.Top && ptMouse.Y < m_HotItem.metrics.rcMergeButton.Bottom ) {
					eControl = EListItemControl.MergeButton;
				} else if( ptMouse.X >= m_HotItem.metrics.rcItemResultBounds.Left && ptMouse.X < m_HotItem.metrics.rcItemResultBounds.Right && ptMouse.Y >= m_HotItem.metrics.rcItemResultBounds.Top && ptMouse.Y < m_HotItem.metrics.rcItemResultBounds.Bottom ) {
					eControl = EListItemControl.ItemResult;
				} else if( ptMouse.X >= m_HotItem.metrics.rcDetailsBounds.Left && ptMouse.X < m_HotItem.metrics.rcDetailsBounds.Right && ptMouse.Y >= m_HotItem.metrics.rcDetailsBounds.Top && ptMouse.Y < m_HotItem.metrics.rcDetailsBounds.Bottom ) {
					eControl = EListItemControl.Details;
				} else {
					eControl = EListItemControl.None;
				}

				// Store old states to make checks and raise the selection / toggled status events later
				EListItemControl eControlPrev = m_HotItem.eControl, eControlCurrent = eControlPrev;
				EListItemControlState eStatePrev = m_HotItem.eControlState, eStateCurrent = eStatePrev;
				bool bPressedPrev = m_HotItem.IsControlPressed;

				// Here may set current item from mouse
				switch( eMouseEvent ) {
				// A press makes the control under the cursor hovered and pressed, or clears the
				// state over empty space.
				case EMouseEvent.Down:
					eControlCurrent = eControl;
					eStateCurrent = eControl == EListItemControl.None ? EListItemControlState.Normal : EListItemControlState.MouseOver | EListItemControlState.Pressed;
					break;
				// A release over the pressed control is a click and leaves it hovered; any other
				// release just re-targets the hover. Example: press Merge, drag off (Pressed),
				// come back (MouseOver and Pressed), release: click.
				case EMouseEvent.Up:
					if( bPressedPrev && eControlCurrent == eControl ) {
						bControlClicked = true;
						eStateCurrent = EListItemControlState.MouseOver;
					} else {
						eControlCurrent = eControl;
						eStateCurrent = eControl == EListItemControl.None ? EListItemControlState.Normal : EListItemControlState.MouseOver;
					}
					break;
				// While pressed, the control stays fixed and only MouseOver toggles as the cursor
				// leaves or returns; otherwise the hover follows the cursor.
				case EMouseEvent.Move:
					if( bPressedPrev ) {
						if( m_HotItem.eControl == eControl ) {
							eStateCurrent |= EListItemControlState.MouseOver;
						} else {
							if( (eStateCurrent & EListItemControlState.MouseOver) == EListItemControlState.MouseOver ) eStateCurrent ^= EListItemControlState.MouseOver;
						}
					} else {
						eControlCurrent = eControl;
						eStateCurrent = eControl == EListItemControl.None ? EListItemControlState.Normal : EListItemControlState.MouseOver;
					}
					break;
				default:
					throw new Exception( "Assert2116" );
				}

				// Set and repaint if changed
				m_HotItem.eControl = eControlCurrent;
				m_HotItem.eControlState = eStateCurrent;

				bool bRepaintIndivisually = false;

				// Repaints only what changed: the control whose state changed, or the previous and
				// the new control when the target moved, skipping those in Normal state.
				if( eControlPrev == eControlCurrent ) {
					if( eStatePrev != eStateCurrent ) {
						Rectangle rcInvalidare = m_HotItem.GetControlRect( eControlPrev );
						Globals.Log.InfoFormat1( "CtlContactsDuplicates.UpdateHotItem", "this.Invalidate( {0} )", rcInvalidare.ToString() );
						this.Invalidate( rcInvalidare );
					}
				} else {
					if( eControlPrev != EListItemControl.None && eStatePrev != EListItemControlState.Normal ) { // release last control in state it is
						Rectangle rcInvalidare = m_HotItem.GetControlRect( eControlPrev );
						Globals.Log.InfoFormat1( "CtlContactsDuplicates.UpdateHotItem", "this.Invalidate( {0} )", rcInvalidare.ToString() );
						this.Invalidate( rcInvalidare );
						bRepaintIndivisually = true;
					}
					if( eControlCurrent != EListItemControl.None && eStateCurrent != EListItemControlState.Normal ) { // style current control
						Rectangle rcInvalidare = m_HotItem.GetControlRect( eControlCurrent );
						Globals.Log.InfoFormat1( "CtlContactsDuplicates.UpdateHotItem", "this.Invalidate( {0} )", rcInvalidare.ToString() );
						this.Invalidate( rcInvalidare );
					}
				}
				// Paints the released control at once when the hover moved to another control.
				if( bRepaintIndivisually ) this.Update();

				// Hand cursor only while a linked title is hovered.
				var cNewCursor = m_HotItem.eControl == EListItemControl.DisplayTitle && m_HotItem.Item.DisplayTitle_IsLink && (m_HotItem.eControlState & EListItemControlState.MouseOver) == EListItemControlState.MouseOver ? WinApi.CursorHand : this.DefaultCursor;
				if( cNewCursor != this.Cursor ) this.Cursor = cNewCursor;

				// A new hot row recreates the tooltip; otherwise it is updated for the current
				// control.
				if( bCreateToolTip )
					m_HotItem.ToolTip.Set();
				else
					m_HotItem.ToolTip.Update();

			} catch( Exception ex ) {
				Globals.Log.Error( "CtlContactsDuplicates.UpdateHotItem", ex );
			}
		}
		/// <summary>
		/// Drops the hot row, repainting any highlighted control.
		/// </summary>
		private void ClearHotItem()
		{
			SetHotItem_( -1 );
		}
		/// <summary>
		/// Switches the hot row, repainting the old row's highlighted control if any; the new row
		/// starts with fresh metrics, no control and Normal state. A negative index clears
		/// everything and restores the default cursor.
		/// </summary>
		private void SetHotItem_( int indexNew )
		{
			int iItemOld = m_HotItem.index;
			if( indexNew == iItemOld ) return;
			try {
				bool bIsIndexValid = m_HotItem.IsIndexValid;
				bool bOldControlHighlighted = bIsIndexValid && m_HotItem.eControl != EListItemControl.None && m_HotItem.eControlState != EListItemControlState.Normal;
				Rectangle rcInvalidate = new Rectangle();
				if( bOldControlHighlighted ) {
					m_HotItem.UpdateMetrics();
					rcInvalidate = m_HotItem.GetControlRect( m_HotItem.eControl );
				}
				if( indexNew < 0 ) {
					m_HotItem.Clear();
					if( bIsIndexValid && bOldControlHighlighted ) {
						Globals.Log.InfoFormat1( "CtlContactsDuplicates.SetHotItem_", "this.Invalidate( {0} )", rcInvalidate.ToString() );
						this.Invalidate( rcInvalidate );
					}
					if( this.Cursor != this.DefaultCursor ) this.Cursor = this.DefaultCursor;
				} else {
					Globals.Log.Assert( indexNew >= 0 && indexNew < Items.Count, "CtlContactsDuplicates.SetHotItem_", "indexNew.IsValid" );
					m_HotItem.index = indexNew; m_HotItem.metrics = GetItemMetrics( indexNew );
					m_HotItem.eControl = EListItemControl.None;
					m_HotItem.eControlState = EListItemControlState.Normal;
					if( bIsIndexValid && bOldControlHighlighted ) {
						Globals.Log.InfoFormat1( "CtlContactsDuplicates.SetHotItem_", "this.Invalidate( {0} )", rcInvalidate.ToString() );
						this.Invalidate( rcInvalidate );
					}
				}
			} catch( Exception ex ) {
				Globals.Log.Error( "CtlContactsDuplicates.SetHotItem_", ex );
			}
		}

		#endregion
		#region Data provider
		public void RefreshGroups()
		{
			InitGroups();
		}
		/// <summary>
		/// Rebuilds every row from Wizard.fp.oFoundGroups: a header per group followed by its item
		/// rows, leaving out dismissed groups, processed items and skipped items unless the debug
		/// switches keep them.
		/// </summary>
		public void InitGroups()
		{
			BeginUpdate(); // disable repaint in runtime mode
			// The hot item refers to row indices, so it is cleared before the rows go.
			ClearHotItem();
			Items.Clear();
			// Rows are added with DrawMode Normal; owner-drawn variable-height mode is restored
			// after the loop even when filling failed part way.
			DrawMode = DrawMode.Normal;
			try {
				int c = Wizard.fp.oFoundGroups == null ? 0 : Wizard.fp.oFoundGroups.Count;
				for( int i = 0 ; i < c ; ++i ) {
					CFoundGroup group = Wizard.fp.oFoundGroups[i];
					EFoundGroupResult eResult = group.GetGroupResult();
					List<CFoundItem> arrItems = null;
					if( dbgShowDismissedGroups || eResult != EFoundGroupResult.Dismissed ) {
						Items.Add( CListItem.CreateHeader( group ) );
						arrItems = group.GetAllItems( true, false );
						for( int iItem = 0 ; iItem < arrItems.Count ; ++iItem ) {
							CFoundItem item = arrItems[iItem];
							if( !dbgShowKilledDuplicates && item.IsProcessed )
								continue;
							if( !dbgShowSkippedItems && item.IsSkipped )
								continue;
							Items.Add( CListItem.CreateItem( group, item ) );
						}
					}
				}
			} catch( Exception ex ) {
				Globals.Log.Error( "CtlContactsDuplicates.InitGroups", ex );
			}
			DrawMode = DrawMode.OwnerDrawVariable;
			SelectionMode = SelectionMode.One;
			EndUpdate();
			// Re-evaluates the hot row under the cursor for the new contents.
			UpdateHotItem( this.PointToClient( WinApi.GetCursorPos() ), EMouseEvent.Move );
		}

		/// <summary>
		/// Changes the property grid and, when given, the phone limit; resets the cached sizes and
		/// rebuilds all rows so every height is measured again.
		/// </summary>
		public void SetPropsCells( int cRows, int cCols, int? pcMaxPhoneProps = null )
		{
			m_cPropsRows = cRows;
			m_cPropsCols = cCols;
			m_cMaxPhoneProps = pcMaxPhoneProps.HasValue ? pcMaxPhoneProps.Value : m_cMaxPhoneProps;
			m_nDefaultItemContentHeight_ = 0;
			m_nDefaultHeaderContentHeight_ = 0;
			m_nResultLabelMaxWidth_ = 0;
			RefreshGroups();
		}
		/// <summary>
		/// Width is the column count, Height the row count.
		/// </summary>
		public Size GetPropsCells()
		{
			return new Size( m_cPropsCols, m_cPropsRows );
		}

		/// <summary>
		/// Removes a dismissed group's header and item rows from last to first so earlier indices
		/// stay valid, e.g. header 5 with rows 6 to 8 removes 8, 7, 6, 5. With
		/// dbgShowDismissedGroups the rows stay and are only repainted.
		/// </summary>
		private void RefreshAfterDismiss( int iItem )
		{
			int iHeader = -1, cItems = 0;

			if( dbgShowDismissedGroups ) {
				this.Invalidate();
				return;
			}

			if( !GetGroupInfo( iItem, out iHeader, out cItems ) ) {
				Globals.Log.Assert( false, "CtlContactsDuplicates.RefreshAfterDismiss", "0" );
				return;
			}

			BeginUpdate();
			ClearHotItem();
			for( var i = iHeader + cItems ; i >= iHeader ; --i ) {
				this.Items.RemoveAt( i );
			}
			EndUpdate();
			UpdateHotItem( this.PointToClient( WinApi.GetCursorPos() ), EMouseEvent.Move );
		}

		/// <summary>
		/// Applies RefreshAfterMerge to every row.
		/// </summary>
		public void RefreshAfterMergeAll()
		{
			RefreshAfterMerge( 0, this.Items.Count - 1 );
		}
		/// <summary>
		/// Walks iFrom..iTo backwards: processed or skipped item rows are collected for removal
		/// unless a debug switch keeps them, and every other item row is reloaded. Header rows are
		/// left alone.
		/// </summary>
		void RefreshAfterMerge( int iFrom, int iTo )
		{
			List<int> arrIndexToRemove = null;
			for( var iItem = iTo ; iItem >= iFrom ; --iItem ) {
				CListItem item = (CListItem)Items[iItem];
				if( item.eType == EListItem.Item ) {
					bool bCanRemove = false;
					if( item.IsKilled ) {
						bCanRemove = !dbgShowKilledDuplicates;
					} else if( item.IsSkipped ) {
						bCanRemove = !dbgShowSkippedItems;
					}
					if( !bCanRemove ) ReloadItem( iItem );
					else {
						if( arrIndexToRemove == null ) arrIndexToRemove = new List<int>();
						arrIndexToRemove.Add( iItem );
					}
				}
			}
			// Paints the reloaded rows before any removal changes the indices.
			this.Update();
			if( arrIndexToRemove != null && arrIndexToRemove.Count > 0 ) {
				BeginUpdate();
				ClearHotItem();
				try {
					// Indices were collected in descending order, so removing them in list order
					// never shifts one still to be removed.
					for( int i = 0 ; i < arrIndexToRemove.Count ; ++i )
						this.Items.RemoveAt( arrIndexToRemove[i] );
					// Rows left in the range may need a new height, e.g. the row that became last
					// in its group gains bottom padding. Rows whose stored height differs from
					// CalcItemHeight are removed and reinserted so the ListBox measures them
					// again; a range 5 to 8 with row 8 removed checks rows 7 down to 5.
					for( int i = iTo - arrIndexToRemove.Count ; i >= iFrom ; --i ) {
						int nCachedHeight = GetItemHeight( i ); int nNeededHeight = CalcItemHeight( i );
						if( nCachedHeight != nNeededHeight ) {
							var item = (CListItem)Items[i];
							this.Items.RemoveAt( i );
							this.Items.Insert( i, item );
						}
					}
				} catch( Exception ex ) {
					Globals.Log.Error( "CtlContactsDuplicates.RefreshAfterMerge.Remove", ex );
				}
				EndUpdate();
				UpdateHotItem( this.PointToClient( WinApi.GetCursorPos() ), EMouseEvent.Move );
			}
		}

		/// <summary>
		/// Re-reads a row's contact from its store, clears its cached display properties and
		/// repaints it. When the row shows the group's original, the other row showing that contact
		/// is cleared and repainted as well.
		/// </summary>
		private void ReloadItem( int iItem )
		{
			try {
				var item = (CListItem)Items[iItem];
				item.GroupItem.CachedProps.Reload( item.GroupItem.EntryID, item.GroupItem.StoreID );
				item.DisplayProps = null;
				this.Invalidate( GetItemRectangle( iItem ) );
				if( item.IsOriginal ) {
					int iLinkedItem = -1;
					int iGroup = -1, cItemsTotal = -1;
					if( iGroup < 0 || cItemsTotal <= 0 ) GetGroupInfo( iItem, out iGroup, out cItemsTotal );
					// For an item row the linked row is the header, which shows the group's
					// original; for the header it is the original's item row.
					if( item.eType == EListItem.Item ) {
						iLinkedItem = iGroup;
					} else {
						Globals.Log.Assert( item.eType == EListItem.Header, "CtlContactsDuplicates.ReloadItem", "1154" );
						for( var i = iGroup + 1 ; i < iGroup + 1 + cItemsTotal ; ++i ) {
							if( ((CListItem)Items[i]).IsOriginal ) {
								iLinkedItem = i;
								break;
							}
						}
					}
					if( iLinkedItem < 0 ) {
						Globals.Log.Assert( false, "CtlContactsDuplicates.ReloadItem", "iLinkedItem >= 0" );
						return;
					}
					((CListItem)Items[iLinkedItem]).DisplayProps = null;
					this.Invalidate( GetItemRectangle( iLinkedItem ) );
				}
			} catch( Exception ex ) {
				Globals.Log.Error( "CtlContactsDuplicates.ReloadItem", ex );
			}
		}
		#endregion
		#region Infrastructe: item wrapper
		/// <summary>
		/// Row kinds: a group header or one contact of the group.
		/// </summary>
		private enum EListItem { Header, Item };
		/// <summary>
		/// Parts of a row that hit testing can report; None means no control under the point.
		/// </summary>
		private enum EListItemControl { None, Checkbox, DisplayTitle, DismissButton, MergeButton, ItemResult, Details };
		/// <summary>
		/// Flags that combine: Pressed without MouseOver means a control was pressed and the cursor
		/// then left it.
		/// </summary>
		[Flags] private enum EListItemControlState {
			Normal = 0, MouseOver = 1, Pressed = 2,
		};
		/// <summary>
		/// Mouse event kinds fed to UpdateHotItem.
		/// </summary>
		private enum EMouseEvent { Move, Down, Up };
		/// <summary>
		/// Fill order of property cells, column by column or row by row.
		/// </summary>
		public enum EPropsOrder { Vertical, Horizontal };
		/// <summary>
		/// Kind of tooltip shown: none, contact details or item result.
		/// </summary>
		public enum EToolTipType { None, Contact, ItemResult };

		/// <summary>
		/// One row, a header or an item of a group. A header's GroupItem is the group's current
		/// original, so it follows SwapOriginal without the row being rebuilt.
		/// </summary>
		class CListItem
		{
			public static CListItem CreateHeader( CFoundGroup group )
			{
				return new CListItem( EListItem.Header, group, null );
			}
			public static CListItem CreateItem( CFoundGroup group, CFoundItem item )
			{
				return new CListItem( EListItem.Item, group, item );
			}
			CListItem( EListItem eType, CFoundGroup Group, CFoundItem GroupItem )
			{
				this.eType = eType; this.Group = Group; m_groupItem = GroupItem;
				this.DisplayTitleWidth = 0;
				Globals.Log.Assert( this.GroupItem != null, "CtlContactsDuplicates.CListItem.CListItem", "GroupItem != null" );
			}

			public EListItem eType { get; private set; }
			public CFoundGroup Group { get; private set; }
			CFoundItem m_groupItem;
			public CFoundItem GroupItem { get { return eType == EListItem.Header ? Group.Original : m_groupItem; } }
			public bool IsOriginal { get { return GroupItem != null && GroupItem.Key == Group.Original.Key; } }

			public CFoundItemProps4Contact GroupItemProps { get { return GroupItem == null ? null : GroupItem.CachedProps as CFoundItemProps4Contact; } }
			public Bitmap PhotoPreview { get { var props = GroupItemProps; return props == null ? null : props.PhotoPreview; } }
			public string DisplayTitle { get { var props = GroupItemProps; return props == null ? "ERROR" : props.DisplayTitle ?? ""; } }
			/// <summary>
			/// Item rows link unless killed; the header links only when it shows the original and
			/// the group's checkboxes are disabled.
			/// </summary>
			public bool DisplayTitle_IsLink { get { return eType == EListItem.Item ? !IsKilled : IsOriginal && !IsCheckboxesEnabled; } }
			/// <summary>
			/// Set each time the title is drawn; 0 before the first paint, so the title cannot be
			/// hit until it has been drawn.
			/// </summary>
			public int DisplayTitleWidth { get; set; }

			/// <summary>
			/// Cached display properties; null means fetch again at the next draw.
			/// </summary>
			public List<CFoundItemProps4Contact.TPropValue> DisplayProps { get; set; }

			/// <summary>
			/// A row without an item reads as Error.
			/// </summary>
			public EFoundItemResult Result { get { var item = GroupItem; return item == null ? EFoundItemResult.Error : item.Result; } }

			public bool IsKilled { get { var item = GroupItem; return item != null && item.IsProcessed; } }
			public bool IsSkipped { get { var item = GroupItem; return item != null && item.IsSkipped; } }
			public int ModifyCount { get { var item = GroupItem; return item == null ? 0 : item.ModifyCount; } }

			public EFoundGroupResult GroupResult { get { return Group == null ? EFoundGroupResult.Error : Group.GetGroupResult(); } }

			/// <summary>
			/// Maps to the item's Selected flag; setting does nothing without an item.
			/// </summary>
			public bool Checked {
				get { var item = GroupItem; return item != null && item.Selected; }
				set { var item = GroupItem; if( item != null ) item.Selected = value; }
			}
			/// <summary>
			/// The per-item checkbox needs both the item and its group selectable; the group-level
			/// flag also enables Dismiss, while Merge needs the group selected for processing.
			/// </summary>
			public bool IsCheckboxEnabled { get { return GroupItem != null && GroupItem.IsSelectable4Processing && IsCheckboxesEnabled; } }
			public bool IsCheckboxesEnabled { get { return Group != null && Group.IsSelectable4Processing; } }
			public bool IsMergeButtonEnabled { get { return Group != null && Group.IsSelected4Processing; } }
			public bool IsDismissButtonEnabled { get { return IsCheckboxesEnabled; } }
			public override string ToString() { return this.DisplayTitle; }
		}
		/// <summary>
		/// Owner-drawn tooltip for the hot row's details or result area. The ToolTip's text is a
		/// dummy block of letters sized to the custom content, and OnCustomDraw paints the real
		/// content over the drawn background.
		/// </summary>
		class CToolTip
		{
			const string dbgMODULENAME = "CtlContactsDuplicates.CToolTip";

			CtlContactsDuplicates m_lb;
			ToolTip m_tt = new ToolTip();

			EToolTipType m_eType;
			bool m_bVisible;
			Rectangle m_rcOwner;
			bool m_bEnabled = true;
			/// <summary>
			/// Dummy text built by Set and reused by Update when the tooltip is re-shown for the
			/// same kind of area.
			/// </summary>
			string m_sToolTip = "";

			/// <summary>
			/// Inner margins of the contact and result tooltips, scaled by the primary DPI factor.
			/// </summary>
			Point padContent = new Point( (int)(8 * WinApi.PrimaryDPIScaleFactor.Width), (int)(8 * WinApi.PrimaryDPIScaleFactor.Height) );
			Point padContentResult = new Point( (int)(4 * WinApi.PrimaryDPIScaleFactor.Width), (int)(4 * WinApi.PrimaryDPIScaleFactor.Height) );

			/// <summary>
			/// AutoPopDelay 32000 keeps a tooltip up for 32 seconds.
			/// </summary>
			public CToolTip( CtlContactsDuplicates lb )
			{
				m_lb = lb;
				m_tt.Draw += new DrawToolTipEventHandler( OnCustomDraw );
				m_tt.OwnerDraw = true;
				m_tt.AutoPopDelay = 32000;
			}

			public bool Visible { get { return m_bVisible; } }
			public EToolTipType eType { get { return m_eType; } }
			/// <summary>
			/// Disabling hides any visible tooltip; Set and Update do nothing while disabled.
			/// </summary>
			public bool Enabled {
				get { return m_bEnabled; }
				set { if( m_bEnabled != value ) { m_bEnabled = value; if( !m_bEnabled ) Clear(); } }
			}

			/// <summary>
			/// Setting empty text removes the tooltip; state is reset only when one was shown.
			/// </summary>
			public void Clear()
			{
				if( m_bVisible ) {
					m_tt.SetToolTip( m_lb, "" );
					m_bVisible = false;
					m_rcOwner = new Rectangle();
					m_eType = EToolTipType.None;
				}
			}
			/// <summary>
			/// Builds a block of "A" characters whose size, measured in SystemFonts.MenuFont,
			/// approximates the custom content. Example: content 100 × 50, "A" 12 × 15 and each
			/// extra "A" 8 wide give 1 + (100 − 12 + 7) / 8 = 12 letters per line and (50 + 14) /
			/// 15 = 4 lines.
			/// </summary>
			string BuildDummyText4Tooltip() {
				var sRst = "A"; // can't be ""
				Graphics g = null;
				try {
					Size szTp; // text-only
					if( !m_lb.m_HotItem.IsIndexValid ) {
						Globals.Log.Assert( false, "CtlContactsDuplicates.CToolTip.BuildDummyText4Tooltip", "145" );
						return sRst;
					}
					g = m_lb.CreateGraphics();
					switch( m_eType ) {
					case EToolTipType.Contact:
						// One vertical margin is taken off the measured height before it is turned
						// into lines.
						szTp = Contact_OnMeasure( m_lb.m_HotItem.Item, g ).rcBounds.Size;
						szTp = new Size( szTp.Width, szTp.Height - padContent.Y );
						break;
					case EToolTipType.ItemResult:
						szTp = ItemResult_OnMeasure( m_lb.m_HotItem.Item, g );
						szTp = new Size( szTp.Width, szTp.Height - padContentResult.Y );
						break;
					default:
						Globals.Log.Assert( false, "CtlContactsDuplicates.CToolTip.BuildDummyText4Tooltip", "m_eType" );
						return sRst;
					}
					var szTX = MeasureText( g, "A", SystemFonts.MenuFont );
					var nTXWd2 = MeasureText( g, "AA", SystemFonts.MenuFont ).Width - szTX.Width;
					var cXpL = 1 + ((szTp.Width <= szTX.Width) ? 0 : (szTp.Width - szTX.Width + nTXWd2 - 1) / nTXWd2);
					var cXpLines = (szTp.Height + szTX.Height - 1) / szTX.Height;
					for( int i = 1 ; i < cXpL ; ++i ) sRst += "A";
					for( int i = 1 ; i < cXpLines ; ++i ) sRst += "\nA";
					return sRst;
				} catch( Exception ex ) {
					Globals.Log.Error( "CtlContactsDuplicates.CToolTip.BuildDummyText4Tooltip", ex );
					return sRst;
				} finally {
					if( g != null ) g.Dispose();
				}
			}

			/// <summary>
			/// Shows a tooltip when the hot control is the result or details area, clearing any
			/// visible one first; other controls leave it hidden.
			/// </summary>
			public void Set()
			{
				if( !m_bEnabled )
					return;
				if( m_bVisible )
					Clear();
				if( !m_lb.m_HotItem.IsIndexValid )
					return;

				switch( m_lb.m_HotItem.eControl ) {
				case EListItemControl.ItemResult:
					m_eType = EToolTipType.ItemResult;
					m_bVisible = true;
					m_rcOwner = m_lb.m_HotItem.GetControlRect( EListItemControl.ItemResult );
					m_sToolTip = BuildDummyText4Tooltip();
					m_tt.SetToolTip( m_lb, m_sToolTip );
					break;
				case EListItemControl.Details:
					m_eType = EToolTipType.Contact;
					m_bVisible = true;
					m_rcOwner = m_lb.m_HotItem.metrics.rcDetailsBounds;
					m_sToolTip = BuildDummyText4Tooltip();
					m_tt.SetToolTip( m_lb, m_sToolTip );
					break;
				case EListItemControl.None:
					break;
				default:
					break;
				}
			}
			/// <summary>
			/// Keeps the tooltip in step with the hot control: a different control goes through
			/// Set, the same kind of area at another position re-shows it with the cached text, and
			/// an unchanged area leaves it alone.
			/// </summary>
			public void Update()
			{
				if( !m_bEnabled )
					return;
				if( !m_lb.m_HotItem.IsIndexValid ) {
					Clear();
					return;
				}
				switch( m_eType ) {
				case EToolTipType.Contact:
					if( m_lb.m_HotItem.eControl != EListItemControl.Details ) {
						Set();
						break;
					}
					if( m_rcOwner == m_lb.m_HotItem.metrics.rcDetailsBounds )
						break;
					if( m_bVisible ) Clear();
					m_bVisible = true;
					m_rcOwner = m_lb.m_HotItem.metrics.rcDetailsBounds;
					m_tt.SetToolTip( m_lb, m_sToolTip );
					break;
				case EToolTipType.ItemResult:
					if( m_lb.m_HotItem.eControl != EListItemControl.ItemResult ) {
						Set();
						break;
					}
					if( m_rcOwner == m_lb.m_HotItem.GetControlRect( EListItemControl.ItemResult ) )
						break;
					if( m_bVisible ) Clear();
					m_bVisible = true;
					m_rcOwner = m_lb.m_HotItem.GetControlRect( EListItemControl.ItemResult );
					m_tt.SetToolTip( m_lb, m_sToolTip );
					break;
				default:
					Set();
					break;
				}
			}
			/// <summary>
			/// Paints for whichever row is hot at paint time, not necessarily the one that was hot
			/// when the tooltip was set.
			/// </summary>
			private void OnCustomDraw( object sender, DrawToolTipEventArgs e )
			{
				try {
					e.DrawBackground();
					e.DrawBorder();
					if( !m_lb.m_HotItem.IsIndexValid )
						return;
					switch( m_eType ) {
					case EToolTipType.Contact:
						Contact_OnCustomDraw( m_lb.m_HotItem.Item, e.Graphics );
						break;
					case EToolTipType.ItemResult:
						ItemResult_OnCustomDraw( m_lb.m_HotItem.Item, e.Graphics );
						break;
					default:
						Globals.Log.Assert( false, "CtlContactsDuplicates.CToolTip.OnCustomDraw", "m_eType" );
						break;
					}
				} catch( Exception ex ) {
					Globals.Log.Error( "CtlContactsDuplicates.CToolTip.OnCustomDraw", ex );
				}
			}

			#region Contact
			/// <summary>
			/// Rectangles in tooltip coordinates; an empty one is not drawn.
			/// </summary>
			class CContactMetrics
			{
				// Bounds include padding around - it's necessary by ToolTip drawing algorithm
				public Rectangle rcBounds;
				public Rectangle rcPhoto, rcPhotoBorder, rcTitle;
				public Rectangle rcConflictsBounds;
				public List<CConflictMetrics> lstConflicts;
				public Rectangle rcPropsBounds;
				public class DPM { public Rectangle rcIcon, rcValue, rcNote; }
				public List<DPM> lstProps;
				public class CConflictMetrics
				{
					public Rectangle rcBounds, rcIcon, rcLabel, rcProp;
				}
			}
			/// <summary>
			/// Up to MAX_PROPS properties and MAX_TOOLTIP_PHONES phones; an empty list when the
			/// item has no contact properties.
			/// </summary>
			static List<CFoundItemProps4Contact.TPropValue> Contact_GetDisplayProps( CListItem item )
			{
				CFoundItemProps4Contact props = item.GroupItem.CachedProps as CFoundItemProps4Contact;
				if( props == null )
					return new List<CFoundItemProps4Contact.TPropValue>();
				return props.GetDisplayProps( MAX_PROPS, MAX_TOOLTIP_PHONES, true );
			}
			/// <summary>
			/// The tooltip lists properties in columns of at most 22.
			/// </summary>
			const int MAX_PROPS_PER_COLUMN = 22;
			const int MAX_COLUMNS = 2;
			const int MAX_PROPS = MAX_PROPS_PER_COLUMN * MAX_COLUMNS;
			const int MAX_TOOLTIP_PHONES = 19;

			/// <summary>
			/// Tooltip limit: 75% of the width and 90% of the height of the working area of the
			/// screen showing the list.
			/// </summary>
			private Size GetTooltipMaxSize() {
				var screen = Screen.FromControl( m_lb );
				return new Size( (int)(screen.WorkingArea.Width * 0.75), (int)(screen.WorkingArea.Height * 0.9) );
			}

			/// <summary>
			/// Lays out the contact tooltip: photo at the top-left margin, title to its right,
			/// conflict rows under the title, then property columns; the total bounds are then
			/// capped by GetTooltipMaxSize, with contents narrowed to fit the width.
			/// </summary>
			private CContactMetrics Contact_OnMeasure( CListItem oItem, Graphics g )
			{
				Size szScreen = GetTooltipMaxSize();

				var rst = new CContactMetrics();
				CFoundItemProps4Contact props = oItem.GroupItem.CachedProps as CFoundItemProps4Contact;
				List<CFoundItemProps4Contact.TPropValue> propsDisplay = Contact_GetDisplayProps( oItem );

				var padPropsItem = (int)(2 * WinApi.PrimaryDPIScaleFactor.Width);
				Point ptNext;
				int cColumns = 0;

				int[] maxWidthPerColumn = null;

				// Without a preview the placeholder box is used; with one, the preview sits inside
				// a frame PhotoCustomBorderPadding wide.
				if( props.PhotoPreview == null ) {
					rst.rcPhoto = new Rectangle( padContent, PhotoDefaultSize );
					ptNext = new Point( rst.rcPhoto.Right + padContent.X, padContent.Y );
				} else {
					rst.rcPhoto = new Rectangle( new Point( 0, 0 ), props.PhotoPreview.Size );
					rst.rcPhoto.Offset( padContent.X + PhotoCustomBorderPadding.Width, padContent.Y + PhotoCustomBorderPadding.Height );
					rst.rcPhotoBorder = new Rectangle( padContent.X, padContent.Y,
						rst.rcPhoto.Width + 2 * PhotoCustomBorderPadding.Width - 1, rst.rcPhoto.Height + 2 * PhotoCustomBorderPadding.Height - 1 );
					ptNext = new Point( rst.rcPhotoBorder.Right + padContent.X, padContent.Y );
				}
				rst.rcTitle = new Rectangle( ptNext.X, ptNext.Y,
					string.IsNullOrEmpty( oItem.DisplayTitle ) ? 0 : MeasureText( g, oItem.DisplayTitle, m_lb.FontBold ).Width, m_lb.FontBold.Height );
				rst.lstConflicts = new List<CContactMetrics.CConflictMetrics>();
				// Conflict rows appear only for items whose result is Conflict; each holds an
				// icon, a description and the property names, stacked downward.
				if( oItem.Result != EFoundItemResult.Conflict ) {
					rst.rcConflictsBounds = new Rectangle( rst.rcTitle.Left, rst.rcTitle.Bottom, 0, 0 );
				} else {
					Point ptConflicts = new Point( rst.rcTitle.Left, rst.rcTitle.Bottom );
					Size szConflicts = new Size( 0, 0 );
					Point ptConflictNext = ptConflicts;
					var conflicts = oItem.GroupItem.Conflicts;
					for( int i = 0, c = conflicts.GrouppedCountF ; i < c ; ++i ) {
						string sPropValue = conflicts.GrouppedPropNamesF( i );
						string sDesc = conflicts.GrouppedDescF( i );
						CContactMetrics.CConflictMetrics metrics = new CContactMetrics.CConflictMetrics();
						metrics.rcIcon = new Rectangle( ptConflictNext, WinApi.Scale( Properties.Resources.CtlCD_Warning_24x22.Size ) );
						metrics.rcLabel = new Rectangle( metrics.rcIcon.Right + padPropsItem, ptConflictNext.Y,
							string.IsNullOrEmpty( sDesc ) ? 0 : MeasureText( g, sDesc, m_lb.FontBold ).Width, m_lb.FontBold.Height );
						metrics.rcProp = new Rectangle( metrics.rcLabel.Right, ptConflictNext.Y,
							string.IsNullOrEmpty( sPropValue ) ? 0 : MeasureText( g, sPropValue, m_lb.FontBold ).Width, m_lb.FontBold.Height );
						metrics.rcBounds = new Rectangle( metrics.rcIcon.Left, Math.Min( metrics.rcIcon.Top, metrics.rcLabel.Top ),
							metrics.rcProp.Right - metrics.rcIcon.Left, Math.Max( metrics.rcIcon.Bottom, metrics.rcLabel.Bottom ) - Math.Min( metrics.rcIcon.Top, metrics.rcLabel.Top ) );
						// Centres each part vertically in its row; >> 1 halves the spare height.
						metrics.rcIcon.Offset( 0, (metrics.rcBounds.Height - metrics.rcIcon.Height) >> 1 );
						metrics.rcLabel.Offset( 0, (metrics.rcBounds.Height - metrics.rcLabel.Height) >> 1 );
						metrics.rcProp.Offset( 0, (metrics.rcBounds.Height - metrics.rcProp.Height) >> 1 );
						rst.lstConflicts.Add( metrics );
						ptConflictNext.Y += metrics.rcBounds.Height;
						szConflicts.Height = ptConflictNext.Y - ptConflicts.Y;
						szConflicts.Width = szConflicts.Width >= metrics.rcBounds.Width ? szConflicts.Width : metrics.rcBounds.Width;
					}
					rst.rcConflictsBounds = new Rectangle( ptConflicts, szConflicts );
				}
				rst.lstProps = new List<CContactMetrics.DPM>();
				rst.rcPropsBounds = new Rectangle( rst.rcConflictsBounds.Left, rst.rcConflictsBounds.Bottom, 0, 0 );
				if( propsDisplay.Count > 0 ) {
					int nFontHeight = m_lb.Font.Height;
					// Columns hold 22 properties each: 30 properties give (30 + 21) / 22 = 2
					// columns of 22 and 8.
					cColumns = (propsDisplay.Count + MAX_PROPS_PER_COLUMN - 1) / MAX_PROPS_PER_COLUMN;
					maxWidthPerColumn = new int[cColumns];
					// First pass sizes each property at the origin: optional conflict icon plus
					// gap, value, then note right after the value.
					for( int i = 0 ; i < propsDisplay.Count ; ++i ) {
						var prop = propsDisplay[i];
						var metrics = new CContactMetrics.DPM();
						var ptMetrics = new Point( 0, 0 );
						var bHasNote = !string.IsNullOrEmpty( prop.ValueNote );
						// A property gets a warning icon when its key appears among the item's
						// conflicts.
						bool bIsConflict = oItem.GroupItem.Conflicts.FindKey( prop.Key ) >= 0;
						if( bIsConflict ) {
							metrics.rcIcon = new Rectangle( ptMetrics, WinApi.Scale( Properties.Resources.CtlCD_Warning_18x17.Size ) );
							ptMetrics.X += metrics.rcIcon.Width + padPropsItem;
						}
						metrics.rcValue = new Rectangle( ptMetrics.X, ptMetrics.Y, MeasureText( g, prop.Value, m_lb.Font ).Width, nFontHeight );
						ptMetrics.X += metrics.rcValue.Width;
						metrics.rcNote = new Rectangle( ptMetrics.X, ptMetrics.Y, !bHasNote ? 0 : MeasureText( g, prop.ValueNote, m_lb.Font ).Width, nFontHeight );
						if( bIsConflict ) {
							metrics.rcIcon.Offset( 0, (Math.Max( metrics.rcValue.Height, metrics.rcNote.Height ) - metrics.rcIcon.Height) >> 1 );
						}
						rst.lstProps.Add( metrics );
					}
					// A column is as wide as its widest property, icon and gap included.
					for( int iCol = 0 ; iCol < cColumns ; ++iCol ) {
						int iPropFirst = iCol * MAX_PROPS_PER_COLUMN;
						int iPropLast = iPropFirst + MAX_PROPS_PER_COLUMN - 1;
						int iPropTo = iPropLast < rst.lstProps.Count ? iPropLast : rst.lstProps.Count - 1;
						int cColumnMaxWidth = 0;
						for( int iProp = iPropFirst ; iProp <= iPropTo ; ++iProp ) {
							var metric = rst.lstProps[iProp];
							int cCurrPropWidth = (metric.rcIcon.Width == 0 ? 0 : metric.rcIcon.Width + padPropsItem) +
								metric.rcValue.Width + metric.rcNote.Width;
							if( cColumnMaxWidth < cCurrPropWidth )
								cColumnMaxWidth = cCurrPropWidth;
						}
						maxWidthPerColumn[iCol] = cColumnMaxWidth;
					}
					var ptLeft = rst.rcConflictsBounds.Left; // always = to title left
					for( int iCol = 0 ; iCol < cColumns ; ++iCol ) {
						int iPropFirst = iCol * MAX_PROPS_PER_COLUMN;
						int iPropLast = iPropFirst + MAX_PROPS_PER_COLUMN - 1;
						int iPropTo = iPropLast < rst.lstProps.Count ? iPropLast : rst.lstProps.Count - 1;
						int cColumnMaxWidth = maxWidthPerColumn[iCol];
						for( int iProp = iPropFirst ; iProp <= iPropTo ; ++iProp ) {
							var metric = rst.lstProps[iProp];
							// Columns sit side by side from the title's left edge, rows one font
							// height apart below the conflicts.
							var ptCell = new Point( ptLeft, rst.rcConflictsBounds.Bottom + (iProp - iPropFirst) * nFontHeight );
							metric.rcIcon.Offset( ptCell );
							metric.rcValue.Offset( ptCell );
							metric.rcNote.Offset( ptCell );
						}
						ptLeft += cColumnMaxWidth;
					}
					// The note rectangle always ends each property, so its right and bottom edges
					// bound the block.
					for( int i = 0 ; i < rst.lstProps.Count ; ++i ) {
						var metrics = rst.lstProps[i];
						if( rst.rcPropsBounds.Right < metrics.rcNote.Right ) rst.rcPropsBounds.Width = metrics.rcNote.Right - rst.rcPropsBounds.Left;
						if( rst.rcPropsBounds.Bottom < metrics.rcNote.Bottom ) rst.rcPropsBounds.Height = metrics.rcNote.Bottom - rst.rcPropsBounds.Top;
					}
				}
				// Far corner of everything drawn; the bounds add one margin on the right and
				// bottom.
				Point ptMaxEnd = new Point();
				if( rst.rcPhoto.Width > 0 ) {
					if( ptMaxEnd.X < rst.rcPhoto.Right ) ptMaxEnd.X = rst.rcPhoto.Right;
					if( ptMaxEnd.Y < rst.rcPhoto.Bottom ) ptMaxEnd.Y = rst.rcPhoto.Bottom;
				}
				if( rst.rcPhotoBorder.Width > 0 ) {
					if( ptMaxEnd.X < rst.rcPhotoBorder.Right ) ptMaxEnd.X = rst.rcPhotoBorder.Right;
					if( ptMaxEnd.Y < rst.rcPhotoBorder.Bottom ) ptMaxEnd.Y = rst.rcPhotoBorder.Bottom;
				}
				if( rst.rcTitle.Width > 0 ) {
					if( ptMaxEnd.X < rst.rcTitle.Right ) ptMaxEnd.X = rst.rcTitle.Right;
					if( ptMaxEnd.Y < rst.rcTitle.Bottom ) ptMaxEnd.Y = rst.rcTitle.Bottom;
				}
				if( rst.rcConflictsBounds.Width > 0 ) {
					if( ptMaxEnd.X < rst.rcConflictsBounds.Right ) ptMaxEnd.X = rst.rcConflictsBounds.Right;
					if( ptMaxEnd.Y < rst.rcConflictsBounds.Bottom ) ptMaxEnd.Y = rst.rcConflictsBounds.Bottom;
				}
				if( rst.rcPropsBounds.Width > 0 ) {
					if( ptMaxEnd.X < rst.rcPropsBounds.Right ) ptMaxEnd.X = rst.rcPropsBounds.Right;
					if( ptMaxEnd.Y < rst.rcPropsBounds.Bottom ) ptMaxEnd.Y = rst.rcPropsBounds.Bottom;
				}
				rst.rcBounds = new Rectangle( 0, 0, ptMaxEnd.X + padContent.X, ptMaxEnd.Y + padContent.Y );
				// Too tall: the bounds are simply cut, hiding the lower content.
				if( rst.rcBounds.Height > szScreen.Height )
					rst.rcBounds.Height = szScreen.Height;
				// Too wide: content must end one margin before the new right edge (iLastHorz), and
				// title and conflict parts are cut there.
				if( rst.rcBounds.Width > szScreen.Width ) {
					int iLastHorz = rst.rcBounds.Left + szScreen.Width - padContent.X;
					int nValue = 0;
					rst.rcBounds.Width = szScreen.Width;
					if( rst.rcTitle.Right > iLastHorz ) {
						nValue = iLastHorz - rst.rcTitle.Left;
						rst.rcTitle.Width = nValue > 0 ? nValue : 0;
					}
					if( rst.lstConflicts.Count > 0 && rst.rcConflictsBounds.Right > iLastHorz ) {
						for( int i = 0 ; i < rst.lstConflicts.Count ; ++i ) {
							CContactMetrics.CConflictMetrics metrics = rst.lstConflicts[i];
							if( metrics.rcLabel.Right > iLastHorz ) {
								nValue = iLastHorz - metrics.rcLabel.Left;
								metrics.rcLabel.Width = nValue > 0 ? nValue : 0;
							}
							if( metrics.rcProp.Right > iLastHorz ) {
								nValue = iLastHorz - metrics.rcProp.Left;
								metrics.rcProp.Width = nValue > 0 ? nValue : 0;
							}
							if( metrics.rcBounds.Right > iLastHorz ) {
								nValue = iLastHorz - metrics.rcBounds.Left;
								metrics.rcBounds.Width = nValue > 0 ? nValue : 0;
							}
						}
					}
					// Property columns shrink in proportion to their natural widths.
					if( rst.lstProps.Count > 0 && rst.rcPropsBounds.Right > iLastHorz ) {
						int nValueNew = iLastHorz - rst.rcPropsBounds.Left;
						int[] arrCorrectedWidth = new int[cColumns];
						for( int iCol = 0 ; iCol < cColumns ; ++iCol ) {
							// Example: natural widths 700 and 100 in an 800-wide block with 600
							// available give 525 and 75.
							arrCorrectedWidth[iCol] = (int)((double)(maxWidthPerColumn[iCol]) / rst.rcPropsBounds.Width * nValueNew);
						}
						// With two columns neither may fall below a third of the room: continuing
						// the example, 75 < 200, so column 1 becomes min(200, 525) = 200 and
						// column 0 600 − 200 = 400.
						if( cColumns == 2 ) {
							int nWdDiv3 = nValueNew / 3;
							if( arrCorrectedWidth[0] < nWdDiv3 ) {
								arrCorrectedWidth[0] = Math.Min( nWdDiv3, maxWidthPerColumn[0] );
								arrCorrectedWidth[1] = nValueNew - arrCorrectedWidth[0];
							} else if( arrCorrectedWidth[1] < nWdDiv3 ) {
								arrCorrectedWidth[1] = Math.Min( nWdDiv3, arrCorrectedWidth[0] );
								arrCorrectedWidth[0] = nValueNew - arrCorrectedWidth[1];
							}
						}

						for( int i = 0 ; i < rst.lstProps.Count ; ++i ) {
							CFoundItemProps4Contact.TPropValue prop = propsDisplay[i];
							CContactMetrics.DPM metrics = rst.lstProps[i];
							int iCol = i / MAX_PROPS_PER_COLUMN;
							int nWidth = arrCorrectedWidth[iCol];
							int nWidthTotal = 0;
							// Fits each property into its column: an icon wider than the column
							// hides the whole property; a value that does not fit is cut and its
							// note dropped; a note that does not fit is cut, or dropped when less
							// than its first letter would remain.
							if( metrics.rcIcon.Width > 0 && metrics.rcIcon.Width > nWidth ) { metrics.rcIcon.Width = 0; metrics.rcValue.Width = 0; metrics.rcNote.Width = 0; } else {
								nWidthTotal += metrics.rcIcon.Width == 0 ? 0 : metrics.rcIcon.Width + padPropsItem;
								if( metrics.rcValue.Width > 0 && metrics.rcValue.Width > nWidth - nWidthTotal ) {
									nValue = nWidth - nWidthTotal;
									metrics.rcValue.Width = nValue > 0 ? nValue : 0;
									metrics.rcNote.Width = 0;
								} else {
									nWidthTotal += metrics.rcValue.Width;
									if( metrics.rcNote.Width > 0 && metrics.rcNote.Width > nWidth - nWidthTotal ) {
										nValue = nWidth - nWidthTotal;
										if( nValue > 0 ) {
											var sFirstLetter = prop.ValueNote.Substring( 0, 1 );
											var nFirstLetterWidth = MeasureText( g, sFirstLetter, m_lb.Font ).Width;
											if( nValue < nFirstLetterWidth )
												nValue = 0;
										}
										metrics.rcNote.Width = nValue > 0 ? nValue : 0;
									}
									nWidthTotal += metrics.rcNote.Width;
								}
							}
							// Each earlier column's shrink (new minus natural width, negative)
							// shifts this column left, e.g. column 0 going from 700 to 400 moves
							// column 1 by −300.
							int nLeft = 0;
							for( int prevCols = iCol - 1 ; prevCols >= 0 ; --prevCols )
								nLeft += arrCorrectedWidth[prevCols] - maxWidthPerColumn[prevCols];

							metrics.rcIcon.Offset( nLeft, 0 );
							// Value and note are re-chained after the possibly hidden icon.
							metrics.rcValue.Offset( -metrics.rcValue.Left + metrics.rcIcon.Right + (metrics.rcIcon.Width > 0 ? padPropsItem : 0), 0 );
							metrics.rcNote.Offset( -metrics.rcNote.Left + metrics.rcValue.Right, 0 );
						}
						// The block width is recomputed from the narrowed properties.
						rst.rcPropsBounds.Width = 0;
						for( int i = 0 ; i < rst.lstProps.Count ; ++i ) {
							var metrics = rst.lstProps[i];
							if( rst.rcPropsBounds.Right < metrics.rcNote.Right ) rst.rcPropsBounds.Width = metrics.rcNote.Right - rst.rcPropsBounds.Left;
							if( rst.rcPropsBounds.Bottom < metrics.rcNote.Bottom ) rst.rcPropsBounds.Height = metrics.rcNote.Bottom - rst.rcPropsBounds.Top;
						}
					}
				}
				return rst;
			}
			/// <summary>
			/// Re-measures with the paint Graphics and draws each part only where the layout left
			/// it a size; properties and their metrics pair by index.
			/// </summary>
			private void Contact_OnCustomDraw( CListItem oItem, Graphics g )
			{
				var metrics = Contact_OnMeasure( oItem, g );

				CFoundItemProps4Contact props = oItem.GroupItem.CachedProps as CFoundItemProps4Contact;
				List<CFoundItemProps4Contact.TPropValue> propsDisplay = Contact_GetDisplayProps( oItem );
				Bitmap bmpPhoto = props != null ? props.PhotoPreview : null;

				if( bmpPhoto == null ) {
					g.DrawImage( PhotoDefault, metrics.rcPhoto );
				} else {
					g.DrawImage( bmpPhoto, metrics.rcPhoto );
					g.DrawRectangle( new Pen( Color.Gray ), metrics.rcPhotoBorder );
				}
				if( !string.IsNullOrEmpty( oItem.DisplayTitle ) ) {
					TextRenderer.DrawText( g, oItem.DisplayTitle, m_lb.FontBold, metrics.rcTitle, m_lb.ForeColor, Color.Transparent, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine );
					if( m_lb.dbgShowGrid ) g.DrawRectangle( m_lb.GridPen( false ), metrics.rcTitle );
				}
				var conflicts = oItem.GroupItem.Conflicts;
				for( int i = 0 ; i < metrics.lstConflicts.Count ; ++i ) {
					CContactMetrics.CConflictMetrics metric = metrics.lstConflicts[i];
					if( metric.rcIcon.Width > 0 && metric.rcIcon.Height > 0 ) {
						g.DrawImage( Properties.Resources.CtlCD_Warning_24x22, metric.rcIcon );
						if( m_lb.dbgShowGrid ) g.DrawRectangle( m_lb.GridPen( false ), metric.rcIcon );
					}
					if( metric.rcLabel.Width > 0 && metric.rcLabel.Height > 0 ) {
						string sValue = conflicts.GrouppedDescF( i );
						TextRenderer.DrawText( g, sValue, m_lb.FontBold, metric.rcLabel, m_lb.ForeColor, Color.Transparent, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter );
						if( m_lb.dbgShowGrid ) g.DrawRectangle( m_lb.GridPen( false ), metric.rcLabel );
					}
					if( metric.rcProp.Width > 0 && metric.rcProp.Height > 0 ) {
						string sValue = conflicts.GrouppedPropNamesF( i );
						TextRenderer.DrawText( g, sValue, m_lb.FontBold, metric.rcProp, Color.FromArgb( 0x90, 0x90, 0x90 ), Color.Transparent, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter );
						if( m_lb.dbgShowGrid ) g.DrawRectangle( m_lb.GridPen( false ), metric.rcProp );
					}
				}
				if( m_lb.dbgShowGrid && metrics.rcConflictsBounds.Width > 0 && metrics.rcConflictsBounds.Height > 0 )
					g.DrawRectangle( m_lb.GridPen( false ), metrics.rcConflictsBounds );
				for( int i = 0 ; i < propsDisplay.Count ; ++i ) {
					CFoundItemProps4Contact.TPropValue prop = propsDisplay[i];
					CContactMetrics.DPM metric = metrics.lstProps[i];
					if( metric.rcIcon.Width > 0 && metric.rcIcon.Height > 0 ) {
						g.DrawImage( Properties.Resources.CtlCD_Warning_18x17, metric.rcIcon );
						if( m_lb.dbgShowGrid ) g.DrawRectangle( m_lb.GridPen( false ), metric.rcIcon );
					}
					TextRenderer.DrawText( g, prop.Value, m_lb.Font, metric.rcValue, m_lb.ForeColor, Color.Transparent, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine );
					if( metric.rcNote.Width > 0 ) {
						TextRenderer.DrawText( g, prop.ValueNote, m_lb.Font, metric.rcNote, Color.FromArgb( 0x90, 0x90, 0x90 ), Color.Transparent, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine );
						if( m_lb.dbgShowGrid ) g.DrawRectangle( m_lb.GridPen( false ), metric.rcNote );
					}
					if( m_lb.dbgShowGrid ) g.DrawRectangle( m_lb.GridPen( false ), metric.rcValue );
				}
				if( m_lb.dbgShowGrid ) g.DrawRectangle( m_lb.GridPen( false ), metrics.rcPropsBounds );

			}
			#endregion

			#region ItemResult
			/// <summary>
			/// Tooltip text for the hot item's result; a Conflict result lists the conflicts
			/// against the group's original, and None gives text only for a modified item.
			/// </summary>
			string ItemResult_Text( CListItem oItem )
			{
				switch( oItem.Result ) {
				case EFoundItemResult.ErrorBackup:
					return Lang( "ttResult_ErrorBackup" );
				case EFoundItemResult.ErrorMerge:
					return Lang( "ttResult_ErrorMerge" );
				case EFoundItemResult.ErrorFatal:
					return Lang( "ttResult_ErrorDelete" );
				case EFoundItemResult.ErrorOpen:
					return Lang( "ttResult_ErrorOpen" );
				case EFoundItemResult.Error:
					return Lang( "ttResult_Error" );
				case EFoundItemResult.None:
					if( oItem.ModifyCount <= 0 )
						return string.Empty;
					else
						return Lang( "ttResult_Modified" );
				case EFoundItemResult.Conflict:
					return oItem.GroupItem.Conflicts.GrouppedDescFull4All( oItem.Group.Original );
				case EFoundItemResult.Processed:
					return Lang( "ttResult_Deleted" );
				case EFoundItemResult.Dismissed:
					return Lang( "ttResult_Dismissed" );
				case EFoundItemResult.Skipped:
					return Lang( "ttResult_Skipped" );
				default:
					Globals.Log.Assert( false, "CtlContactsDuplicates.CToolTip.ItemResult_Text", "663" );
					return oItem.Result.ToString();
				}
			}
			/// <summary>
			/// Text is measured with NoPrefix only, so line breaks in it give several lines; a
			/// margin is added on every side and the size capped at GetTooltipMaxSize.
			/// </summary>
			private Size ItemResult_OnMeasure( CListItem oItem, Graphics g )
			{
				var szScreen = GetTooltipMaxSize();
				var szMessage = MeasureText( g, ItemResult_Text( oItem ), m_lb.Font, TextFormatFlags.NoPrefix );

				var szTooltip = new Size( szMessage.Width + 2 * padContentResult.X, szMessage.Height + 2 * padContentResult.Y );
				if( szTooltip.Width > szScreen.Width ) szTooltip.Width = szScreen.Width;
				if( szTooltip.Height > szScreen.Height ) szTooltip.Height = szScreen.Height;
				return szTooltip;
			}
			/// <summary>
			/// Draws the text at the top-left margin.
			/// </summary>
			private void ItemResult_OnCustomDraw( CListItem oItem, Graphics g )
			{
				var sValue = ItemResult_Text( oItem );
				TextRenderer.DrawText( g, sValue, m_lb.Font, new Point( padContentResult.X, padContentResult.Y ), m_lb.ForeColor,
					Color.Transparent, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix );
			}
			#endregion
		}
		#endregion
	}
}
