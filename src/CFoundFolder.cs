/*
 * Describes one folder found in a Redemption session. The constructor reads the folder's IDs,
 * name, path, default item type, default-folder kind, icon and item count once, so later changes
 * to the folder are not reflected. Key, EntryID and StoreID are read from the stored
 * ConstEntryStoreID.
 */
using RED = Redemption;
using Redemption;

namespace DuplicateRemover
	{
	class CFoundFolder
		{
		public string Name { get; private set; }
		public string Path { get; private set; }
		public RED.rdoItemType ItemType { get; private set; }
		public rdoDefaultFolders? DefaultFolder { get; private set; }
		public EFolderIcon Icon { get; private set; }
		public ConstEntryStoreID ID { get; private set; }
		public int ItemsCount { get; private set; }
		/// <summary>
		/// DLsCount is the only property with a public setter, and the constructor leaves it at 0.
		/// </summary>
		public int DLsCount { get; set; }

		public string Key { get { return ID.Key; } }
		public string EntryID { get { return ID.EntryID; } }
		public string StoreID { get { return ID.StoreID; } }

		public CFoundFolder(RED.RDOFolder rdoFolder)
			{
			this.ID = new ConstEntryStoreID(rdoFolder.EntryID, rdoFolder.StoreID);
			this.Name = rdoFolder.Name;
			this.Path = ((RED.RDOFolder2)rdoFolder).FolderPath;
			this.ItemType = Globals.GetDefaultItemType(rdoFolder);
			this.DefaultFolder = Globals.IsFolderDefault(rdoFolder);
			this.Icon = FolderIcons.Get(rdoFolder);
			this.ItemsCount = SafeGetItemsCount(rdoFolder);
			}

	
		/// <summary>
		/// Returns the folder's item count, or 0 if reading Items or Count throws. The finally
		/// block releases the Items COM object after the count has already been read for the
		/// return.
		/// </summary>
		static private int SafeGetItemsCount(RED.RDOFolder rdoFolder)
			{
			RED.RDOItems rdoItems = null;
			try
				{
				rdoItems = rdoFolder.Items;
				return rdoItems.Count;
				}
			catch
				{
				return 0;
				}
			finally 
				{
				Globals.ReleaseCOM(rdoItems, false); 
				rdoItems = null;
				}
			}

		public override string ToString()
			{
			return (this.Path);
			}
		}
	}
