// Stands in for the native CompareLib.dll: the attachment matrix (CmpMatrix_*) of the items being
// merged. Its columns are the distinct attachments of the added items (equal attachments: same
// file name, size and contents); AttachValue(item, attachment) is 1 where the item has that
// attachment. For contacts (ECmpMatrixCreateFlags.cmcfContactItem = 1: keep the photo consistent) the
// contact photos make a matrix of their own (PhotoAttach*) and stay out of the other one.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Redemption;

namespace CompareLibStub
{
    internal sealed class Matrix
    {
        private const int FLAG_KEEP_PHOTO = 1;

        public sealed class Column
        {
            public string Fingerprint;
            /// <summary>Per item (in the order added): the attachment's 1-based number, 0 if the item has none equal.</summary>
            public int[] Nums;
        }

        private readonly object m_session;
        private readonly bool m_bPhotos;
        private readonly List<KeyValuePair<string, RDOMail>> m_items = new List<KeyValuePair<string, RDOMail>>();
        public readonly List<Column> Attachments = new List<Column>();
        public readonly List<Column> Photos = new List<Column>();
        public readonly OwnedStrings Strings = new OwnedStrings();

        public Matrix(object session, int nFlags)
        {
            m_session = Mapi.SessionOf(session);
            m_bPhotos = (nFlags & FLAG_KEEP_PHOTO) != 0;
        }

        public bool Add(string sEntryID, string sStoreID)
        {
            m_items.Add(new KeyValuePair<string, RDOMail>(sStoreID ?? "", Mapi.Open(m_session, sEntryID, sStoreID)));
            return true;
        }

        /// <summary>Name, size and a hash of the contents: attachments equal in these are the same attachment.</summary>
        public static string Fingerprint(RDOAttachment a)
        {
            byte[] data = a.get_Fields(0x37010102) as byte[] ?? new byte[0];
            string sHash;
            using (SHA1 sha = SHA1.Create()) sHash = Convert.ToBase64String(sha.ComputeHash(data));
            return (a.FileName ?? "").ToLowerInvariant() + "|" + (a.DisplayName ?? "").ToLowerInvariant() + "|" + a.Size + "|" + sHash;
        }

        public static IEnumerable<string> Fingerprints(RDOMail m)
        {
            RDOAttachments atts = m.Attachments;
            for (int i = 1; i <= atts.Count; i++) yield return Fingerprint(atts.Item(i));
        }

        public void Build()
        {
            Attachments.Clear();
            Photos.Clear();
            for (int nItem = 0; nItem < m_items.Count; nItem++)
            {
                RDOAttachments atts = m_items[nItem].Value.Attachments;
                for (int nNum = 1; nNum <= atts.Count; nNum++)
                {
                    RDOAttachment a = atts.Item(nNum);
                    List<Column> cols = m_bPhotos && Mapi.IsPhoto(a) ? Photos : Attachments;
                    string sFingerprint = Fingerprint(a);
                    Column c = cols.FirstOrDefault(x => x.Fingerprint == sFingerprint && x.Nums[nItem] == 0);
                    if (c == null)
                    {
                        c = new Column { Fingerprint = sFingerprint, Nums = new int[m_items.Count] };
                        cols.Add(c);
                    }
                    c.Nums[nItem] = nNum;
                }
            }
            Log.Write(2, string.Format("CmpMatrix_BuildAttachMatrix: {0} items, {1} attachments, {2} photos", m_items.Count, Attachments.Count, Photos.Count));
        }

        public int Value(List<Column> cols, int nItem, int nAttach)
        {
            return nAttach >= 0 && nAttach < cols.Count && nItem >= 0 && nItem < m_items.Count && cols[nAttach].Nums[nItem] != 0 ? 1 : 0;
        }

        /// <summary>Info of attachment nAttach as its nEqualAttach-th owner (0: the first item having it) holds it.</summary>
        public bool Info(List<Column> cols, int nAttach, int nEqualAttach, IntPtr pInfo)
        {
            if (nAttach < 0 || nAttach >= cols.Count || pInfo == IntPtr.Zero) return false;
            int[] nums = cols[nAttach].Nums;
            int nItem = Enumerable.Range(0, nums.Length).Where(i => nums[i] != 0).Skip(Math.Max(nEqualAttach, 0)).DefaultIfEmpty(-1).First();
            if (nItem < 0) return false;
            RDOMail m = m_items[nItem].Value;
            RDOAttachment a = m.Attachments.Item(nums[nItem]);
            Strings.Clear();
            TAttachInfo_ info = new TAttachInfo_
            {
                sOwnerEntryID = Strings.Add(m.EntryID),
                sOwnerStoreID = Strings.Add(m_items[nItem].Key),
                nNum = nums[nItem],
                nType = a.Type,
                nSize = a.Size,
                sDisplayName = Strings.Add(a.DisplayName),
                sFilename = Strings.Add(a.FileName),
                sPathName = Strings.Add(a.PathName),
            };
            Marshal.StructureToPtr(info, pInfo, false);
            return true;
        }
    }
}
