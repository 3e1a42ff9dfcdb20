/*
 * Checks the channel header reader against files written by DtsFiles, the in-place rewrite of
 * trigger and checksum, module duplication and its XML form, the XML and binary export of a
 * header, and two static helpers of TestData. Tests that need a loaded test call Load from
 * ViewerFixture, which runs the control's own loader; the rest build a ChannelHeader straight from
 * a file on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using DataViewer;
using DataViewer.Classes;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace UnitTestProject1
{
    /// <summary>
    /// The file rules the viewer rests on, and the library calls that the control does not make.
    /// </summary>
    [TestClass]
    public class DtsLibraryTest : ViewerFixture
    {
        /// <summary>
        /// Parses one header from the start of a channel file; the stream is closed on return, so
        /// any later write to the file opens a stream of its own.
        /// </summary>
        private static ChannelHeader Read(string chn)
        {
            using (FileStream stream = File.OpenRead(chn))
                return new ChannelHeader(stream, new BinaryReader(stream));
        }

        [TestMethod]
        public void HeadersOfVersionOneAndFourAreParsedFieldByField()
        {
            // v2 never goes through WriteChn; its bytes are written by hand below.
            string v1 = Path.Combine(_folder, "a.1.chn"), v4 = Path.Combine(_folder, "a.4.chn"), v2 = Path.Combine(_folder, "a.2.chn");
            // Version 1 stores the EU padded to 16 ASCII bytes, so the data offset is 132 and the
            // stored EU length is 17.
            DtsFiles.WriteChn(v1, 1, new short[3], trigger: 7, zero: 5, scaleMv: 0.25, scaleEu: 2, eu: "kN");
            // Version 4 stores the EU as UTF-8 of its own length: "m/s²" is 5 bytes because ²
            // takes two, so the offset is 144 + 5 = 149 and the stored length is 6.
            DtsFiles.WriteChn(v4, 4, new short[3], trigger: 7, zero: 5, scaleMv: 0.25, scaleEu: 2, eu: "m/s²");

            // GetAllAttributes lists fields in a fixed order that is not the file order: fields
            // only version 4 has sit among the others and read 0 for version 1, and the version 4
            // list gives 23 before 22 though the file holds 22 first.
            CollectionAssert.AreEqual(new[] { "305419896", "1", "132", "3", "16", "1", "10000", "1", "7", "11", "0", "0", "0", "0",
                "0", "0", "13", "0.5", "14", "15", "5", "0.25", "2", "17", "kN              ", "ISO-CODE/01     " }, Read(v1).GetAllAttributes());
            CollectionAssert.AreEqual(new[] { "305419896", "4", "149", "3", "16", "1", "10000", "1", "7", "11", "12", "10", "0", "21",
                "23", "22", "13", "0.5", "14", "15", "5", "0.25", "2", "6", "m/s²", "ISO-CODE/01     " }, Read(v4).GetAllAttributes());

            // Eight bytes: the same first word WriteChn writes, then version 2, which the reader
            // refuses.
            File.WriteAllBytes(v2, BitConverter.GetBytes(0x12345678L | (2L << 32)));
            Assert.ThrowsException<NotSupportedException>(() => Read(v2));
        }

        [TestMethod]
        public void VersionOneTriggerAndChecksumAreRewrittenButHeaderEditsAreNot()
        {
            // One module with one version 1 channel of 20 samples and trigger 100.
            string dts = DtsFiles.WriteTest(_folder, 1, new[] { 1 }, ch => DtsFiles.Ramp(20));
            Load(dts);
            string chn = Path.Combine(_folder, "run.1.chn");
            byte[] original = File.ReadAllBytes(chn);
            Channel channel = _viewer.CurrentTest.GetChannel(0);

            // At 10 kHz, -0.005 s is 50 samples, so the trigger moves from 100 to 50 and is
            // written to the file.
            channel.SetT0AtTime(-0.005);
            // This edit changes only the object; the file check below still expects
            // DataZeroLevelADC 0.
            channel.ChannelHeader.SetAttribute(ChannelHeader.Fields.DataZeroLevelADC, "9");

            ChannelHeader header = Read(chn);
            Assert.AreEqual(50UL, header.TriggerSampleNumbers[0]);
            Assert.AreEqual(header.GetCRCV1(), header.CRC32);
            Assert.AreEqual(0, header.DataZeroLevelADC);
            // This write makes no .bak copy of the whole file; run.1.cbk keeps the original 132
            // header bytes instead, and the samples after them stay unchanged.
            Assert.IsFalse(File.Exists(chn + ".bak"));
            CollectionAssert.AreEqual(original.Take(132).ToArray(), File.ReadAllBytes(Path.Combine(_folder, "run.1.cbk")));
            CollectionAssert.AreEqual(original.Skip(132).ToArray(), File.ReadAllBytes(chn).Skip(132).ToArray());

            // A stored EU length other than 17: the EU text still takes 16 bytes, the checksum 128.
            byte[] shortEu = File.ReadAllBytes(chn);
            // Counting WriteChn's version 1 layout, the trigger ends at byte 50, five ints and
            // three doubles follow, and the EU length field starts at 94.
            shortEu[94] = 3;
            File.WriteAllBytes(chn, shortEu);
            header = Read(chn);
            // The write gets a fresh stream opened on the file, not the one the header was read
            // from.
            using (FileStream stream = File.OpenWrite(chn))
                header.SetTriggerSampleNumber(60, stream, new BinaryWriter(stream));
            header = Read(chn);
            Assert.AreEqual("60|ISO-CODE/01     ", header.TriggerSampleNumbers[0] + "|" + header.ISOCode);
            Assert.AreEqual(header.GetCRCV1(), header.CRC32);
        }

        [TestMethod]
        public void DuplicateModulesCopiesChannelFilesUnderNextNumbersAndWritesXml()
        {
            Load(DtsFiles.WriteTest(_folder, 4, new[] { 1, 2 }, ch => DtsFiles.Ramp(20, ch), ch => "UseEUScaler=\"True\" ScaleFactorEU=\"2\" Description=\"Belt &amp; &quot;buckle&quot; &lt;left&gt;\""));
            Test test = _viewer.CurrentTest;
            // LastFileNumber is set to the three channel files here; the asserts below expect the
            // channel copies to take file numbers 4 to 6.
            test.LastFileNumber = 3;
            // A raw & that is not valid XML text, to check that ToXmlString and the Module
            // constructor carry it back unchanged.
            test.Modules[1].InlineSerializedData = "<Data Note=\"a & b\" />";

            test.DuplicateModules();

            Assert.AreEqual(4, test.NumModules);
            CollectionAssert.AreEqual(new[] { "DM1COPY3", "DM2COPY4" }, test.Modules.Skip(2).Select(m => m.SerialNumber).ToArray());
            // Flat indexes 3 to 5 are the copies of channels 0 to 2 in order: the copy of channel
            // 0 is run.4.chn named Ch0COPY4.
            for (int copy = 3; copy < 6; copy++)
            {
                Channel channel = test.GetChannel(copy);
                Assert.AreEqual(Path.Combine(_folder, "run." + (copy + 1) + ".chn"), channel.FileName);
                Assert.AreEqual("Ch" + (copy - 3) + "COPY" + (copy + 1), channel.ChannelDescriptionString);
                CollectionAssert.AreEqual(File.ReadAllBytes(test.GetChannel(copy - 3).FileName), File.ReadAllBytes(channel.FileName));
                // The extra attributes pass to each copy; Channel.ISOCode reads ISOCODE01 though
                // the header field holds the padded ISO-CODE/01.
                Assert.AreEqual("ISOCODE01|True|2", channel.ISOCode + "|" + channel.UseEUScaler + "|" + channel.ScaleFactorEU);
            }
            // Setting T0 on the whole test reaches copied channels too: in run.6.chn the trigger
            // moves from 100 to 50.
            test.SetT0AtTime(-0.005);
            // The first channel attribute is the parent module's serial number, so the copy points
            // at its copied module.
            Assert.AreEqual("DM2COPY4", test.GetChannel(5).GetAllAttributes()[0]);
            Assert.AreEqual(50UL, Read(test.GetChannel(5).FileName).TriggerSampleNumbers[0]);

            XmlDocument document = new XmlDocument();
            document.LoadXml(test.Modules[3].ToXmlString());
            Module module = new Module(document.DocumentElement);
            Assert.AreEqual("DM2COPY4|10000|2", module.SerialNumber + "|" + module.SampleRateHz + "|" + module.NumberOfChannels);
            Assert.AreEqual("<Data Note=\"a & b\" />", module.InlineSerializedData);
            XmlNodeList channels = document.SelectNodes("/Module/Channels/AnalogInputChanel");
            Assert.AreEqual(2, channels.Count);
            // Rebuilds the second channel of the copied module, flat index 5, from its XML
            // element; the escaped Description must come back as plain text.
            Channel rebuilt = new Channel((XmlElement)channels[1], test.GetChannel(5).FileName, module);
            Assert.AreEqual("Ch2COPY6|S2COPY6|g|Belt & \"buckle\" <left>", rebuilt.ChannelDescriptionString + "|" + rebuilt.SerialNumber + "|" + rebuilt.Eu + "|" + rebuilt.Description);
        }

        [TestMethod]
        public void HeaderIsWrittenAsXmlAndSamplesAsBinary()
        {
            string chn = Path.Combine(_folder, "a.1.chn");
            short[] samples = { 1, -2, 300 };
            DtsFiles.WriteChn(chn, 4, samples, eu: "mm");
            ChannelHeader header = Read(chn);
            string xml = Path.Combine(_folder, "a.xml"), bin = Path.Combine(_folder, "a.bin");

            header.WriteXML(File.Create(xml), header);
            // The XML file gets the whole header; the binary file gets only a checksum and the
            // samples.
            header.WriteBin(bin, header);

            using (FileStream stream = File.OpenRead(xml))
                CollectionAssert.AreEqual(header.GetAllAttributes(), ((ChannelHeader)new XmlSerializer(typeof(ChannelHeader)).Deserialize(stream)).GetAllAttributes());
            byte[] written = File.ReadAllBytes(bin);
            // Four checksum bytes followed by three 16-bit samples, with no header fields.
            Assert.AreEqual(4 + 6, written.Length);
            // The checksum is computed over the file with its own four bytes set to zero.
            List<byte> zeroedChecksum = new byte[4].Concat(written.Skip(4)).ToList();
            Assert.AreEqual(new PrivateType(typeof(ChannelHeader)).InvokeStatic("GetCRCFromBytes", zeroedChecksum), BitConverter.ToUInt32(written, 0));
            CollectionAssert.AreEqual(samples, Enumerable.Range(0, 3).Select(i => BitConverter.ToInt16(written, 4 + 2 * i)).ToArray());
        }

        [TestMethod]
        public void LargestTriangleThreeBucketsKeepsEndsAndPeaks()
        {
            // 100 points, zero except one spike up at index 37 and one down at 71.
            List<Tuple<double, short>> data = Enumerable.Range(0, 100).Select(i => Tuple.Create((double)i, (short)(i == 37 ? 500 : i == 71 ? -400 : 0))).ToList();

            List<Tuple<double, short>> sampled = TestData.LargestTriangleThreeBuckets(data, 10).ToList();

            Assert.AreEqual(10, sampled.Count);
            Assert.AreSame(data[0], sampled[0]);
            Assert.AreSame(data[99], sampled[9]);
            CollectionAssert.Contains(sampled, data[37]);
            CollectionAssert.Contains(sampled, data[71]);
            CollectionAssert.AreEqual(sampled.OrderBy(p => p.Item1).ToList(), sampled);
            // Asking for as many points as the list holds returns the same list instance, not a
            // copy.
            Assert.AreSame(data, TestData.LargestTriangleThreeBuckets(data, 100));
        }

        [TestMethod]
        public void EnclosingPowerOfTwo()
        {
            // The smallest power of two not below the value: 2500 gives 4096, 4096 stays, 4097
            // gives 8192.
            CollectionAssert.AreEqual(new[] { 1, 4096, 4096, 8192 }, new[] { 1, 2500, 4096, 4097 }.Select(TestData.GetEnclosingPower2).ToArray());
        }
    }
}
