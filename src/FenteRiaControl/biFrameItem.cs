/*
 * Models the frames of a clip for a strip. biFrameItem holds each frame's numbers, bookmark,
 * comment, thumbnail and selection flag. biFrameCollection owns the items in a list and keeps
 * selection by comparing each item's Id. It also disposes the thumbnails when it is cleared.
 * biFrameItemEventArgs and its delegate pass one item to event handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FenteRiaControl
{
    /// <summary>one frame of a clip as the strip shows it</summary>
    public class biFrameItem
    {
        #region VARIABLE
        private int m_id;
        private int m_frame_id;
        private double m_time_s;
        private bool m_book_mark;
        private string m_comment;
        /// <summary>
        /// Once the item is in a collection, Clear disposes this bitmap, so no other code should
        /// keep using it after that.
        /// </summary>
        private Bitmap m_image;
        /// <summary>
        /// Selection lives only in this flag; the collection keeps no separate list of selected
        /// items.
        /// </summary>
        private bool m_selected;
        #endregion

        #region PROPERTY
        /// <summary>index of the frame in the clip</summary>
        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        /// <summary>frame number relative to the zero frame</summary>
        public int FrameId
        {
            get { return m_frame_id; }
            set { m_frame_id = value; }
        }
        /// <summary>time relative to the zero frame, in seconds</summary>
        public double TimeS
        {
            get { return m_time_s; }
            set { m_time_s = value; }
        }
        public bool BookMark
        {
            get { return m_book_mark; }
            set { m_book_mark = value; }
        }
        public string Comment
        {
            get { return m_comment; }
            set { m_comment = value; }
        }
        /// <summary>thumbnail of the frame</summary>
        public Bitmap Image
        {
            get { return m_image; }
            set { m_image = value; }
        }
        public bool Selected
        {
            get { return m_selected; }
            set { m_selected = value; }
        }
        #endregion
    }

    /// <summary>the frames of a clip</summary>
    public class biFrameCollection
    {
        #region VARIABLE
        private List<biFrameItem> m_items;
        #endregion

        #region CONSTRUCT
        public biFrameCollection()
        {
            m_items = new List<biFrameItem>();
        }
        #endregion

        #region PROPERTY
        public int Count
        {
            get { return m_items.Count; }
        }
        public biFrameItem this[int index]
        {
            // Indexes by list position, which may differ from the item's Id. An index outside 0 to
            // Count-1 throws ArgumentOutOfRangeException.
            get { return m_items[index]; }
        }
        #endregion

        #region FUNCTION
        public void Add(biFrameItem item)
        {
            // Neither Id nor null is checked. If two items share an Id, SelectItem selects both of
            // them.
            m_items.Add(item);
        }
        public void Clear()
        {
            // Each thumbnail is disposed before the list is emptied. An item still held elsewhere
            // keeps a disposed Image.
            foreach (biFrameItem item in m_items)
            {
                if (item.Image != null)
                {
                    item.Image.Dispose();
                }
            }
            m_items.Clear();
        }
        /// <summary>select the item of this id alone</summary>
        public void SelectItem(int id)
        {
            foreach (biFrameItem item in m_items)
            {
                // Every item is assigned, so any earlier selection is cleared. An id that matches
                // no item leaves nothing selected.
                item.Selected = (item.Id == id);
            }
        }
        /// <summary>select the items from a to b inclusive, in either order, and no other</summary>
        public void SelectRange(int a, int b)
        {
            // For example, SelectRange(7, 3) gives start 3 and end 7, which selects Ids 3 to 7. If
            // a equals b, only that one Id is selected.
            int start = Math.Min(a, b);
            int end = Math.Max(a, b);
            foreach (biFrameItem item in m_items)
            {
                // Matches on Id values, not list positions. If the Ids have gaps, only the items
                // that exist in the range are selected.
                item.Selected = (item.Id >= start && item.Id <= end);
            }
        }
        public void UnselectAll()
        {
            foreach (biFrameItem item in m_items)
            {
                item.Selected = false;
            }
        }
        #endregion
    }

    public class biFrameItemEventArgs : EventArgs
    {
        #region VARIABLE
        private biFrameItem m_frame_item;
        #endregion

        #region CONSTRUCT
        public biFrameItemEventArgs(biFrameItem frame_item)
        {
            m_frame_item = frame_item;
        }
        #endregion

        #region PROPERTY
        public biFrameItem FrameItem
        {
            get { return m_frame_item; }
        }
        #endregion
    }

    public delegate void biFrameItemEventHandler(object sender, biFrameItemEventArgs e);
}
