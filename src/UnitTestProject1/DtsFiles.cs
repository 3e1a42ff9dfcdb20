using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DataViewer;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace UnitTestProject1
{
    /// <summary>
    /// Writes small DTS tests (a .dts and its .N.chn files) into a fresh temp folder, hosts the
    /// TestData control in a shown form, and answers the message boxes it opens.
    /// </summary>
    internal static class DtsFiles
    {
        public const double Rate = 10000d;

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dts-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// One channel file: header version 1 or 4 (one trigger, CRC left 0), then the samples.
        /// </summary>
        public static void WriteChn(string path, int version, short[] samples, ulong trigger = 100, int zero = 0,
            double scaleMv = 1d, double scaleEu = 1d, string eu = "g", string iso = "ISO-CODE/01")
        {
            byte[] euBytes = version == 1 ? Encoding.ASCII.GetBytes(eu.PadRight(16)) : Encoding.UTF8.GetBytes(eu);
            long offset = version == 1 ? 132 : 144 + euBytes.Length;
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(0x12345678u); w.Write((uint)version); w.Write((ulong)offset); w.Write((ulong)samples.Length);
                w.Write(16u); w.Write(1u); w.Write(Rate); w.Write((ushort)1); w.Write(trigger);
                w.Write(11); // PreTestZeroLevelADC
                if (version == 4) w.Write(12); // RemovedADC
                w.Write(13); w.Write(0.5d); w.Write(14); w.Write(15); // diagnostics, noise, post-test levels
                w.Write(zero); w.Write(scaleMv); w.Write(scaleEu);
                w.Write((short)(euBytes.Length + 1)); w.Write(euBytes);
                if (version == 4)
                {
                    w.Write(10d); w.Write(0); w.Write(21); w.Write(22); w.Write(23); // excitation .. original offset
                }
                w.Write(Encoding.ASCII.GetBytes(iso.PadRight(16).Substring(0, 16)));
                w.Write(0u);
                Assert.AreEqual(offset, w.BaseStream.Position);
                foreach (short s in samples) w.Write(s);
            }
        }

        /// <summary>
        /// A .dts whose second document is the Test, with modules of the given channel counts, and
        /// channel files run.1.chn, run.2.chn ... in document order. Channel attributes may be
        /// overridden through extra (XML attribute text per flat channel index).
        /// </summary>
        public static string WriteTest(string folder, int version, int[] channelsPerModule, Func<int, short[]> samples,
            Func<int, string> extra = null)
        {
            StringBuilder xml = new StringBuilder();
            xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<DataInfo Version=\"1\" />\r\n");
            xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<Test Id=\"T1\" Description=\"sled\">\r\n<Modules>\r\n");
            int channel = 0;
            for (int m = 0; m < channelsPerModule.Length; m++)
            {
                xml.AppendFormat("<Module Number=\"{0}\" SerialNumber=\"DM{0}\" SampleRateHz=\"{1}\" StartRecordSampleNumber=\"0\" NumberOfChannels=\"{2}\"><Channels>\r\n",
                    m + 1, Rate, channelsPerModule[m]);
                for (int c = 0; c < channelsPerModule[m]; c++, channel++)
                {
                    xml.AppendFormat("<AnalogInputChanel Number=\"{0}\" ChannelDescriptionString=\"Ch{1}\" Eu=\"g\" SerialNumber=\"S{1}\" {2} />\r\n",
                        c, channel, extra == null ? "" : extra(channel));
                    WriteChn(Path.Combine(folder, "run." + (channel + 1) + ".chn"), version, samples(channel));
                }
                xml.Append("</Channels></Module>\r\n");
            }
            xml.Append("</Modules>\r\n</Test>\r\n");
            string dts = Path.Combine(folder, "run.dts");
            File.WriteAllText(dts, xml.ToString());
            return dts;
        }

        public static short[] Ramp(int count, int start = 0)
        {
            short[] data = new short[count];
            for (int i = 0; i < count; i++) data[i] = (short)(start + i);
            return data;
        }

        /// <summary>
        /// Answers an open-file dialog as a user would: types the path and presses Open.
        /// </summary>
        public static Action<Form> Choose(string path)
        {
            return dialog =>
            {
                const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                object fileDialog = dialog.GetType().GetField("owner", flags).GetValue(dialog);
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(fileDialog)).Text = path;
                ((Button)typeof(FileDialog).GetField("openSaveButton", flags).GetValue(fileDialog)).PerformClick();
            };
        }

        public static TestData Show(out Form form)
        {
            form = new Form { Size = new System.Drawing.Size(1000, 600) };
            TestData control = new TestData(false, true) { Dock = DockStyle.Fill };
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return control;
        }

        /// <summary>
        /// Runs action; each dialog it opens is answered by answer (a message box's text and
        /// caption are recorded and it is closed). Returns the recorded texts.
        /// </summary>
        public static List<string> Answering(Action action, Action<Form> answer = null)
        {
            List<string> shown = new List<string>();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form open in Application.OpenForms)
                {
                    FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                    {
                        shown.Add(open.Text + ": " + text.GetValue(open));
                        open.Close();
                        return;
                    }
                    if (open.Modal && answer != null)
                    {
                        answer(open);
                        return;
                    }
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return shown;
        }
    }
}
