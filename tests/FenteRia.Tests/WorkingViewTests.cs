/*
 * Drives the working view. The constructor opens a 20-frame clip, double-clicks thumbnail 4 and
 * keeps the view and its time line, which the tests then operate through private buttons and
 * handlers. The expected labels fit time as frame divided by the default 1000 fps and frames
 * counted from the zero frame, while the time line keeps absolute frame numbers. The strip's video
 * item is the same data the view edits, so bookmarks, ranges and comments set here show up there.
 * The last tests before the end build a standalone time line and feed it mouse events to check
 * dragging and bookmark navigation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FenteRia;
using HQ.Controls;
using Xunit;

namespace FenteRia.Tests
{
    public class WorkingViewTests : IDisposable
    {
        readonly string m_dir = Ui.TempDir();
        readonly FormBestViewer m_form = new FormBestViewer();
        readonly string m_clip;
        readonly FormStripView m_strip;
        readonly FormWorkingView m_view;
        readonly ControlWorkingTimeLine m_time_line;

        public WorkingViewTests()
        {
            m_form.Show();
            Ui.Pump(() => m_form.Text != "FenteRia");
            // Default 1000 fps, so frame f is at f / 1000 s.
            m_clip = Clip.Write(m_dir, 20);
            Ui.Call(m_form, "LoadAndOpenBsiFile", m_clip);
            m_strip = Ui.Get<List<FormStripView>>(m_form, "m_strip_view_list")[0];

            // double-click the fifth thumbnail
            ControlFrameList list = Ui.Get<ControlFrameList>(m_strip, "CTRLFrameList");
            ControlFrameItem item = (ControlFrameItem)Ui.Get<TableLayoutPanel>(list, "TLPNLImage").Controls[4];
            // The private double-click handler opens the working view on that frame and switches
            // to its tab.
            Ui.Call(item, "FrameItem_DoubleClick", item, EventArgs.Empty);
            m_view = Ui.Get<FormWorkingView>(m_form, "m_working_view");
            m_time_line = Ui.Get<ControlWorkingTimeLine>(m_view, "CTRLTimeLine");
            // Lets the new view handle pending layout and paint messages before the tests read it.
            Application.DoEvents();
        }

        public void Dispose()
        {
            m_form.Dispose();
        }

        string Text(string label)
        {
            return Ui.Get<Control>(m_view, label).Text;
        }

        int NowId()
        {
            // The view's current frame, read from its private field because the tests expect no
            // public property for it.
            return Ui.Get<int>(m_view, "m_now_id");
        }

        [Fact]
        public void DoubleClickShowsTheFrameFittedWithItsInformation()
        {
            Assert.Equal(2, Ui.Get<TabControl>(m_form, "TabCMain").SelectedIndex);
            Assert.Equal(4, NowId());
            // Frame 4 at 1000 fps gives 0.004 s; the range covers the whole clip, frames 0 to 19.
            Assert.Equal("T : 0.004\r\nF : 4", Text("LLNowInfo"));
            Assert.Equal("A : 0\r\nB : 19", Text("LLRangeInfo"));
            Assert.Equal("00.00", Text("lblTimeStamp"));
            hqGridPictureBox box = Ui.Get<hqGridPictureBox>(m_view, "PBImage");
            Assert.Same(m_strip.VideoItem.NowImage, box.Image);
            // The 32 × 24 image is fitted to a larger box, so the scale is above 1.
            Assert.True(box.Scale > 1);
        }

        [Fact]
        public void PlayStopsAtTheEndAndRepeatLoops()
        {
            Ui.Click(m_view, "BTNPlay");
            // Playing from frame 4 must reach the last frame, 19.
            Assert.True(Ui.Pump(() => NowId() == 19, 5000));
            // Waits 300 ms more to show that playback stops at the end and does not wrap without
            // repeat.
            Ui.Pump(() => false, 300);
            Assert.Equal(19, NowId());
            Assert.True(Ui.Get<Control>(m_view, "TBComment").Enabled);
            Assert.NotEqual("0", Text("LLNowFPS"));

            // With repeat on, the frame must leave 19 and come back to it, which the test takes as
            // looping.
            Ui.Get<CheckBox>(m_view, "CBRepeat").Checked = true;
            Ui.Click(m_view, "BTNBack");
            Assert.True(Ui.Pump(() => NowId() < 19, 5000));
            Assert.True(Ui.Pump(() => NowId() == 19, 5000));
            // Stop must freeze the frame; the 300 ms wait shows it no longer changes.
            Ui.Click(m_view, "BTNStop");
            int stopped = NowId();
            Ui.Pump(() => false, 300);
            Assert.Equal(stopped, NowId());
        }

        [Fact]
        public void StepButtonsMoveInsideTheRange()
        {
            Ui.Click(m_view, "BTNNext");
            Assert.Equal(5, NowId());
            Ui.Click(m_view, "BTNPre");
            Ui.Click(m_view, "BTNPre");
            Assert.Equal(3, NowId());
            Ui.Click(m_view, "BTNFinal");
            Assert.Equal(19, NowId());
            // Stepping past the last frame keeps it at 19.
            Ui.Click(m_view, "BTNNext");
            Assert.Equal(19, NowId());
            Ui.Click(m_view, "BTNFirst");
            Assert.Equal(0, NowId());
        }

        [Fact]
        public void BookmarksAndCommentsStayWithTheirFrames()
        {
            // Bookmarks frames 4 and 19, then checks that next and previous bookmark jump between
            // them from frame 0.
            Ui.Click(m_view, "BTNBookAdd");
            Ui.Click(m_view, "BTNFinal");
            Ui.Click(m_view, "BTNBookAdd");
            Ui.Click(m_view, "BTNFirst");
            Ui.Click(m_view, "BTNBookNext");
            Assert.Equal(4, NowId());
            Ui.Click(m_view, "BTNBookNext");
            Assert.Equal(19, NowId());
            // Removing the bookmark at 19 leaves 4 as the only one before it.
            Ui.Click(m_view, "BTNBookRemove");
            Ui.Click(m_view, "BTNBookPre");
            Assert.Equal(4, NowId());

            Ui.Get<Control>(m_view, "TBComment").Text = "hit";
            Ui.Click(m_view, "BTNNext");
            // The comment box follows the current frame: frame 5 has none, and jumping back to the
            // previous comment from 19 lands on 4 and shows "hit".
            Assert.Equal("", Text("TBComment"));
            Ui.Click(m_view, "BTNFinal");
            Ui.Click(m_view, "BTNCommentPre");
            Assert.Equal(4, NowId());
            Assert.Equal("hit", Text("TBComment"));

            // back on the strip the thumbnails show them, and closing the strip writes them
            Ui.Get<TabControl>(m_form, "TabCMain").SelectedIndex = 1;
            ControlFrameList list = Ui.Get<ControlFrameList>(m_strip, "CTRLFrameList");
            ControlFrameItem item = (ControlFrameItem)Ui.Get<TableLayoutPanel>(list, "TLPNLImage").Controls[4];
            Assert.True(item.FrameItem.BookMark);
            Assert.Equal("hit", item.FrameItem.Comment);
            Ui.Click(m_strip, "BTNClose");
            // The comment file is written next to clip.bsi under the same base name when the strip
            // closes.
            string comment = File.ReadAllText(Directory.GetParent(m_dir).FullName + "/" + Path.GetFileName(m_dir) + "\\clip.comment");
            // Expected entries for one bookmark at frame 4 and the comment "hit" on frame 4.
            Assert.Contains("BookMarks = 1 @ 4,", comment);
            Assert.Contains("4 = hit", comment);
        }

        [Fact]
        public void SetZeroAndRangeUpdateLabelsAndTimeLine()
        {
            // Frame 4 becomes zero, so the labels show relative time and frame 0.
            Ui.Click(m_view, "BTNSetZero");
            Assert.Equal("T : 0\r\nF : 0", Text("LLNowInfo"));
            Ui.Click(m_view, "BTNPre");
            // A is set at frame 3, one before zero, and B at frame 18.
            Ui.Click(m_view, "BTNSetA");
            Ui.Click(m_view, "BTNFinal");
            Ui.Click(m_view, "BTNPre");
            Ui.Click(m_view, "BTNSetB");
            // The labels are relative to zero (3 − 4 = −1, 18 − 4 = 14), while the time line below
            // keeps absolute frames.
            Assert.Equal("A : -1\r\nB : 14", Text("LLRangeInfo"));
            Assert.Equal(3, m_time_line.StartFrame);
            Assert.Equal(18, m_time_line.EndFrame);
            Assert.Equal(4, m_time_line.ZeroFrame);
            // B is written into the strip's video item too.
            Assert.Equal(18, m_strip.VideoItem.EndFrame);
        }

        [Fact]
        public void CrosshairFollowsTheLeftButtonAndZoomChangesTheScale()
        {
            hqGridPictureBox box = Ui.Get<hqGridPictureBox>(m_view, "PBImage");
            // Turning the crosshair on shows the location label and adds one paint item to the
            // picture box.
            Ui.Get<CheckBox>(m_view, "CBEnableCross").Checked = true;
            Assert.True(Ui.Get<Control>(m_view, "LLLocation").Visible);
            Assert.Single(box.PaintItems);

            Point image_point = new Point(10, 7);
            // Screen point of image pixel (10, 7)'s center: offset plus (pixel + 0.5) × scale, so
            // rounding cannot land on the neighbor.
            Point client = new Point((int)(box.Offset.X + 10.5 * box.Scale), (int)(box.Offset.Y + 7.5 * box.Scale));
            Ui.Call(m_view, "PBImage_MouseDown", box, new MouseEventArgs(MouseButtons.Left, 1, client.X, client.Y, 0));
            Assert.Equal("10, 7", Text("LLLocation"));

            double fitted = box.Scale;
            Ui.Click(m_view, "BTNZoomIn");
            // Each zoom-in step multiplies the scale by 1.25; 1:1 sets it to 1 and Fit restores
            // the fitted scale.
            Assert.Equal(fitted * 1.25, box.Scale, 6);
            Ui.Click(m_view, "BTNScale1");
            Assert.Equal(1.0, box.Scale);
            Ui.Click(m_view, "BTNFit");
            Assert.Equal(fitted, box.Scale, 6);
        }

        [Fact]
        public void BookmarkNavigationStaysAtBothEnds()
        {
            // A standalone time line of 100 frames with bookmarks added out of order, at 40 then
            // 20.
            ControlWorkingTimeLine line = new ControlWorkingTimeLine();
            line.FrameNum = 100;
            line.EndFrame = 99;
            line.AddBookMark(40);
            line.AddBookMark(20);
            int changed = 0;
            line.NowFrameChanged += delegate { changed++; };

            line.NowFrame = 20;
            line.ToPreBookMark();
            // No bookmark lies before 20, so the frame stays.
            Assert.Equal(20, line.NowFrame);
            line.ToNextBookMark();
            line.ToNextBookMark();
            Assert.Equal(40, line.NowFrame);
            // The count of 1 covers the setter and the three navigation calls: only one of them
            // raised NowFrameChanged.
            Assert.Equal(1, changed);
            line.RemoveBookMark(40);
            // With 40 removed, previous from 40 lands on 20.
            line.ToPreBookMark();
            Assert.Equal(20, line.NowFrame);
        }

        [Fact]
        public void DragOnTheTimeLineMovesNowOrTheTakenEnd()
        {
            ControlWorkingTimeLine line = new ControlWorkingTimeLine();
            line.Size = new Size(216, 72);   // frame f at x = 8 + 2 f
            line.FrameNum = 101;
            line.StartFrame = 10;
            line.EndFrame = 90;
            line.NowFrame = 50;
            List<string> events = new List<string>();
            line.NowFrameChanged += delegate { events.Add("now " + line.NowFrame); };
            line.StartFrameChanged += delegate { events.Add("A " + line.StartFrame); };
            line.EndFrameChanged += delegate { events.Add("B " + line.EndFrame); };

            // Press at x 29 (frame 10.5) is nearest A at 10 and takes it; dragging to x 48 (frame
            // 20) gives "A 20".
            Ui.Call(line, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 29, 30, 0));
            Ui.Call(line, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 48, 30, 0));
            Ui.Call(line, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 48, 30, 0));
            // Press at x 188 (frame 90) takes B; dragging to x 4 (below frame 0) stops B at A's
            // 20, and the current frame 50 is pulled in to 20.
            Ui.Call(line, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 188, 30, 0));
            Ui.Call(line, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 4, 30, 0));
            Ui.Call(line, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 4, 30, 0));
            Ui.Call(line, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 49, 30, 0));   // A and B meet: right of them takes B
            // Dragging B from frame 20 to x 68 (frame 30) gives "B 30".
            Ui.Call(line, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 68, 30, 0));
            Ui.Call(line, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 68, 30, 0));
            // Press at x 56 (frame 24) is near neither end, so it moves the current frame there
            // and leaves the edit type on Now.
            Ui.Call(line, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 56, 30, 0));

            Assert.Equal(new[] { "A 20", "B 20", "now 20", "B 30", "now 24" }, events);
            Assert.Equal(ControlWorkingTimeLine.NowEditType.Now, line.EditType);
        }

        [Fact]
        public void TimeLineClickOutsideTheRangeStopsAtItsEnd()
        {
            // A stays at 4, B goes to 6, and the current frame is left at 5.
            Ui.Click(m_view, "BTNSetA");
            Ui.Click(m_view, "BTNNext");
            Ui.Click(m_view, "BTNNext");
            Ui.Click(m_view, "BTNSetB");
            Ui.Click(m_view, "BTNPre");
            // Converts frame 15 to x with 8 pixels of margin on each side and 19 steps across the
            // width, since the clip has 20 frames.
            int x = 8 + 15 * (m_time_line.ClientSize.Width - 16) / 19;   // frame 15, right of B
            Ui.Call(m_time_line, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, 30, 0));
            Ui.Call(m_time_line, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, 30, 0));

            // A click beyond B stops the current frame at B, 6, in the time line, the view and its
            // label.
            Assert.Equal(6, m_time_line.NowFrame);
            Assert.Equal(6, NowId());
            Assert.Equal("T : 0.006\r\nF : 6", Text("LLNowInfo"));
            Ui.Click(m_view, "BTNBookAdd");
            // A bookmark added in the view lands in the strip's video item at frame 6.
            Assert.True(m_strip.VideoItem.BookMarks[6]);
        }
    }
}
