using System;
using System.Drawing;
using System.Windows.Forms;
using Redemption;

namespace DuplicateRemover {
	/// <summary>
	/// A folder shown by its icon (from its default item type) and its path.
	/// </summary>
	internal partial class CtlFolder : UserControl {
		private const string dbgMODULENAME = "CtlFolder";

		// One image list of the folder icons (index = EFolderIcon) for all folder controls.
		private static ImageList s_imlIcons = null;

		private int m_nItemType = -1;

		public CtlFolder() {
			InitializeComponent();
		}

		/// <summary>
		/// The folder's path, e.g. "Mailbox\Contacts".
		/// </summary>
		public string FolderPath {
			get { return lblPath.Text; }
			set { lblPath.Text = value ?? ""; }
		}

		/// <summary>
		/// The folder's default item type (an rdoItemType); -1: no folder, no icon.
		/// </summary>
		public int ItemType {
			get { return m_nItemType; }
			set {
				m_nItemType = value;
				try {
					if (m_nItemType < 0) {
						picIcon.Image = null;
					} else {
						if (s_imlIcons == null)
							s_imlIcons = FolderIcons.CreateImageList(WinApi.Scale(new Size(32, 32)));
						picIcon.Image = s_imlIcons.Images[(int)FolderIcons.Get((rdoItemType)m_nItemType)];
					}
				} catch (Exception ex) {
					Globals.Log.Error(dbgMODULENAME + ".ItemType", ex, m_nItemType.ToString());
				}
			}
		}

		public Font FolderFont {
			get { return lblPath.Font; }
			set { lblPath.Font = value; }
		}
	}
}
