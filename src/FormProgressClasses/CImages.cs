/*
 * Builds the icon sets for the progress form: a small and a big ImageList, sized from 24 and 48
 * pixels passed through WinApi.Scale, plus dictionaries from EImage to Image for direct lookup.
 * The constructor loads item-type icons in either the 2013 or the 2010 style and derives an
 * overlaid original variant of each. It then appends the command, status, header and cell icons,
 * and finally registers every entry in both lists and maps under the key's name. SmallImage and
 * BigImage read the maps and return null for any key not loaded, including after a failed build.
 * CreateStateImageList stands apart and draws checkbox state images at the system glyph size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using JaldaRel;
using Redemption;


namespace DuplicateRemover.FormProgressClasses {
    internal class CImages {
        #region const
        private const string MODULENAME = "FormProgress.CImages";
        #endregion


        /// <summary>
        /// Casts the item type's numeric value straight to EImage, so the item-type members of
        /// EImage must share numeric values with their rdoItemType counterparts. With bOriginal the
        /// result moves up by _original: a type whose value is v maps to v plus _original, which is
        /// the overlaid variant registered in the constructor.
        /// </summary>
        public static EImage ItemType2Image(Redemption.rdoItemType e, bool bOriginal = false) {
            return (EImage)(int)e + (bOriginal ? (int)EImage._original : 0);
        }

        public CImages(bool? pb2013 = null) {
            // An explicit argument wins; otherwise the 2013 icon style is chosen when
            // OutlookInfo.VersionYear is 2013 or later.
            var b2013 = pb2013.HasValue ? pb2013.Value : (OutlookInfo.VersionYear >= 2013);

            var sizeSmall = WinApi.Scale(new System.Drawing.Size(24, 24));
            var rectSmall = new Rectangle(new Point(0, 0), sizeSmall);

            var sizeBig = WinApi.Scale(new System.Drawing.Size(48, 48));
            var rectBig = new Rectangle(new Point(0, 0), sizeBig);

            // imageKeys, aSmall and aBig are parallel lists: every entry appends to all three at
            // once, so index i names the same image in each, and the final loop relies on that.
            var aSmall = new List<Icon>();
            var aBig = new List<Icon>();
            var imageKeys = new List<EImage>();

            Small = new ImageList();
            Small.ImageSize = sizeSmall;
            Small.ColorDepth = ColorDepth.Depth32Bit;

            Big = new ImageList();
            Big.ImageSize = sizeBig;
            Big.ColorDepth = ColorDepth.Depth32Bit;

            m_mapSmall = new Dictionary<EImage, Image>();
            m_mapBig = new Dictionary<EImage, Image>();

            try {
                System.Drawing.Icon ico = null;
                EImage key = EImage.None;

                // new Icon(ico, size) takes the best match the resource holds for the requested
                // size, which need not match it exactly; the final loop handles that case.
                ico = b2013 ? Properties.Resources.icoItemMailNew2013 : Properties.Resources.icoItemMailUnread2010; imageKeys.Add(EImage.Mail); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = b2013 ? Properties.Resources.icoItemAppointment2013 : Properties.Resources.icoItemAppointment2010; imageKeys.Add(EImage.Appoint); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = b2013 ? Properties.Resources.icoItemContact2013 : Properties.Resources.icoItemContact2010; imageKeys.Add(EImage.Contact); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = b2013 ? Properties.Resources.icoItemTask2013 : Properties.Resources.icoItemTask2010; imageKeys.Add(EImage.Task); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = b2013 ? Properties.Resources.icoItemJournal2013 : Properties.Resources.icoItemJournal2010; imageKeys.Add(EImage.Journal); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = b2013 ? Properties.Resources.icoItemNote2013 : Properties.Resources.icoItemNote2010; imageKeys.Add(EImage.Note); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                // Post reuses the mail icon but is stored under its own key.
                ico = b2013 ? Properties.Resources.icoItemMailNew2013 : Properties.Resources.icoItemMailUnread2010; imageKeys.Add(EImage.Post); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = b2013 ? Properties.Resources.icoItemDistList2013 : Properties.Resources.icoItemDistList2010; imageKeys.Add(EImage.DistList); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));

                // The overlay is loaded only at the small size, so big original variants carry no
                // overlay.
                var icoOv = new Icon(Properties.Resources.icoOriginalOverlay, sizeSmall);
                SmallOriginalOverlay = icoOv;

                // imax is fixed before the loop, so only the eight item-type icons loaded above
                // get an original variant; entries appended inside the loop are not visited again.
                for (int i = 0, imax = aSmall.Count; i < imax; i++) {
                    var icoPlain = aSmall[i];
                    Icon ico32 = null;
                    try {
                        Rectangle rect = new Rectangle(0, 0, icoPlain.Width, icoPlain.Height);
                        // Draws the plain icon and then the overlay onto a transparent 32-bit ARGB
                        // bitmap of the same size, so the overlay sits on top with alpha kept, and
                        // turns the result into an icon.
                        Bitmap bmp = new Bitmap(rect.Width, rect.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                        Graphics grp = Graphics.FromImage(bmp);
                        grp.Clear(Color.Transparent);
                        grp.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        grp.DrawIcon(icoPlain, rect);
                        grp.DrawIcon(icoOv, rect);
                        grp.Save();
                        ico32 = Icon.FromHandle(bmp.GetHicon());
                    } catch (Exception exc) {
                        Globals.Log.Error(MODULENAME + ".InitImageList", exc, "ico.overlayed");
                        // If composing fails, the plain small icon stands in for the original
                        // variant, so the three lists stay aligned.
                        ico32 = icoPlain;
                    }

                    // The original variant's key is the plain key plus _original, the value
                    // ItemType2Image produces with bOriginal; the big list reuses the plain big
                    // icon unchanged.
                    imageKeys.Add(imageKeys[i] + (int)EImage._original);
                    aSmall.Add(ico32);
                    aBig.Add(aBig[i]);
                }

                ico = Properties.Resources.icoKeepItem; imageKeys.Add(EImage.KeepItem); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoUncheckedItem; imageKeys.Add(EImage.CheckUnchecked); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoMixedItem; imageKeys.Add(EImage.CheckMixed); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoCheckedItem; imageKeys.Add(EImage.CheckChecked); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoEcludeItem; imageKeys.Add(EImage.Exclude); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoHideGroup; imageKeys.Add(EImage.ExcludeAndHide); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoEditItem; imageKeys.Add(EImage.OpenItem); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoExpandAll; imageKeys.Add(EImage.ExpandAll); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoCollapseAll; imageKeys.Add(EImage.CollapseAll); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));

                ico = Properties.Resources.icoGreenCheck75; imageKeys.Add(EImage.Processed); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoError75; imageKeys.Add(EImage.Error); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoWarning75; imageKeys.Add(EImage.Warning); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));

                ico = Properties.Resources.icoAttachHeader; imageKeys.Add(EImage.AttachHeader); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoFlagHeader; imageKeys.Add(EImage.FlagHeader); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoPriorityHeader; imageKeys.Add(EImage.PriorityHeader); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoRecurringHeader; imageKeys.Add(EImage.RecurringHeader); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoReminderHeader; imageKeys.Add(EImage.ReminderHeader); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));

                ico = Properties.Resources.icoFlagNone; imageKeys.Add(EImage.FlagFollowNone); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoFlagComplete; imageKeys.Add(EImage.FlagComplete); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoFlagFollowUp; imageKeys.Add(EImage.FlagFollowUp); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));

                ico = Properties.Resources.icoPriorityLo; imageKeys.Add(EImage.ImportanceLow); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoPriorityHi; imageKeys.Add(EImage.ImportanceHigh); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));

                ico = Properties.Resources.icoGrayCheck; imageKeys.Add(EImage.GrayCheck); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));

                ico = Properties.Resources.icoAttachCell; imageKeys.Add(EImage.Attachment); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoRecurringCell; imageKeys.Add(EImage.Recurring); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));
                ico = Properties.Resources.icoReminderCell; imageKeys.Add(EImage.Reminder); aSmall.Add(new Icon(ico, sizeSmall)); aBig.Add(new Icon(ico, sizeBig));

                // Registers each entry in both ImageLists under the key's name and in the lookup
                // maps; a later duplicate key would overwrite the earlier map entry.
                for (var i = 0; i < aSmall.Count; i++) {
                    Icon icoSmall = aSmall[i];
                    Icon icoBig = aBig[i];
                    key = imageKeys[i];
                    Small.Images.Add(key.ToString(), icoSmall);
                    Big.Images.Add(key.ToString(), icoBig);
                    // When the loaded icon already has the list size it is converted directly.
                    // Otherwise the map takes the ImageList's copy, which the ImageList holds at
                    // its ImageSize, so map images match the list size.
                    if (icoSmall.Width == sizeSmall.Width && icoSmall.Height == sizeSmall.Height) {
                        m_mapSmall[key] = icoSmall.ToBitmap();
                    } else {
                        m_mapSmall[key] = Small.Images[key.ToString()];
                    }
                    if (icoBig.Width == sizeBig.Width && icoBig.Height == sizeBig.Height) {
                        m_mapBig[key] = icoBig.ToBitmap();
                    } else {
                        m_mapBig[key] = Big.Images[key.ToString()];
                    }
                }
            } catch (Exception exc) {
                // Any failure ends the build early and is only logged: lists and maps keep
                // whatever was added so far, and lookups for the rest return null.
                Globals.Log.Error(MODULENAME + ".InitImageList", exc);
            }
        }


        /// <summary>
        /// Builds a list of checkbox glyphs, one per EStateImage value in order, so a value's
        /// position in the list is its offset from _First. Returns null if anything fails.
        /// </summary>
        public static ImageList CreateStateImageList(Form frm) {
            try {
                ImageList ret = null;
                // 13x13 is the fallback when the form's Graphics or the renderer's glyph size
                // cannot be obtained; that failure is swallowed, and the Graphics is disposed in
                // any case.
                var sizeStateImage = new Size(13, 13);
                Graphics g = null;
                try {
                    try {
                        g = frm.CreateGraphics();
                        sizeStateImage = CheckBoxRenderer.GetGlyphSize(g, System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal);
                    } catch {
                    }
                } finally {
                    if (g != null) {
                        g.Dispose();
                    }
                }
                ret = new ImageList();
                ret.ImageSize = sizeStateImage;
                ret.ColorDepth = ColorDepth.Depth32Bit;
                // Expects EStateImage to run contiguously from _First to _Last. Any value without a
                // case in the switch throws, which makes the method return null.
                for (EStateImage i = EStateImage._First; i <= EStateImage._Last; i++) {
                    // A new Bitmap starts fully transparent, so the _First slot, which draws
                    // nothing, yields an empty image that only holds a position.
                    var bmp = new Bitmap(sizeStateImage.Width, sizeStateImage.Height);

                    var eState = (System.Windows.Forms.VisualStyles.CheckBoxState?)null;
                    switch (i) {
                      case EStateImage._First:
                        eState = null;
                        break;
                      case EStateImage.Unchecked:
                        eState = CheckBoxState.UncheckedNormal;
                        break;
                      case EStateImage.Checked:
                        eState = CheckBoxState.CheckedNormal;
                        break;
                      case EStateImage.UncheckedDisabled:
                        eState = CheckBoxState.UncheckedDisabled;
                        break;
                      case EStateImage.CheckedDisabled:
                        eState = CheckBoxState.CheckedDisabled;
                        break;
                      default:
                        throw new Exception("invalid EStateImage");
                    }

                    if (eState != null) {
                        var grp = Graphics.FromImage(bmp);
                        CheckBoxRenderer.DrawCheckBox(grp, new Point(0, 0), (System.Windows.Forms.VisualStyles.CheckBoxState)eState);
                        grp.Save();
                    }

                    // Entries are keyed by the CheckBoxState name and added as icons built from
                    // the bitmap.
                    ret.Images.Add(eState.ToString(), Icon.FromHandle(bmp.GetHicon()));
                }
                return ret;
            } catch (Exception exc) {
                Globals.Log.Error(MODULENAME + ".CreateStateImageList", exc);
                return null;
            }
        }

        public ImageList Small { get; private set; }
        public Icon SmallOriginalOverlay { get; private set; }
        public ImageList Big { get; private set; }

        /// <summary>
        /// The same lookup keyed by item type, through ItemType2Image.
        /// </summary>
        public Image SmallImage(Redemption.rdoItemType e, bool bOriginal = false) {
            return this.SmallImage(ItemType2Image(e, bOriginal));
        }
        public Image SmallImage(EImage e) {
            Image ret = null;
            // Returns null for a key that was never loaded, for example when the constructor
            // stopped early.
            if (!m_mapSmall.TryGetValue(e, out ret)) {
                return null;
            }
            return ret;
        }

        public Image BigImage(Redemption.rdoItemType e, bool bOriginal = false) {
            return this.BigImage(ItemType2Image(e, bOriginal));
        }
        public Image BigImage(EImage e) {
            Image ret = null;
            if (!m_mapBig.TryGetValue(e, out ret)) {
                return null;
            }
            return ret;
        }

        /// <summary>
        /// Filled only by the constructor. Values come either from Icon.ToBitmap or from the
        /// ImageList, depending on whether the loaded icon matched the list size.
        /// </summary>
        private Dictionary<EImage, Image> m_mapSmall;
        private Dictionary<EImage, Image> m_mapBig;
    }
}
