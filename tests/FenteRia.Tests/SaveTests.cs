/*
 * Runs File > Save As on a 12-frame clip that Clip.Write puts in a temporary folder and the main
 * form opens as its first strip view. The SaveAs helper registers an answer for the save dialog
 * with Ui.WhenShown, then clicks the menu. While that runs it collects every message box until
 * BWorkerSaveVideo stops, for up to 60 s. Written videos are checked with ffprobe for rate and
 * frame count, and bitmap frames by file name and pixel. The other tests call handlers or the
 * dialog directly to reach each warning path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using FenteRia;
using Xunit;

namespace FenteRia.Tests
{
    public class SaveTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, so the entries on disk belong to that test
        /// alone.
        /// </summary>
        readonly string m_dir = Ui.TempDir();
        readonly FormBestViewer m_form = new FormBestViewer();
        readonly FormStripView m_strip;

        public SaveTests()
        {
            m_form.Show();
            Ui.Pump(() => m_form.Text != "FenteRia");
            // Clip.Write returns the path of a 12-frame clip, clip.bsi as CancelWritesNothing
            // shows, and LoadAndOpenBsiFile opens it.
            Ui.Call(m_form, "LoadAndOpenBsiFile", Clip.Write(m_dir, 12));
            m_strip = Ui.Get<List<FormStripView>>(m_form, "m_strip_view_list")[0];
        }

        public void Dispose()
        {
            m_form.Dispose();
        }

        /// <summary>File > Save As, answered in the dialog; returns the messages shown until the save is done</summary>
        List<string> SaveAs(string file, int type_index, Action<ControlSaveFileDialog> options)
        {
            ControlSaveFileDialog save_form = Ui.Get<ControlSaveFileDialog>(m_form, "m_save_form");
            // The callback runs when the window named FileDialog opens during the menu click. It
            // fills in the name and type, applies the options to the dialog and presses OK.
            Ui.WhenShown("FileDialog", dialog =>
            {
                dialog.Controls.Find("TBFileName", true)[0].Text = file;
                ((ComboBox)dialog.Controls.Find("CBFilter", true)[0]).SelectedIndex = type_index;
                options(save_form);
                ((Button)dialog.Controls.Find("BTNOK", true)[0]).PerformClick();
            });
            BackgroundWorker worker = Ui.Get<BackgroundWorker>(m_form, "BWorkerSaveVideo");
            return Ui.AnswerMessages(() =>
            {
                Ui.Click(m_form, "TSMISaveAs");
                // The tab control is disabled while the save runs and is enabled again once it
                // ends.
                Assert.False(Ui.Get<TabControl>(m_form, "TabCMain").Enabled);
                Assert.True(Ui.Pump(() => worker.IsBusy == false, 60000));
            });
        }

        static string Probe(string file)
        {
            // -count_frames decodes every frame, and csv=p=0 prints the stream's r_frame_rate and
            // nb_read_frames, in that order, joined by a comma.
            ProcessStartInfo info = new ProcessStartInfo("ffprobe",
                "-v error -count_frames -show_entries stream=nb_read_frames,r_frame_rate -of csv=p=0 \"" + file + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            // ffprobe has to be found on the PATH; otherwise Process.Start throws.
            using (Process probe = Process.Start(info))
            {
                // The output is read to its end before WaitForExit; waiting first could block once
                // the pipe fills.
                string result = probe.StandardOutput.ReadToEnd().Trim();
                probe.WaitForExit();
                return result;
            }
        }

        [Fact]
        public void SaveEntireVideoAsMp4()
        {
            // "all" has no extension, and the mp4 type adds .mp4. "30/1,12" means 30 fps and all
            // 12 frames.
            List<string> messages = SaveAs(Path.Combine(m_dir, "all"), 0, o => { });
            Assert.Empty(messages);
            Assert.Equal("Ready", Ui.Get<StatusStrip>(m_form, "SSMain").Items[0].Text);
            Assert.True(Ui.Get<TabControl>(m_form, "TabCMain").Enabled);
            Assert.Equal("30/1,12", Probe(Path.Combine(m_dir, "all.mp4")));
        }

        [Fact]
        public void SaveEntireVideoAsMpegAtARateBelowTheStandardOnes()
        {
            // MPEG-1 and MPEG-2 allow only a fixed set of rates, the lowest near 24, and 10 is not
            // among them. The file must still report 10/1 and all 12 frames.
            SaveAs(Path.Combine(m_dir, "all.mpeg"), 1, o => Ui.Get<NumericUpDown>(o, "NUDFrameRate").Value = 10);
            Assert.Equal("10/1,12", Probe(Path.Combine(m_dir, "all.mpeg")));
        }

        [Fact]
        public void SaveSubRangeAsBmpRelativeToZero()
        {
            // With frame 2 as zero, the range 1 to 4 means frames 2 + 1 = 3 through 2 + 4 = 6.
            m_strip.VideoInfo.ZeroItem = 2;
            SaveAs(Path.Combine(m_dir, "frames.bmp"), 2, o =>
            {
                Ui.Get<RadioButton>(o, "RBSaveRange").Checked = true;
                Ui.Get<TextBox>(o, "TBRangeStart").Text = "1";
                // The KeyUp handlers are run by name with null sender and arguments, so the range
                // is taken from the text without any key event.
                Ui.Call(o, "TBRangeStart_KeyUp", null, null);
                Ui.Get<TextBox>(o, "TBRangeEnd").Text = "4";
                Ui.Call(o, "TBRangeEnd_KeyUp", null, null);
            });

            // The frames go into a folder named after the file without its extension, each named
            // by its frame number padded to six digits.
            string[] files = Directory.GetFiles(Path.Combine(m_dir, "frames"), "*.bmp");
            Array.Sort(files);
            Assert.Equal(new[] { "000003.bmp", "000004.bmp", "000005.bmp", "000006.bmp" }, Array.ConvertAll(files, Path.GetFileName));
            // After the save the video item keeps the saved range as its start and end frame.
            Assert.Equal(3, m_strip.VideoItem.StartFrame);
            Assert.Equal(6, m_strip.VideoItem.EndFrame);
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(files[0]))
            {
                // The expected red value is written as 3 * 16 + 5 = 53, for frame 3 at column 5.
                Assert.Equal(3 * 16 + 5, bmp.GetPixel(5, 0).R);
            }
        }

        [Fact]
        public void FailingEncoderEndsInSaveFileError()
        {
            // A rate of 0 makes the encoder fail, and some detail follows the fixed warning text.
            List<string> messages = SaveAs(Path.Combine(m_dir, "bad.mp4"), 0, o => Ui.Get<NumericUpDown>(o, "NUDFrameRate").Value = 0);
            Assert.Single(messages);
            Assert.StartsWith("Warning|Save File Error!! ", messages[0]);
            Assert.True(messages[0].Length > "Warning|Save File Error!! ".Length);
        }

        [Fact]
        public void SubRangePastTheClipEndsInSaveFileError()
        {
            List<string> messages = SaveAs(Path.Combine(m_dir, "past.mp4"), 0, o =>
            {
                Ui.Get<RadioButton>(o, "RBSaveRange").Checked = true;
                // The end of 20 passes the 12-frame clip, whose frames run from 0 to 11, so the
                // message names frame 12, the first frame past the end.
                Ui.Get<TextBox>(o, "TBRangeEnd").Text = "20";
                Ui.Call(o, "TBRangeEnd_KeyUp", null, null);
            });
            Assert.Single(messages);
            Assert.StartsWith("Warning|Save File Error!! Frame 12 is outside the clip", messages[0]);
            // After a failed save the tab control is enabled again.
            Assert.True(Ui.Get<TabControl>(m_form, "TabCMain").Enabled);
        }

        [Fact]
        public void SecondSaveWhileOneRunsSaysProcessingSave()
        {
            Ui.WhenShown("FileDialog", dialog =>
            {
                dialog.Controls.Find("TBFileName", true)[0].Text = Path.Combine(m_dir, "first.mp4");
                ((Button)dialog.Controls.Find("BTNOK", true)[0]).PerformClick();
            });
            List<string> messages = Ui.AnswerMessages(() =>
            {
                Ui.Click(m_form, "TSMISaveAs");
                // The second click comes while the first save's worker is still running, so it
                // gives only the warning. The single answer registered above serves the first
                // dialog.
                Ui.Click(m_form, "TSMISaveAs");
                Ui.Pump(() => Ui.Get<BackgroundWorker>(m_form, "BWorkerSaveVideo").IsBusy == false, 60000);
            });
            Assert.Equal(new[] { "Warning|Processing Save!!" }, messages);
        }

        [Fact]
        public void AnErrorInTheSaveWorkerEndsInSaveFileError()
        {
            BackgroundWorker worker = Ui.Get<BackgroundWorker>(m_form, "BWorkerSaveVideo");
            // The completion handler is called directly with an IOException. Unlike the encoder
            // failure, the warning carries no detail, so "disk full" is not shown.
            List<string> messages = Ui.AnswerMessages(() => Ui.Call(m_form, "BWorkerSaveVideo_RunWorkerCompleted",
                worker, new RunWorkerCompletedEventArgs(null, new IOException("disk full"), false)));
            Assert.Equal(new[] { "Warning|Save File Error!!" }, messages);
        }

        [Fact]
        public void TriggerClosesTheClipSoSaveAsSaysUnknownVideo()
        {
            FormRecorder recorder = Ui.Get<FormRecorder>(m_form, "m_recorder_view");
            // Calling raise_SaveVideoPrepare on the recorder clears m_now_video. Save As then only
            // warns, so no dialog answer is registered.
            Ui.Call(recorder, "raise_SaveVideoPrepare", recorder, EventArgs.Empty);
            Assert.Null(Ui.Get<object>(m_form, "m_now_video"));
            Assert.Equal(new[] { "Warning|Unknown Video!!" }, Ui.AnswerMessages(() => Ui.Click(m_form, "TSMISaveAs")));
        }

        [Fact]
        public void BareNameGoesToDocumentsAndBrowseTakesAnEmptyName()
        {
            ControlSaveFileDialog save_form = Ui.Get<ControlSaveFileDialog>(m_form, "m_save_form");
            Exception browse_error = null;
            Ui.WhenShown("FileDialog", dialog =>
            {
                Control name = dialog.Controls.Find("TBFileName", true)[0];
                // Browsing with an empty name must not throw an ArgumentException. The nested
                // WhenShown is registered before the click, so the system dialog is cancelled as
                // it opens.
                name.Text = "";
                // the system's save dialog is the only window without a name
                Ui.WhenShown("", browser => browser.DialogResult = DialogResult.Cancel);
                try
                {
                    ((Button)dialog.Controls.Find("BTNBrowse", true)[0]).PerformClick();
                }
                catch (ArgumentException e)
                {
                    browse_error = e;
                }
                name.Text = "bare";
                ((Button)dialog.Controls.Find("BTNOK", true)[0]).PerformClick();
            });
            // ShowDialog is called on the save dialog directly, so only the name is resolved and
            // no save runs.
            Assert.Equal(DialogResult.OK, save_form.ShowDialog());
            Assert.Null(browse_error);
            // A bare name is placed in the Documents folder with the .mp4 of the default type.
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "bare.mp4"), save_form.FileDlgFileName);
        }

        [Fact]
        public void CancelWritesNothing()
        {
            Ui.WhenShown("FileDialog", dialog => dialog.DialogResult = DialogResult.Cancel);
            Ui.Click(m_form, "TSMISaveAs");
            Assert.False(Ui.Get<BackgroundWorker>(m_form, "BWorkerSaveVideo").IsBusy);
            // Only the clip remains in the folder, so cancelling wrote no file or frame folder.
            Assert.Equal(new[] { "clip.bsi" }, Array.ConvertAll(Directory.GetFileSystemEntries(m_dir), Path.GetFileName));
        }
    }
}
