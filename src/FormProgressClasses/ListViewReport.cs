/*
 * Shows a per-folder summary of a duplicate run as an owner-drawn list. RefreshReport recomputes
 * statistics from Wizard.fp.colFoundGroups into Stats and rebuilds the rows using localized format
 * strings from lang. Init must run first, because it supplies lang, creates Stats and the small
 * image list, and turns on owner drawing. The header draws itself, the item pass draws nothing,
 * and OnDrawSubItem paints every cell, with column 0 showing an icon and name. Column widths are
 * loaded from and saved to Globals.Options by column index.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover.FormProgressClasses
{
    class ListViewReport : ListViewEx
    {
        private const string MODULENAME = "FormProgress.ListViewReport";


        ///////////////////////////////////////////////////////////////////
        // props
        protected CLangControl lang { get; private set; }
        private CProfile Profile { get { return Wizard.fp.oProfile; } }
        /// <summary>
        /// Created by Init, so it is null before Init runs.
        /// </summary>
        public DKStats Stats { get; private set; }


        ///////////////////////////////////////////////////////////////////
        // ctor, init

        public ListViewReport() { }
        public void Init(CLangControl lang, Size imageSize)
        {
            this.lang = lang;
            this.Stats = new DKStats();

            // Without OwnerDraw the drawing overrides below would not be called.
            this.OwnerDraw = true;

            SmallImageList = FolderIcons.CreateImageList(imageSize);
        }

        ///////////////////////////////////////////////////////////////////
        // columns widths

        public void LoadColumnsWidths()
        {
            try
            {
                for (int i = 0; i < this.Columns.Count; i++)
                {
                    // The current width is passed in as the default, along with
                    // WinApi.PrimaryDPI.Width. An exception is logged and ends the loop, so later
                    // columns keep their widths.
                    this.Columns[i].Width = Globals.Options.FormProgress_ReportColumnWidth(i, this.Columns[i].Width, WinApi.PrimaryDPI.Width);
                }
            }
            catch (Exception exc)
            {
                Globals.Log.Error(MODULENAME + ".LoadColumnsWidths", exc);
            }
        }

        public void SaveColumnsWidths()
        {
            try
            {
                for (int i = 0; i < this.Columns.Count; i++)
                {
                    // Widths are stored by column index, so loading them back assumes the same
                    // column order.
                    Globals.Options.FormProgress_ReportColumnWidth_set(i, this.Columns[i].Width);
                }
            }
            catch (Exception exc)
            {
                Globals.Log.Error(MODULENAME + ".SaveColumnsWidths", exc);
            }
        }

        ///////////////////////////////////////////////////////////////////
        // RefreshReport

        public void RefreshReport()
        {
            // The list is cleared and rebuilt in full on each call; a failure part-way leaves only
            // the rows added so far.
            try
            {
                // refresh data
                Stats.Refresh(Wizard.fp.colFoundGroups);

                // clear lv
                this.Items.Clear();


                // initialize stats for folders  
                for (int i = 0; i < Stats.Count; i++)
                {
                    var stat = Stats[i];
                    // Folders with neither duplicates nor DLs get no row. Each remaining folder
                    // gets a folder row, and a second row with the same folder key when it has
                    // DLs. The EFolderIcon value becomes the image index, and the summary text
                    // goes into the second column.
                    if (stat.duplicates.Total != 0 || stat.DLs.Total != 0)
                    {
                        // With duplicates, ReportFormat receives, in order: total duplicates,
                        // processed duplicates, the action text, modified originals plus modified
                        // duplicates, and the folder's item count. For example, 5 modified
                        // originals and 7 modified duplicates give 12.
                        string text;

                        // if no duplicates in this folder
                        if (stat.duplicates.Total == 0)
                            text = string.Format(string.Format(lang["ReportFormat0"], stat.folder.ItemsCount));
                        else
                        {
                            // select appropriate format
                            string strFormatAction = string.Empty;
                            switch (Profile.Action)
                            {
                                case EProfileAction.DeleteHard: strFormatAction = lang["ReportFormatDeletedHard"]; break;
                                case EProfileAction.DeleteSoft: strFormatAction = lang["ReportFormatDeletedSoft"]; break;
                                case EProfileAction.MarkWithCategory: strFormatAction = lang["ReportFormatCategorized"]; break;
                                case EProfileAction.MarkWithFlag: strFormatAction = lang["ReportFormatFlagged"]; break;
                                case EProfileAction.MoveToFolder: strFormatAction = lang["ReportFormatMoved"]; break;
                                // An unknown action is logged through Assert and leaves the action
                                // text empty, and the row is still written.
                                default: Globals.Log.Assert(false, MODULENAME + ".RefreshReport", "Profile.Action"); break;
                            }
                            // print result text
                            text = string.Format(lang["ReportFormat"],
                                stat.duplicates.Total,
                                stat.duplicates.Processed,
                                strFormatAction,
                                stat.originals.Modified + stat.duplicates.Modified,
                                stat.folder.ItemsCount);
                        }

                        // print it into listview
                        Items.Add(stat.folder.Key, stat.folder.Name, (int)stat.folder.Icon).SubItems.Add(text);


                        // gather info about DLs
                        if (stat.DLs.Total > 0)
                        {
                            // select appropriate format
                            string strFormatAction = lang["ReportFormatDL"];

                            // gather info into DL array
                            text = string.Format(strFormatAction,
                                stat.DLs.Total,
                                stat.DLs.Processed,
                                stat.DLs.DeletedMemebers,
                                stat.folder.DLsCount);

                            // print it into listview
                            Items.Add(stat.folder.Key, lang["DLs"], (int)EFolderIcon.ItemDistlist).SubItems.Add(text);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Globals.Log.Error(MODULENAME + ".RefreshReport", exc);
            }
        }

        ///////////////////////////////////////////////////////////////////
        // Drawing

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs ea)
        {
            ea.DrawDefault = true;
        }

        // draws ListView item (but not subitems)
        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            // Rows draw nothing in this pass; every cell, including column 0 and its background,
            // is painted in OnDrawSubItem.
            e.DrawDefault = false;
        }
        // draws ListView subitem
        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs ea)
        {
            try
            {
                // * text and background *
                // gather coloring variables
                bool bSel = ea.Item.Selected;
                bool bFoc = this.Focused;
                Brush brush;
                Color color;
                // Selected rows use the highlight colors only while the list has focus. When
                // unfocused they show the control color, unless HideSelection is set, in which
                // case they look unselected.
                if (bSel && bFoc)  // bFoc - does lv have focus
                { brush = SystemBrushes.Highlight; color = SystemColors.HighlightText; }
                else if (bSel && !bFoc && !this.HideSelection)
                { brush = SystemBrushes.Control; color = ea.Item.ForeColor; }
                else
                { brush = SystemBrushes.Window; color = ea.Item.ForeColor; }
                // draw item background
                ea.Graphics.FillRectangle(brush, ea.Bounds);
                // draw text and background
                if (ea.ColumnIndex >= 1)
                {
                    // text
                    ea.DrawDefault = false;
                    // NoPrefix shows ampersands literally, and WordEllipsis trims long text to the
                    // cell.
                    TextRenderer.DrawText(ea.Graphics, ea.SubItem.Text, ea.Item.Font, ea.Bounds, color,
                        TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);
                }
                else
                {
                    var item = ea.Item;
                    string itemKey = (string)item.Tag;

                    // get rectangles
                    var rcImage = item.GetBounds(ItemBoundsPortion.Icon);
                    var rcText = item.GetBounds(ItemBoundsPortion.Label);
                    // The image index is treated as an EFolderIcon value; distribution list rows
                    // are added with ItemDistlist.
                    var imageIndex = (EFolderIcon)item.ImageIndex;
                    // adjustments for distlist
                    if (imageIndex == EFolderIcon.ItemDistlist)
                    {
                        // For DL rows the icon moves right by the icon-to-label distance, and the
                        // label is narrowed by the same amount. With the icon at 2 and the label
                        // at 20, delta is 18, so the icon starts at 20 and the label at 38, 18
                        // pixels narrower.
                        int delta = rcText.Left - rcImage.Left;
                        rcImage = new Rectangle(rcImage.Left + delta, rcImage.Top, rcImage.Width, rcImage.Height);
                        rcText = new Rectangle(rcText.Left + delta, rcText.Top, rcText.Width - delta, rcText.Height);
                    }

                    // draw icon
                    if (imageIndex >= 0)
                    {
                        // A negative image index, such as -1 for no image, draws no icon, and an
                        // icon starting past the cell's right edge is skipped.
                        if (rcImage.Left < ea.Bounds.Right)
                        {
                            var sz = SmallImageList.ImageSize;
                            // Centers the image in the icon rectangle; a 20-pixel box with a
                            // 16-pixel image gives a 2-pixel offset on that axis.
                            var pt = new Point(rcImage.Left + ((rcImage.Width - sz.Width) >> 1), rcImage.Top + ((rcImage.Height - sz.Height) >> 1));
                            SmallImageList.Draw(ea.Graphics, pt, (int)imageIndex);
                        }
                    }

                    // draw text
                    if (rcText.Width > 0)
                    {
                        // Text is drawn only while the label width stays positive, which the DL
                        // shift can reduce to zero or below.
                        TextRenderer.DrawText(ea.Graphics, item.Text, item.Font, rcText, color,
                            TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);
                    }
                }
            }
            catch (Exception exc)
            {
                Globals.Log.Error(MODULENAME + ".OnDrawSubItem", exc);
            }
        }
    }
}
