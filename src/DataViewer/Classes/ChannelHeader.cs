/*
 * Parses the binary header at the start of a channel data file in its version 1 or version 4
 * layout, exposes each header value as text keyed by the Fields enum, and patches selected values
 * back into the file. The stream constructor reads the magic key and version, then hands off to a
 * version-specific reader that fills the properties in file order. Edits go through SetAttribute
 * or SetTriggerSampleNumber, which update the property first and then overwrite the bytes on disk,
 * followed by a checksum rebuilt from all in-memory properties. WriteXML and WriteBin export the
 * header as XML, or the bytes from Offset onward with a fresh checksum.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DataViewer.Classes
{
    [Serializable()]
    public class ChannelHeader
    {
        /// <summary>
        /// Declaration order sets the order of the list from GetAllAttributes, because
        /// Enum.GetValues returns values sorted by their underlying numbers. Every value has a case
        /// in GetAttribute, while only some are handled by SetAttribute and HeaderPositionV4.
        /// </summary>
        public enum Fields
        {
            MagicKey,
            Version,
            Offset,
            NumberOfSamples,
            BitsPerSample,
            SampleSinage,
            SampleRate,
            NumberOfTriggers,
            TriggerSampleNumbers,
            PreTestZeroLevelADC,
            RemovedADC,
            Excitation,
            TriggerAdjustmentSamples,
            ZeroMvADC,
            OriginalOffsetADC,
            WindowAverageADC,
            PreTestDiagnosticsLevelADC,
            PreTestNoise,
            PostTestZeroLevelADC,
            PostTestDiagnosticsLevelADC,
            DataZeroLevelADC,
            ScaleFactorMv,
            ScaleFactorEU,
            EUFieldLength,
            EngineeringUnits,
            ISOCode,
        }

        public uint MagicKey { get; set; }
        public uint Version { get; set; }
        /// <summary>
        /// Not read from the header: it is taken from the FileStream the constructor receives, and
        /// is null for any other stream. WriteBin and ReplaceData open files by this path.
        /// </summary>
        public string FileNamePath { get; set; }
        public UInt64 Offset { get; set; }
        public UInt64 NumberOfSamples { get; set; }

        public uint BitsPerSample { get; set; }
        public uint SampleSignage { get; set; }
        public double SampleRate { get; set; }
        public UInt16 NumberOfTriggers { get; set; }
        /// <summary>
        /// Holds one element after either reader or SetTriggerSampleNumber runs, and stays null on
        /// an instance made with the parameterless constructor.
        /// </summary>
        public UInt64[] TriggerSampleNumbers { get; set; }
        public int PreTestZeroLevelADC { get; set; }
        public int RemovedADC { get; set; }
        public int PreTestDiagnosticsLevelADC { get; set; }
        public double PreTestNoise { get; set; }
        public int PostTestZeroLevelADC { get; set; }
        public int PostTestDiagnosticsLevelADC { get; set; }
        public int DataZeroLevelADC { get; set; }
        public double ScaleFactorMv { get; set; }
        public double ScaleFactorEU { get; set; }
        public Int16 EUFieldLength { get; set; }
        public string EngineeringUnits { get; set; }
        public double Excitation { get; set; }
        public int TriggerAdjustmentSamples { get; set; }
        public int ZeroMvADC { get; set; }
        public int WindowAverageADC { get; set; }
        public int OriginalOffsetADC { get; set; }
        public string ISOCode { get; set; }
        /// <summary>
        /// The checksum as stored in the file; the methods here compute a checksum from the
        /// properties but never compare it with this value.
        /// </summary>
        public uint CRC32 { get; set; }

        /// <summary>
        /// Formats one header value as text; doubles use the invariant culture, so the decimal
        /// separator is always a dot, and integers use the default ToString.
        /// </summary>
        public String GetAttribute(Fields field)
        {
            switch (field)
            { 
                case Fields.BitsPerSample:
                    return BitsPerSample.ToString();
                case Fields.MagicKey:
                    return MagicKey.ToString();
                case Fields.Version:
                    return Version.ToString();
                case Fields.Offset:
                    return Offset.ToString();
                case Fields.NumberOfSamples:
                    return NumberOfSamples.ToString();
                case Fields.SampleSinage:
                    return SampleSignage.ToString();
                case Fields.SampleRate:
                    return SampleRate.ToString(System.Globalization.CultureInfo.InvariantCulture);
                case Fields.NumberOfTriggers:
                    return NumberOfTriggers.ToString();
                case Fields.TriggerSampleNumbers:
                    // Only the first trigger is reported, and this throws NullReferenceException
                    // if the array was never set.
                    return TriggerSampleNumbers[0].ToString();
                case Fields.PreTestZeroLevelADC:
                    return PreTestZeroLevelADC.ToString();
                case Fields.RemovedADC:
                    return RemovedADC.ToString();
                case Fields.Excitation:
                    return Excitation.ToString(System.Globalization.CultureInfo.InvariantCulture);
                case Fields.TriggerAdjustmentSamples:
                    return TriggerAdjustmentSamples.ToString();
                case Fields.ZeroMvADC:
                    return ZeroMvADC.ToString();
                case Fields.OriginalOffsetADC:
                    return OriginalOffsetADC.ToString();
                case Fields.WindowAverageADC:
                    return WindowAverageADC.ToString();
                case Fields.PreTestDiagnosticsLevelADC:
                    return PreTestDiagnosticsLevelADC.ToString();
                case Fields.PreTestNoise:
                    return PreTestNoise.ToString(System.Globalization.CultureInfo.InvariantCulture);
                case Fields.PostTestZeroLevelADC:
                    return PostTestZeroLevelADC.ToString();
                case Fields.PostTestDiagnosticsLevelADC:
                    return PostTestDiagnosticsLevelADC.ToString();
                case Fields.DataZeroLevelADC:
                    return DataZeroLevelADC.ToString();
                case Fields.ScaleFactorMv:
                    return ScaleFactorMv.ToString(System.Globalization.CultureInfo.InvariantCulture);
                case Fields.ScaleFactorEU:
                    return ScaleFactorEU.ToString(System.Globalization.CultureInfo.InvariantCulture);
                case Fields.EUFieldLength:
                    return EUFieldLength.ToString();
                case Fields.EngineeringUnits:
                    // The text fields are returned as read, including any padding characters they
                    // carry.
                    return EngineeringUnits;
                case Fields.ISOCode:
                    return ISOCode;
                default:
                    // Reached only for a value outside the enum, such as (Fields)99, because every
                    // declared field has a case above.
                    throw new ArgumentOutOfRangeException("field", field, null);
            }
        }

        /// <summary>
        /// Builds one string per Fields value in enum order, so index 0 is MagicKey and index 25 is
        /// ISOCode. If GetAttribute throws for any field, the whole call throws.
        /// </summary>
        public List<String> GetAllAttributes()
        {
            var allFields = ((Fields[])Enum.GetValues(typeof(Fields))).ToArray();
            var result = allFields.Select(GetAttribute);
            return result.ToList();
        }

        /// <summary>
        /// XmlSerializer in WriteXML needs a public parameterless constructor. An instance made
        /// this way has no file path, and its arrays and strings are null.
        /// </summary>
        public ChannelHeader()
        {
        }

        /// <summary>
        /// The reader must wrap myStream, since seeking the stream is what positions the reader.
        /// After the two reads the stream stands at byte 8, where both version readers start.
        /// </summary>
        public ChannelHeader(Stream myStream, BinaryReader reader)
        {
            myStream.Seek(0, SeekOrigin.Begin);
            MagicKey = reader.ReadUInt32();
            Version = reader.ReadUInt32();
            var fs = myStream as FileStream;
            FileNamePath =  fs==null?null : fs.Name; 

            // Only versions 1 and 4 have layouts here; any other value stops construction with
            // NotSupportedException.
            switch (Version)
            {
                case 1:
                    ReadVer1(reader);
                    break;
                case 4:
                    ReadVer4(myStream, reader);
                    break;
                default:
                    throw new NotSupportedException(string.Format("Can not handle version {0} files", Version));
            }
        }

        /// <summary>
        /// Reads the version 1 layout from byte 8. With one trigger, the trigger slot starts at 42,
        /// the EU and ISO texts take a fixed 16 bytes each, and the checksum sits at 128.
        /// </summary>
        private void ReadVer1(BinaryReader reader)
        {
            Offset = reader.ReadUInt64();
            NumberOfSamples = reader.ReadUInt64();

            BitsPerSample = reader.ReadUInt32();

            SampleSignage = reader.ReadUInt32();

            SampleRate = reader.ReadDouble();

            NumberOfTriggers = reader.ReadUInt16();
            TriggerSampleNumbers = new ulong[1];
            for (ushort l = 0; l < NumberOfTriggers; l++)
            {
                TriggerSampleNumbers[0] = reader.ReadUInt64();
            }

            PreTestZeroLevelADC = reader.ReadInt32();

            PreTestDiagnosticsLevelADC = reader.ReadInt32();

            PreTestNoise = reader.ReadDouble();

            PostTestZeroLevelADC = reader.ReadInt32();

            PostTestDiagnosticsLevelADC = reader.ReadInt32();

            DataZeroLevelADC = reader.ReadInt32();

            ScaleFactorMv = reader.ReadDouble();

            ScaleFactorEU = reader.ReadDouble();

            EUFieldLength = reader.ReadInt16();
            // Reads exactly 16 bytes whatever EUFieldLength says, decoded as ASCII, so the string
            // keeps any trailing padding characters.
            EngineeringUnits = new string(Encoding.ASCII.GetChars(reader.ReadBytes(16)));
            // ReadChars consumes as many bytes as the reader's encoding needs for 16 characters;
            // the checksum offset 128 assumes one byte per character.
            ISOCode = new string(reader.ReadChars(16));
            CRC32 = reader.ReadUInt32();
        }

        
        /// <summary>
        /// Matches version 1 up to DataZeroLevelADC, except that RemovedADC comes after
        /// PreTestZeroLevelADC. The EU text then becomes variable-length, and five more fields
        /// follow it before the ISO text and checksum. Positions after the text shift with
        /// EUFieldLength, which HeaderPositionV4 and Version4CRCPosition account for.
        /// </summary>
        private void ReadVer4(Stream stream, BinaryReader reader)
        {
            // stream is used only for this check; all reading goes through reader.
            if (stream == null)
                throw new ArgumentNullException("stream");
            
            Offset = reader.ReadUInt64();
            NumberOfSamples = reader.ReadUInt64();

            BitsPerSample = reader.ReadUInt32();

            SampleSignage = reader.ReadUInt32();

            SampleRate = reader.ReadDouble();

            NumberOfTriggers = reader.ReadUInt16();
            TriggerSampleNumbers = new ulong[1];
            for (ushort l = 0; l < NumberOfTriggers; l++)
            {
                TriggerSampleNumbers[0] = reader.ReadUInt64();
            }

            PreTestZeroLevelADC = reader.ReadInt32();

            RemovedADC = reader.ReadInt32();

            PreTestDiagnosticsLevelADC = reader.ReadInt32();

            PreTestNoise = reader.ReadDouble();

            PostTestZeroLevelADC = reader.ReadInt32();

            PostTestDiagnosticsLevelADC = reader.ReadInt32();

            DataZeroLevelADC = reader.ReadInt32();

            ScaleFactorMv = reader.ReadDouble();

            ScaleFactorEU = reader.ReadDouble();

            EUFieldLength = reader.ReadInt16();
            // EUFieldLength counts one byte more than the text read here. With EUFieldLength 5,
            // four bytes are read and Excitation starts right after them; 1 gives an empty string.
            // A value of 0 makes the count -1, and ReadBytes throws ArgumentOutOfRangeException.
            var utf8Bytes = reader.ReadBytes(EUFieldLength - 1);
            EngineeringUnits = new string(Encoding.UTF8.GetString( utf8Bytes).ToCharArray());

            Excitation = reader.ReadDouble();

            TriggerAdjustmentSamples = reader.ReadInt32();

            ZeroMvADC = reader.ReadInt32();

            WindowAverageADC = reader.ReadInt32();

            OriginalOffsetADC = reader.ReadInt32();

            // As in version 1, Version4CRCPosition assumes these 16 characters took 16 bytes.
            ISOCode = new string(reader.ReadChars(16));

            CRC32 = reader.ReadUInt32();
        }


        /// <summary>
        /// Replaces the in-memory trigger before writing, so the recomputed checksum includes the
        /// new value; writer must write to the same stream that is seeked here. Offset 42 is the
        /// first trigger slot, right after NumberOfTriggers at 40. For a version other than 1 or 4,
        /// only the property changes.
        /// </summary>
        public void SetTriggerSampleNumber(ulong value, Stream stream, BinaryWriter writer)
        {
            TriggerSampleNumbers = new[] {value};

            // each version writes to different offsets in the data file
            if (Version == 1) //Version 1 or 2X
            {
                stream.Seek(42, SeekOrigin.Begin);
                writer.Write(value);
                // Version 1 checksum follows the 16-byte EU and ISO texts, whatever EUFieldLength
                // says: 96 + 16 + 16 = 128.
                stream.Seek(128, SeekOrigin.Begin);
                writer.Write(GetCRCV1());
            }
            else if (Version == 4) //Version 4X
            {                
                stream.Seek(42, SeekOrigin.Begin);
                writer.Write(value);
                // Version 4 checksum follows the variable EU text. For example, EUFieldLength 5
                // gives 140 + 4 = 144.
                stream.Seek(Version4CRCPosition(), SeekOrigin.Begin);
                writer.Write(GetCRCV4());
            }
        }

        /// <summary>
        /// GetCRCV1 and GetCRCV4 make the same call. The version-dependent fields are chosen inside
        /// CalculateCrc32 from the Version property, not by which method is called.
        /// </summary>
        public uint GetCRCV1()
        {
            return CalculateCrc32(false, false);
        }

        /// <summary>
        /// Rebuilds a byte image of the header from the properties, not from the file, and hashes
        /// it with GetCRCFromBytes; each value is added in its BitConverter form. The result fits
        /// in 16 bits. Any exception, such as from a null EngineeringUnits, ISOCode or
        /// TriggerSampleNumbers, is rethrown wrapped, with the cause as InnerException.
        /// </summary>
        private uint CalculateCrc32(bool stripEuPadding, bool bKeepEuLength)
        {
            try
            {
                List<byte> Data = new List<byte>();
                Data.AddRange(BitConverter.GetBytes(MagicKey));
                Data.AddRange(BitConverter.GetBytes(Version));
                Data.AddRange(BitConverter.GetBytes(Offset));
                Data.AddRange(BitConverter.GetBytes(NumberOfSamples));
                Data.AddRange(BitConverter.GetBytes(BitsPerSample));
                Data.AddRange(BitConverter.GetBytes(NumberOfSamples));
                Data.AddRange(BitConverter.GetBytes(SampleSignage));
                Data.AddRange(BitConverter.GetBytes(SampleRate));
                Data.AddRange(BitConverter.GetBytes(NumberOfTriggers));
                for (int ii = 0; ii < TriggerSampleNumbers.Length; ii++)
                    Data.AddRange(BitConverter.GetBytes(TriggerSampleNumbers[ii]));
                Data.AddRange(BitConverter.GetBytes(PreTestZeroLevelADC));
                // The checksum uses its own field order: for version 4, RemovedADC, Excitation,
                // TriggerAdjustmentSamples, ZeroMvADC, OriginalOffsetADC and WindowAverageADC all
                // follow PreTestZeroLevelADC here. Reordering these lines changes every checksum
                // written.
                if (Version >= 4)
                {
                    Data.AddRange(BitConverter.GetBytes(RemovedADC));
                }
                if (Version >= 4)
                {
                    Data.AddRange(BitConverter.GetBytes(Excitation));
                    Data.AddRange(BitConverter.GetBytes(TriggerAdjustmentSamples));
                    Data.AddRange(BitConverter.GetBytes(ZeroMvADC));
                    Data.AddRange(BitConverter.GetBytes(OriginalOffsetADC));
                }
                if (Version >= 4)
                {
                    Data.AddRange(BitConverter.GetBytes(WindowAverageADC));
                }
                Data.AddRange(BitConverter.GetBytes(PreTestDiagnosticsLevelADC));
                Data.AddRange(BitConverter.GetBytes(PreTestNoise));
                Data.AddRange(BitConverter.GetBytes(PostTestZeroLevelADC));
                Data.AddRange(BitConverter.GetBytes(PostTestDiagnosticsLevelADC));
                Data.AddRange(BitConverter.GetBytes(DataZeroLevelADC));
                Data.AddRange(BitConverter.GetBytes(ScaleFactorMv));
                Data.AddRange(BitConverter.GetBytes(ScaleFactorEU));
                // The stored length is kept only when it exceeds the text length plus one.
                // Example: "mV" with EUFieldLength 3 gives 3 > 3, which is false, so the length is
                // recomputed below; with EUFieldLength 9 it is kept.
                bool keepLength = (EUFieldLength > EngineeringUnits.Length + 1);
                if (bKeepEuLength)
                {
                    keepLength = true;
                }
                // calculate the crc up to the EU field padding
                char[] EU = EngineeringUnits.Trim().ToCharArray();
                // With stripEuPadding false, as both current callers pass it, a trimmed text of
                // odd length gets one space added, so "g" becomes "g ".
                if (!stripEuPadding)
                {
                    if ((EU.Length % 2) != 0) EU = (new string(EU) + ' ').ToCharArray();  // must even number to be alligned at 16-bit segmentation
                }
                var TempEUArray = System.Text.Encoding.UTF8.GetBytes(EU);
                // The recomputed length is the UTF-8 byte count plus one: "g " gives 2 + 1 = 3,
                // and "mV" also gives 3. Convert.ToUInt16 throws OverflowException for a negative
                // stored length, and the catch wraps it.
                ushort EUFieldLength2 = (keepLength) ? Convert.ToUInt16(EUFieldLength) : (ushort)(TempEUArray.Length + 1);
                Data.AddRange(BitConverter.GetBytes(EUFieldLength2));
                // Each char goes in as its two UTF-16 bytes, while the length above counts UTF-8
                // bytes; the 16 ISO characters below add 32 bytes.
                for (int ii = 0; ii < EU.Length; ii++) Data.AddRange(BitConverter.GetBytes(EU[ii]));
                for (int ii = 0; ii < ISOCode.Length; ii++) Data.AddRange(BitConverter.GetBytes(ISOCode[ii]));

                return (GetCRCFromBytes(Data));
            }
            catch (Exception exc)
            {
                throw new Exception("encountered problem calculating CRC 32", exc);
            }
        }

        /// <summary>
        /// Folds the list two bytes at a time into a 16-bit running value seeded with 0xFFFF. The
        /// final ushort is returned widened to uint, so its top 16 bits are always zero.
        /// </summary>
        private static uint GetCRCFromBytes(List<byte> data)
        {
            // Pads an odd count with one zero so that BitConverter.ToInt16 always has two bytes at
            // the last index; the zero is appended to the caller's list itself.
            if ((data.Count % 2) > 0) data.Add(0);  // to keep the loop below from hitting its own limits
            byte[] bytes = data.ToArray();

            ushort crc = 0xFFFF;
            for (int ii = 0; ii < data.Count; ii += 2)
                crc = Math_DoCRC16Step((ushort)BitConverter.ToInt16(bytes, ii), crc);
            return crc;
        }

        /// <summary>
        /// One byte-wise 16-bit CRC step: only the low byte of cdata, XORed with the low byte of
        /// current_crc, takes part. The table holds the parity of each 4-bit value, so XORing the
        /// entries for both nibbles gives the byte's parity. Example: cdata 0x03 with current_crc
        /// 0x0000 gives byte 0x03 and parity 0, so no 0xC001; 0x03 &lt;&lt; 6 = 0x00C0 and 0x0180
        /// are XORed in, giving 0x0140.
        /// </summary>
        public static ushort Math_DoCRC16Step(ushort cdata, ushort current_crc)
        {
            short[] crc_table = new short[] { 
                0,1,1,0,		// 0x0 - 0x3
                1,0,0,1,		// 0x4 - 0x7
                1,0,0,1,		// 0x8 - 0xB
                0,1,1,0		// 0xC - 0xF
            };
            cdata = (ushort)((cdata ^ (current_crc & 0xff)) & 0xff);
            current_crc >>= 8;

            /* Compute checksum of lower four bits of cdata. */
            if ((crc_table[cdata & 0xF] ^ crc_table[cdata >> 4]) != 0)
                current_crc ^= 0xc001;
            cdata = (ushort)(cdata << 6);
            current_crc ^= cdata;
            cdata = (ushort)(cdata << 1);
            current_crc ^= cdata;
            return current_crc;
        }

        /// <summary>
        /// ReplaceData and SetTriggerSampleNumber call this for version 4 files.
        /// </summary>
        public uint GetCRCV4()
        {
            return CalculateCrc32(false, false);
        }

        /// <summary>
        /// Serializes ch rather than this. XmlSerializer writes the public read-write properties,
        /// and the file is closed afterwards, so the caller's stream can't be reused.
        /// </summary>
        public void WriteXML(FileStream file, ChannelHeader ch)
        {
            
            System.Xml.Serialization.XmlSerializer xw = new System.Xml.Serialization.XmlSerializer(typeof(ChannelHeader));
            xw.Serialize(file, ch);
            file.Close();
        }

        /// <summary>
        /// Writes a 4-byte checksum followed by the data from ch.Offset to the end of the source
        /// file. The checksum is computed over the buffer once the data is copied in, its own four
        /// bytes still zero.
        /// </summary>
        public void WriteBin(string file, ChannelHeader ch)
        {
            // Reads the whole source file into memory, so FileNamePath must be set and the header
            // must have come from a FileStream. Example: a 1000-byte file with Offset 132 gives
            // 872 bytes, 4 for the checksum and 868 of data. An Offset beyond the file length
            // makes the size or copy length negative, and the call throws.
            var data = File.ReadAllBytes(ch.FileNamePath);
            var newFileAsBytes = new byte[data.Length - (int) ch.Offset + 4];
            Array.Copy(data, (int) ch.Offset, newFileAsBytes, 4, newFileAsBytes.Length - 4);
            var crc = GetCRCFromBytes(newFileAsBytes.ToList());
            // The checksum is stored in BitConverter's byte order over the four zero bytes that
            // were hashed; its upper two bytes are zero.
            Array.Copy(BitConverter.GetBytes(crc), 0, newFileAsBytes, 0, 4);
            File.WriteAllBytes(file, newFileAsBytes);
        }

        /// <summary>
        /// Sets a property from a string, then patches its bytes in the file through ReplaceData.
        /// The property must change first, because ReplaceData recomputes the checksum from the
        /// properties. value must be a string or the cast throws InvalidCastException. Doubles are
        /// parsed with the current culture, while GetAttribute formats with the invariant one.
        /// Fields without a case, such as ScaleFactorEU, are ignored, and for version 1 files only
        /// the property changes.
        /// </summary>
        public void SetAttribute(Fields channelHeaderAttribute, object value)
        {
            switch (channelHeaderAttribute)
            {
                case Fields.PreTestZeroLevelADC:
                    PreTestZeroLevelADC = int.Parse((string)value);
                    ReplaceData(channelHeaderAttribute, BitConverter.GetBytes(PreTestZeroLevelADC));
                    break;
                case Fields.RemovedADC:
                    RemovedADC = int.Parse((string)value);
                    ReplaceData(channelHeaderAttribute, BitConverter.GetBytes(RemovedADC));
                    break;
                case Fields.PreTestDiagnosticsLevelADC:
                    PreTestDiagnosticsLevelADC = int.Parse((string)value);
                    ReplaceData(channelHeaderAttribute, BitConverter.GetBytes(PreTestDiagnosticsLevelADC));
                    break;
                case Fields.PreTestNoise:
                    PreTestNoise = double.Parse((string)value);
                    ReplaceData(channelHeaderAttribute, BitConverter.GetBytes(PreTestNoise));
                    break;
                case Fields.PostTestZeroLevelADC:
                    PostTestZeroLevelADC = int.Parse((string)value);
                    ReplaceData(channelHeaderAttribute, BitConverter.GetBytes(PostTestZeroLevelADC));
                    break;
                case Fields.PostTestDiagnosticsLevelADC:
                    PostTestDiagnosticsLevelADC = int.Parse((string)value);
                    ReplaceData(channelHeaderAttribute, BitConverter.GetBytes(PostTestDiagnosticsLevelADC));
                    break;
                case Fields.DataZeroLevelADC:
                    DataZeroLevelADC = int.Parse((string)value);
                    ReplaceData(channelHeaderAttribute, BitConverter.GetBytes(DataZeroLevelADC));
                    break;
                case Fields.ScaleFactorMv:
                    ScaleFactorMv = double.Parse((string)value);
                    ReplaceData(channelHeaderAttribute, BitConverter.GetBytes(ScaleFactorMv));
                    break;
                case Fields.ZeroMvADC:
                    ZeroMvADC = int.Parse((string)value);
                    ReplaceData(channelHeaderAttribute, BitConverter.GetBytes(ZeroMvADC));
                    break;
                case Fields.Excitation:
                    Excitation = double.Parse((string)value);
                    ReplaceData(channelHeaderAttribute, BitConverter.GetBytes(Excitation));
                    break;
                case Fields.NumberOfSamples:
                    NumberOfSamples = UInt64.Parse((string)value);
                    ReplaceData(channelHeaderAttribute, BitConverter.GetBytes(NumberOfSamples));
                    break;
            }
        }

        /// <summary>
        /// Gives byte offsets of editable version 4 fields, counting from MagicKey at 0 with one
        /// trigger at 42; -1 means not editable. Fields before the EU text have fixed places, e.g.
        /// ScaleFactorMv at 82 after DataZeroLevelADC at 78. Later fields shift by EUFieldLength -
        /// 1: with EUFieldLength 5 the text spans 100 to 103, Excitation sits at 104 and ZeroMvADC
        /// at 116.
        /// </summary>
        public long HeaderPositionV4(Fields f)
        {
            if(Version!=4)return -1;
            switch (f)
            {
                case Fields.PreTestZeroLevelADC:
                    return 50;
                case Fields.RemovedADC:
                    return 54;
                case Fields.PreTestDiagnosticsLevelADC:
                    return 58;
                case Fields.PreTestNoise:
                    return 62;
                case Fields.PostTestZeroLevelADC:
                    return 70;
                case Fields.PostTestDiagnosticsLevelADC:
                    return 74;
                case Fields.DataZeroLevelADC:
                    return 78;
                case Fields.ScaleFactorMv:
                    return 82;
                case Fields.Excitation:
                    return 100 + Convert.ToInt64(EUFieldLength - 1);
                case Fields.ZeroMvADC:
                    return 112 + Convert.ToInt64(EUFieldLength - 1);
                case Fields.NumberOfSamples:
                    return 16;
            }
                return -1;
        }

        /// <summary>
        /// After ZeroMvADC come WindowAverageADC, OriginalOffsetADC and 16 ISO bytes, so 112 + 4 +
        /// 4 + 4 + 16 = 140 before the EU shift.
        /// </summary>
        long Version4CRCPosition()
        {
            return 140 + Convert.ToInt64(EUFieldLength - 1); 
        }

        /// <summary>
        /// Writes raw bytes at a field's offset and refreshes the checksum, for version 4 files
        /// only; other versions or unlisted fields return without touching the disk. data must
        /// already have the field's on-disk size and byte order, as SetAttribute supplies through
        /// BitConverter.
        /// </summary>
        public void ReplaceData(Fields f, byte[] data)
        {
            if(Version!=4 || HeaderPositionV4(f) <0)
            {
                return;
            }
            // The .bak copy is made only on the first edit. Later edits leave it alone, so it
            // keeps the file as it was before any change made through this method.
            if (!File.Exists(FileNamePath + ".bak"))
            {
                File.Copy(FileNamePath, FileNamePath + ".bak");
            }
            

                // File.Open here asks for read-write access with no sharing, so it fails while
                // another handle has the file open.
                using (Stream stream = File.Open(FileNamePath, System.IO.FileMode.Open))
                {
                    stream.Position = HeaderPositionV4(f);
                    stream.Write(data, 0, data.Length);
                    stream.Position = Version4CRCPosition();
                    // The checksum is written after the field, as four bytes in BitConverter order
                    // at the position derived from EUFieldLength.
                    stream.Write(BitConverter.GetBytes(GetCRCV4()), 0, BitConverter.GetBytes(GetCRCV4()).Length);
                }

            

        }
    }
}
