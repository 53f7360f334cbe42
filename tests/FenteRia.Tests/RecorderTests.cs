/*
 * Starts the FenteRia main form, takes its recorder view and drives it against the simulated
 * biCamera. Private fields and controls are read by name through Ui.Get, and event handlers are
 * run by name through Ui.Call. The tests cover the settings shown at start and the frame counts
 * and times derived from them, preview, a clip recorded by the trigger that opens as a strip view,
 * closing during a preview, the About box and two unsafe ring buffers. Warnings and errors are
 * checked as the caption and text of each message box that Ui.AnswerMessages answers.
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
    public class RecorderTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets a fresh form
        /// and camera and no setting carries over.
        /// </summary>
        readonly FormBestViewer m_form = new FormBestViewer();
        readonly FormRecorder m_recorder;

        public RecorderTests()
        {
            m_form.Show();
            Ui.Pump(() => m_form.Text != "FenteRia");
            // m_recorder_view is a private field of the main form, so it is read by name.
            m_recorder = Ui.Get<FormRecorder>(m_form, "m_recorder_view");
        }

        // each test that previews stops inside the test: xunit may call this on another thread than the window's
        public void Dispose()
        {
            m_form.Dispose();
        }

        string Text(string name)
        {
            // For a ComboBox this Text is the item shown, which is what the asserts on "2 ms" and
            // "1" compare.
            return Ui.Get<Control>(m_recorder, name).Text;
        }

        void Choose(string combo, string item, string handler)
        {
            ComboBox box = Ui.Get<ComboBox>(m_recorder, combo);
            // FindStringExact gives -1 for an item not in the list, and that clears the selection;
            // the handler below still runs.
            box.SelectedIndex = box.FindStringExact(item);
            // The named handler is run directly with the box as sender, so the change takes effect
            // whether or not setting SelectedIndex raises it. For the resolution box the handler
            // is Resolution_DropDown.
            Ui.Call(m_recorder, handler, box, EventArgs.Empty);
        }

        IUSBCamera.biCamera Camera()
        {
            // This is the recorder's own camera object, so the asserts read back what the settings
            // handlers passed on to it.
            return Ui.Get<IUSBCamera.biCamera>(m_recorder, "m_biCamera");
        }

        void Preview(int record_frames)
        {
            // The record count is set before the start click, so the preview runs with that
            // length. CheckIsEnableClose reads 0 while a preview runs and 1 once idle.
            Ui.Get<Control>(m_recorder, "textBoxRecordFrameNumber").Text = record_frames.ToString();
            Ui.Click(m_recorder, "BtnSpeedGrab");
            Assert.Equal(0, m_recorder.CheckIsEnableClose());
        }

        [Fact]
        public void StartUpShowsTheCameraSettings()
        {
            Assert.Equal("Simulated 640", Text("txtSensorType"));
            ComboBox resolution = Ui.Get<ComboBox>(m_recorder, "comboBoxResolution");
            // Three sizes are listed: the 640 * 480 maximum, its half and its quarter.
            Assert.Equal(new object[] { "640 * 480", "320 * 240", "160 * 120" }, new List<object>((IEnumerable<object>)resolution.Items.Cast()).ToArray());
            Assert.Equal("640 * 480", resolution.Text);
            Assert.Equal("2 ms", Text("comboBoxExposureTime"));
            Assert.Equal("User Define", Ui.Get<ComboBox>(m_recorder, "comboBoxExposureTime").Items[8]);
            Assert.Equal("1", Text("comboBoxGain"));
            Assert.Equal("1741", Text("textBoxMaxFrameNumber"));
            Assert.Equal("1741", Text("textBoxRecordFrameNumber"));
            // 1741 frames at the 2 ms exposure take 1741 * 0.002 = 3.482 s, shown as ~3.5.
            Assert.Equal("~3.5", Text("txtRecordTime"));
            // The pre-trigger count is a fifth of the record count with the fraction dropped: 1741
            // / 5 = 348.2 gives 348, and 348 + 1393 = 1741.
            Assert.Equal("348", Text("textBoxTrigger"));
            Assert.Equal("1393", Text("textBoxPostTriggerFrames"));
            Assert.Equal(1, m_recorder.CheckIsEnableClose());
        }

        [Fact]
        public void PreviewShowsMovingFramesWithTheirRatesAndStopEndsIt()
        {
            Preview(50);
            hqGridPictureBox box = Ui.Get<hqGridPictureBox>(m_recorder, "PBImageView");
            // Ui.Pump returns whether the condition came true, so each wait is asserted.
            Assert.True(Ui.Pump(() => Text("lblInformation").EndsWith("fps") && box.Image != null));
            Color first = ((Bitmap)box.Image).GetPixel(100, 100);
            // The simulated stripes move 4 pixels each frame, so a fixed pixel changes from frame
            // to frame.
            Assert.True(Ui.Pump(() => ((Bitmap)box.Image).GetPixel(100, 100) != first));
            Assert.True(Ui.Pump(() => Text("lblDisplayFrameRate").StartsWith("Display Frame Rate : ")));
            Assert.False(Ui.Get<Control>(m_recorder, "comboBoxResolution").Enabled);
            // During a preview the exposure can still change, but the resolution box is disabled.
            Choose("comboBoxExposureTime", "5 ms", "ExposureTime_Changed");
            Assert.Equal(5000u, Camera().GetCurrentExposureTime());

            Ui.Click(m_recorder, "BtnStopSpeedGrab");
            // Stopping is not immediate, so the test waits until the recorder reports it may
            // close.
            Assert.True(Ui.Pump(() => m_recorder.CheckIsEnableClose() == 1));
            Assert.True(Ui.Get<Control>(m_recorder, "BtnSpeedGrab").Enabled);
        }

        [Fact]
        public void ExposureGainAndResolutionChangeTheCamera()
        {
            Choose("comboBoxExposureTime", "1 ms", "ExposureTime_Changed");
            Assert.Equal(1000u, Camera().GetCurrentExposureTime());
            // 1741 * 0.001 s = 1.741 s, shown as ~1.7.
            Assert.Equal("~1.7", Text("txtRecordTime"));
            Choose("comboBoxExposureTime", "User Define", "ExposureTime_Changed");
            // With User Define the exposure in microseconds comes from this box; setting its text
            // is enough for the camera to take 750.
            Ui.Get<Control>(m_recorder, "txtExposureTime").Text = "750";
            Assert.Equal(750u, Camera().GetCurrentExposureTime());

            Choose("comboBoxGain", "3", "comboBoxGain_Changed");
            Assert.Equal(3, Camera().GetCurrentGain());

            Choose("comboBoxResolution", "320 * 240", "Resolution_DropDown");
            int width = 0, height = 0;
            Camera().GetCurrentResolution(ref width, ref height);
            Assert.Equal(new Size(320, 240), new Size(width, height));
            // At 320 * 240 the maximum frame count grows from 1741 to 6898.
            Assert.Equal("6898", Text("textBoxMaxFrameNumber"));

        }

        [Fact]
        public void RecordAndTriggerTimesOfAnExposureOverOneSecond()
        {
            Choose("comboBoxExposureTime", "User Define", "ExposureTime_Changed");
            Ui.Get<Control>(m_recorder, "txtExposureTime").Text = "2000000";
            // 2,000,000 µs is 2 s, so 1741 * 2 = 3482 s to record and 348 * 2 = 696 s before the
            // trigger.
            Assert.Equal("~3482.0", Text("txtRecordTime"));
            Assert.Equal("~696.0", Text("textBoxPreTriggerTimes"));
        }

        [Fact]
        public void RecordFramesOutOfRangeWarnsAndIsSetBack()
        {
            Control record = Ui.Get<Control>(m_recorder, "textBoxRecordFrameNumber");
            // 99999 is over the 1741 maximum, so the box is set back to 1741; 0 is below 1, so it
            // becomes 1.
            List<string> messages = Ui.AnswerMessages(() => record.Text = "99999");
            Assert.Equal("1741", record.Text);
            messages.AddRange(Ui.AnswerMessages(() => record.Text = "0"));
            Assert.Equal("1", record.Text);
            Assert.Equal(new[] { "Warning|Can not over : 1741 ", "Warning|Can not less than : 1 " }, messages);
        }

        [Fact]
        public void ExposureLongerThanTheAutoShotPeriodIsRefused()
        {
            Control auto_shot = Ui.Get<Control>(m_recorder, "txtAutoShotSpeed");
            // At 1000 fps the period is 1,000,000 / 1000 = 1000 µs, which is not longer than the
            // 2000 µs exposure. biCamera returns 2051 and the field goes back to "0".
            List<string> messages = Ui.AnswerMessages(() => auto_shot.Text = "1000");
            Assert.Equal("0", auto_shot.Text);
            auto_shot.Text = "100";
            // At 100 fps the period is 10,000 µs. 10 ms is 10,000 µs, and an equal exposure is
            // refused too, so the exposure stays at 2 ms.
            messages.AddRange(Ui.AnswerMessages(() => Choose("comboBoxExposureTime", "10 ms", "ExposureTime_Changed")));

            Assert.Equal(2, messages.Count);
            Assert.All(messages, m => Assert.StartsWith("Error|Exposure time is longer then auto shot time period!", m));
            Assert.Equal("2 ms", Text("comboBoxExposureTime"));
            Assert.Equal(2000u, Camera().GetCurrentExposureTime());
        }

        [Fact]
        public void TriggerRecordsAClipThatOpensInTheStripView()
        {
            Ui.Get<Control>(m_recorder, "textBoxRecordFrameNumber").Text = "60";
            // 60 / 5 = 12 pre-trigger frames.
            Assert.Equal("12", Text("textBoxTrigger"));
            Preview(60);
            // The condition is never true, so this just lets the preview run for 500 ms. At 2 ms a
            // frame that is 250 frames, well over the 12 needed before the trigger.
            Ui.Pump(() => false, 500);
            // the trigger moment is the time stamp of the frame the camera holds back meanwhile
            ulong trigger_moment;
            // GetImage fixes m_u64NextTime as the coming frame's stamp before it takes this lock
            // to fill that frame. 50 ms is 25 periods, so by then the capture thread waits here
            // holding that stamp, and the trigger lands just before that frame.
            lock (Ui.Get<object>(Camera(), "m_objLock"))
            {
                System.Threading.Thread.Sleep(50);
                trigger_moment = Ui.Get<ulong>(Camera(), "m_u64NextTime");
                Ui.Click(m_recorder, "BtnTrigger");
            }
            List<FormStripView> strips = Ui.Get<List<FormStripView>>(m_form, "m_strip_view_list");
            Assert.True(Ui.Pump(() => strips.Count == 1));

            string file = m_recorder.VideoFilePath;
            Assert.Equal(file, Ui.Get<Label>(strips[0], "LLTitle").Text);
            Assert.Equal(60, strips[0].VideoItem.FrameNumber);
            Assert.Equal(new Size(640, 480), strips[0].VideoItem.ImageSize);
            // Stamps must rise. Frames 0 to 11 come before the trigger moment, and frames 12 to 59
            // at or after it.
            for (int i = 1; i < 60; i++)
            {
                Assert.True(strips[0].VideoItem.GetTimeStamp(i) > strips[0].VideoItem.GetTimeStamp(i - 1));
                Assert.Equal(i >= 12, strips[0].VideoItem.GetTimeStamp(i) >= trigger_moment);
            }
            // 59 intervals over the span from the first stamp to the last, in µs. For stamps 2000
            // µs apart this gives 59,000,000 / 118,000 = 500 fps, compared to 3 decimals.
            Assert.Equal(59 * 1000000.0 / (strips[0].VideoItem.GetTimeStamp(59) - strips[0].VideoItem.GetTimeStamp(0)), strips[0].VideoItem.FrameRate, 3);
            Assert.Equal(1, m_recorder.CheckIsEnableClose());
            // The clip written by the trigger is closed and removed, so no file is left behind.
            strips[0].VideoItem.Dispose();
            File.Delete(file);
        }

        [Fact]
        public void ClosingWhilePreviewingWaitsThenExits()
        {
            Preview(20);
            // Closing during a preview hides the form at once and shows the wait message; the form
            // is disposed only later, once the preview has ended.
            m_form.Close();
            Assert.False(m_form.Visible);
            Assert.StartsWith("Application is closing", Ui.Get<FormWait>(m_form, "m_wait_form").MessageStr);
            Assert.True(Ui.Pump(() => m_form.IsDisposed));
            Assert.Equal(1, m_recorder.CheckIsEnableClose());
        }

        [Fact]
        public void AboutShowsVersionAndCameraFacts()
        {
            // The About box is a single message: the version, then the host, speed, serial and
            // version strings that biCamera returns.
            List<string> messages = Ui.AnswerMessages(() => Ui.Click(m_form, "TSMIAbout"));
            Assert.Single(messages);
            Assert.StartsWith("About FenteRia|FenteRia 1.0.0.0", messages[0]);
            foreach (string fact in new[] { "Simulated USB Host Controller", "Super Speed (simulated)", "SIM00000001", "Firmware :       1.00 (simulated)", "FPGA :" })
            {
                Assert.Contains(fact, messages[0]);
            }
        }

        [Fact]
        public unsafe void RingBuffersKeepOrderAndWrap()
        {
            // With three slots, three InDone calls fill the ring and InPtr gives null. After one
            // OutDone a fourth item fits, wrapping round, and the items come out as 2, 3, 4.
            C_BV_CyUSB_ImageStreamRingBuffer* fifo = C_BV_CyUSB_ImageStreamRingBuffer.Create(3, 4);
            for (int i = 1; i <= 3; i++)
            {
                *fifo->InPtr() = (byte)i;
                fifo->InDone();
            }
            Assert.True(fifo->InPtr() == null);
            Assert.Equal(3, *(int*)((byte*)fifo + 12));
            Assert.Equal(1, *fifo->OutPtr());
            fifo->OutDone();
            *fifo->InPtr() = 4;
            fifo->InDone();
            byte[] out_order = new byte[3];
            for (int i = 0; i < 3; i++)
            {
                out_order[i] = *fifo->OutPtr();
                fifo->OutDone();
            }
            Assert.Equal(new byte[] { 2, 3, 4 }, out_order);
            Assert.True(fifo->OutPtr() == null);
            C_BV_CyUSB_ImageStreamRingBuffer.Destroy(fifo);

            // Unlike the FIFO above, pushing into a full history drops the oldest item: five
            // pushes into three slots keep 3, 4 and 5, with the oldest at index 0.
            C_MtLargeMemRingBuffer* history = C_MtLargeMemRingBuffer.Create(3, 1);
            for (byte i = 1; i <= 5; i++)
            {
                // Push is given the address of the loop variable, so the asserts hold only if it
                // copies the byte at once.
                history->Push(&i);
            }
            Assert.Equal(new byte[] { 3, 4, 5 }, new[] { *history->GetItem(0), *history->GetItem(1), *history->GetItem(2) });
            C_MtLargeMemRingBuffer.Destroy(history);
        }
    }

    static class ItemsExtension
    {
        /// <summary>
        /// ComboBox.ObjectCollection is only a non-generic IEnumerable; this yields its items as
        /// objects so a List&lt;object&gt; can be built from them.
        /// </summary>
        public static IEnumerable<object> Cast(this ComboBox.ObjectCollection items)
        {
            foreach (object item in items)
            {
                yield return item;
            }
        }
    }
}
