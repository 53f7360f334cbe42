/*
 * Drives the strip view through the main window: it writes a synthetic clip with Clip.Write, opens
 * it through the window's private loader and then reads and clicks private controls through Ui.
 * Each test gets a fresh window and temporary folder from the fields and constructor, and Dispose
 * closes the window. The thumbnail labels asserted here hold a frame number and a time that fits
 * frame divided by frame rate, counted from the zero frame. The last tests call the clip reader,
 * the frame list control and the frame collection directly, without the window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using FenteRia;
using FenteRiaControl;
using Xunit;

namespace FenteRia.Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own window and folder.
    /// </summary>
    public class StripViewTests : IDisposable
    {
        readonly string m_dir = Ui.TempDir();
        readonly FormBestViewer m_form = new FormBestViewer();

        public StripViewTests()
        {
            m_form.Show();
            // Waits until the title moves off its plain form, which the tests take as the window
            // having finished starting; the result is not checked.
            Ui.Pump(() => m_form.Text != "FenteRia");
        }

        public void Dispose()
        {
            m_form.Dispose();
        }

        /// <summary>
        /// Opens the clip through the window's private loader and returns the first strip view in
        /// its list; the tests open one clip at a time, so index 0 is the one just opened.
        /// </summary>
        FormStripView Open(string clip)
        {
            Ui.Call(m_form, "LoadAndOpenBsiFile", clip);
            return Ui.Get<List<FormStripView>>(m_form, "m_strip_view_list")[0];
        }

        static List<ControlFrameItem> Thumbnails(FormStripView strip)
        {
            ControlFrameList list = Ui.Get<ControlFrameList>(strip, "CTRLFrameList");
            List<ControlFrameItem> items = new List<ControlFrameItem>();
            // Reads the thumbnails in the layout panel's child order, which the index-based
            // asserts rely on; the cast assumes the panel holds only frame items.
            foreach (Control c in Ui.Get<TableLayoutPanel>(list, "TLPNLImage").Controls)
            {
                items.Add((ControlFrameItem)c);
            }
            return items;
        }

        static string Label(ControlFrameItem item)
        {
            return Ui.Get<Label>(item, "LLInfo").Text;
        }

        [Fact]
        public void OpenShowsTitleInfoAndEightThumbnails()
        {
            // A 20-frame clip at 500 fps.
            string clip = Clip.Write(m_dir, 20, 500);
            FormStripView strip = Open(clip);

            Assert.Equal(1, Ui.Get<TabControl>(m_form, "TabCMain").SelectedIndex);
            Assert.Equal(clip, Ui.Get<Label>(strip, "LLTitle").Text);
            string info = Ui.Get<Label>(strip, "LLFileInfo").Text;
            Assert.Contains("Lenth : \r\n   20", info);
            Assert.Contains("500 fps", info);
            Assert.Contains("32X24", info);
            List<ControlFrameItem> items = Thumbnails(strip);
            Assert.Equal(8, items.Count);
            // Thumbnail 3 shows frame 3 at 3 / 500 = 0.0060 s.
            Assert.Equal("3\r\n0.0060", Label(items[3]));
            Assert.NotNull(items[3].FrameItem.Image);
        }

        [Fact]
        public void ScrollAndZoomPageThroughTheClip()
        {
            FormStripView strip = Open(Clip.Write(m_dir, 40));
            ControlFrameList list = Ui.Get<ControlFrameList>(strip, "CTRLFrameList");

            // With the zoom at 3 the thumbnails step three frames apart, so thumbnail 2 shows
            // frame 6 (0.0060 s at the default 1000 fps).
            Ui.Get<TrackBar>(list, "TBMain").Value = 3;
            Assert.Equal("6\r\n0.0060", Label(Thumbnails(strip)[2]));
            // Scroll position 2 moves the first thumbnail to frame 2 × 3 = 6, and the eighth to 6
            // + 7 × 3 = 27.
            Ui.Get<HScrollBar>(list, "SBMain").Value = 2;
            Assert.Equal("6\r\n0.0060", Label(Thumbnails(strip)[0]));
            Assert.Equal("27\r\n0.0270", Label(Thumbnails(strip)[7]));
            // The expected scroll maximum for 40 frames at step 3.
            Assert.Equal(13, Ui.Get<HScrollBar>(list, "SBMain").Maximum);
        }

        [Fact]
        public void ClickSelectsTheFrameAndShowsItInThePreview()
        {
            FormStripView strip = Open(Clip.Write(m_dir, 20));
            ControlFrameItem item = Thumbnails(strip)[5];

            // Calls the thumbnail's private click handler directly, as a mouse click would.
            Ui.Call(item, "FrameItem_Click", item, EventArgs.Empty);

            Assert.Equal(5, strip.VideoInfo.NowItem);
            Assert.True(item.FrameItem.Selected);
            Assert.False(Thumbnails(strip)[0].FrameItem.Selected);
            FormPreview preview = Ui.Get<FormPreview>(m_form, "m_preview_form");
            Assert.Same(strip.VideoItem.NowImage, preview.Image);
            // Preview pixel (1, 0) of frame 5 is (5 × 16 + 1) % 256 = 81 in the clip's pattern.
            Assert.Equal((5 * 16 + 1) % 256, ((System.Drawing.Bitmap)preview.Image).GetPixel(1, 0).R);

            Ui.Get<ToolStripButton>(m_form, "TSBTNPreview").PerformClick();
            Assert.True(preview.Visible);
            // Closing the preview is expected to hide it, not dispose it, so the same window can
            // be shown again.
            preview.Close();
            Assert.False(preview.Visible);
            Assert.False(preview.IsDisposed);
        }

        [Fact]
        public void MenuSetsRangeZeroAndSelection()
        {
            FormStripView strip = Open(Clip.Write(m_dir, 20));
            ControlFrameList list = Ui.Get<ControlFrameList>(strip, "CTRLFrameList");
            List<ControlFrameItem> items = Thumbnails(strip);

            // Each click selects a frame before a menu item acts on it: frame 2 becomes A and
            // frame 6 becomes B.
            Ui.Call(items[2], "FrameItem_Click", items[2], EventArgs.Empty);
            Ui.Click(list, "TSMISetA");
            Ui.Call(items[6], "FrameItem_Click", items[6], EventArgs.Empty);
            Ui.Click(list, "TSMISetB");
            Assert.Equal(2, strip.VideoItem.StartFrame);
            Assert.Equal(6, strip.VideoItem.EndFrame);

            // Selecting the range marks A through B inclusive, so frame 6 is selected and frame 7
            // is not.
            Ui.Click(list, "TSMISetRangeSelected");
            Assert.True(items[2].FrameItem.Selected && items[6].FrameItem.Selected);
            Assert.False(items[7].FrameItem.Selected);

            Ui.Call(items[4], "FrameItem_Click", items[4], EventArgs.Empty);
            Ui.Click(list, "TSMISetAsZero");
            // With frame 4 as zero, frame 2 reads −2 and −2 / 1000 = −0.0020 s.
            Assert.Equal("-2\r\n-0.0020", Label(items[2]));
            Assert.Equal("0\r\n0.0000", Label(items[4]));

            bool asked = false;
            // Cancels the save dialog as soon as it appears; with no file chosen the save worker
            // must not start.
            Ui.WhenShown("FileDialog", dialog => { asked = true; dialog.DialogResult = DialogResult.Cancel; });
            Ui.Click(list, "TSMISaveAs");
            Assert.True(asked);
            Assert.False(Ui.Get<System.ComponentModel.BackgroundWorker>(m_form, "BWorkerSaveVideo").IsBusy);
        }

        [Fact]
        public void ToolbarSwitchesTimeLineLabelsAndRows()
        {
            FormStripView strip = Open(Clip.Write(m_dir, 20));
            ControlFrameList list = Ui.Get<ControlFrameList>(strip, "CTRLFrameList");
            ControlStripTimeLine time_line = Ui.Get<ControlStripTimeLine>(list, "CTRLTimeLine");

            Assert.Equal(ControlStripTimeLine.TicksType.Time, time_line.ShowType);
            // The frame and time buttons switch the strip time line between frame ticks and time
            // ticks.
            Ui.Click(m_form, "TSBTNAlignFrame");
            Assert.Equal(ControlStripTimeLine.TicksType.Frame, time_line.ShowType);
            Ui.Click(m_form, "TSBTNAlignTime");
            Assert.Equal(ControlStripTimeLine.TicksType.Time, time_line.ShowType);

            // Both toolbar buttons toggle, so the asserts expect the time line and the thumbnail
            // comments to end up shown.
            Ui.Click(m_form, "TSBTNTimeLine");
            Ui.Click(m_form, "TSBTNMarker");
            Assert.True(strip.ShowTimeLine);
            Assert.True(Thumbnails(strip)[0].ShowComment);
        }

        [Fact]
        public void CloseWritesTheCommentFileAndReopenRestoresIt()
        {
            string clip = Clip.Write(m_dir, 20);
            FormStripView strip = Open(clip);
            // Sets bookmarks, a two-line comment, the range and the zero frame, then checks that
            // closing and reopening restores each of them.
            strip.VideoItem.BookMarks[7] = true;
            strip.VideoItem.Comments[9] = "two\nlines";
            strip.VideoItem.StartFrame = 3;
            strip.VideoItem.EndFrame = 15;
            strip.VideoInfo.ZeroItem = 5;

            // Closing the strip removes it from the window's list and writes the comment file
            // beside the clip.
            Ui.Click(strip, "BTNClose");
            Assert.Empty(Ui.Get<List<FormStripView>>(m_form, "m_strip_view_list"));

            FormStripView again = Open(clip);
            Assert.True(again.VideoItem.BookMarks[7]);
            Assert.False(again.VideoItem.BookMarks[6]);
            Assert.Equal("two\nlines", again.VideoItem.Comments[9]);
            Assert.Equal(3, again.VideoItem.StartFrame);
            Assert.Equal(15, again.VideoItem.EndFrame);
            Assert.Equal(5, again.VideoInfo.ZeroItem);
            // The restored zero frame 5 makes thumbnail 0 read −5, that is −0.0050 s at 1000 fps.
            Assert.Equal("-5\r\n-0.0050", Label(Thumbnails(again)[0]));

            // opening a clip in its place writes it too
            again.VideoItem.BookMarks[8] = true;
            Assert.True(Open(clip).VideoItem.BookMarks[8]);
        }

        [Fact]
        public void StripWithoutAClipTakesScrollColumnsAndZoom()
        {
            // A frame list with no clip loaded must take scroll, column and zoom changes without
            // failing; four columns give four cells.
            using (ControlFrameList list = new ControlFrameList())
            {
                Ui.Get<HScrollBar>(list, "SBMain").Value = 1;
                list.Columns = 4;
                Ui.Get<TrackBar>(list, "TBMain").Value = 2;
                Assert.Equal(4, Ui.Get<TableLayoutPanel>(list, "TLPNLImage").Controls.Count);
            }
        }

        [Fact]
        public void SaveAsWithoutAClipSaysUnknownVideo()
        {
            // With no strip open, Save As shows one message, answered with OK and recorded as
            // caption and text.
            List<string> messages = Ui.AnswerMessages(() => Ui.Click(m_form, "TSMISaveAs"));
            Assert.Equal(new[] { "Warning|Unknown Video!!" }, messages);
        }

        [Fact]
        public void ReadsAClipInTheDocumentedFormatWithDefaultsWithoutComment()
        {
            using (biHiVideoItem video = new biHiVideoItem())
            {
                // Reads the clip file directly at 250.5 fps; the missing comment file below leaves
                // the defaults in place.
                video.ReadBuffert(Clip.Write(m_dir, 5, 250.5));
                video.ReadExtraInfo(Path.Combine(m_dir, "none.comment"));

                Assert.Equal(5, video.FrameNumber);
                Assert.Equal(250.5, video.FrameRate);
                Assert.Equal(new System.Drawing.Size(32, 24), video.ImageSize);
                Assert.Equal(0, video.StartFrame);
                // The range defaults to the whole clip, frames 0 to 4 of 5.
                Assert.Equal(4, video.EndFrame);
                Assert.Equal(0, video.ZeroFrame);
                // Time stamps come from the file, i × 1000, so frame 4 reads 4000.
                Assert.Equal(4000UL, video.GetTimeStamp(4));
                using (System.Drawing.Bitmap bmp = video.GetImage(3))
                {
                    // Pixel (31, 23) of frame 3 is 3 × 16 + 31 = 79.
                    Assert.Equal(3 * 16 + 31, bmp.GetPixel(31, 23).R);
                }
                video.UpdateImage(2);
                System.Drawing.Bitmap now = video.NowImage;
                video.UpdateImage(4);
                // NowImage stays the same bitmap object and is redrawn in place, as the pixel
                // check on frame 4 (4 × 16 = 64) shows.
                Assert.Same(now, video.NowImage);
                Assert.Equal(4 * 16, video.NowImage.GetPixel(0, 0).R);
            }
        }

        [Fact]
        public void ReadingSomethingElseThanAClipFails()
        {
            string file = Path.Combine(m_dir, "text.bsi");
            File.WriteAllText(file, "this is not a clip, just some text");
            // A text file with the clip extension must be refused with InvalidDataException.
            Assert.Throws<InvalidDataException>(() => new biHiVideoItem().ReadBuffert(file));
        }

        [Fact]
        public void SelectRangeWorksInEitherOrder()
        {
            biFrameCollection items = new biFrameCollection();
            for (int i = 0; i < 6; i++)
            {
                biFrameItem item = new biFrameItem();
                item.Id = i;
                items.Add(item);
            }
            // The range is given high end first and still selects ids 1 to 4 inclusive.
            items.SelectRange(4, 1);
            Assert.Equal(new[] { false, true, true, true, true, false }, Selection(items));
            // Selecting one item clears the rest of the range.
            items.SelectItem(5);
            Assert.Equal(new[] { false, false, false, false, false, true }, Selection(items));
            items.UnselectAll();
            Assert.Equal(new bool[6], Selection(items));
        }

        static bool[] Selection(biFrameCollection items)
        {
            bool[] selected = new bool[items.Count];
            for (int i = 0; i < items.Count; i++)
            {
                selected[i] = items[i].Selected;
            }
            return selected;
        }
    }
}
