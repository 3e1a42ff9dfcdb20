/*
 * Turns one XML element plus its binary channel file into a channel object whose attributes are
 * change-notifying properties, and can write most of them back out as an XML element. The XML
 * constructor reads the attributes, then opens the channel file to parse a ChannelHeader and
 * derive ISOCode. The copy constructor duplicates another channel's file under a new numbered name
 * and adds a COPY suffix to the description and serial number. SetT0AtTime saves the file's header
 * bytes to a .cbk backup the first time it runs, then rewrites the trigger sample number in place;
 * RestoreOriginal writes that backup back over the start of the file. GetAttribute,
 * GetAllAttributes and SetAttribute reach the properties by Fields value, the last through
 * reflection on matching property names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;
using System.Xml;
/// <summary>
///     A collection of classes to organize channel declarations.
/// </summary>
namespace DataViewer.Classes
{
    /// <summary>
    ///     Single instance of a channel and its attributes.
    /// </summary>
    public class Channel : INotifyPropertyChanged
    {
        /// <summary>
        /// Empty until a constructor assigns the channel file path; every file operation below
        /// opens whatever path this holds.
        /// </summary>
        private string _fileName = "";
        /// <summary>
        /// Initializes a new instance of the <see cref="Channel"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="file">The file.</param>
        /// <param name="parentModule">The parent module.</param>
        public Channel(XmlElement node, string file, Module parentModule)
        {
            // Both constructors set this and no setter exists, so the parent stays fixed for the
            // object's life; GetAttribute reads the parent's serial number through it.
            _parentModule = parentModule;
            // Must be assigned before the header read at the end of this constructor, which opens
            // this path.
            FileName = file;
            //Set the parameters from the XmlNode
            AbsoluteDisplayOrder = node.GetAttribute("AbsoluteDisplayOrder");
            ChannelType = node.GetAttribute("ChannelType");
            Number = node.GetAttribute("Number");
            Start = node.GetAttribute("Start");
            Bridge = node.GetAttribute("Bridge");
            BridgeResistanceOhms = node.GetAttribute("BridgeResistanceOhms");
            ChannelDescriptionString = node.GetAttribute("ChannelDescriptionString");
            ChannelName2 = node.GetAttribute("ChannelName2");
            Description = node.GetAttribute("Description");
            DesiredRange = node.GetAttribute("DesiredRange");
            Sensitivity = node.GetAttribute("Sensitivity");
            SoftwareFilter = node.GetAttribute("SoftwareFilter");
            ProportionalToExcitation = node.GetAttribute("ProportionalToExcitation");
            IsInverted = node.GetAttribute("IsInverted");
            IsSubsampled = node.GetAttribute("IsSubsampled");
            LastCalibrationDate = node.GetAttribute("LastCalibrationDate");
            SensorID = node.GetAttribute("SensorID");
            OffsetToleranceLowMv = node.GetAttribute("OffsetToleranceLowMv");
            OffsetToleranceHighMv = node.GetAttribute("OffsetToleranceHighMv");
            ExcitationVoltage = node.GetAttribute("ExcitationVoltage");
            Eu = node.GetAttribute("Eu");
            SerialNumber = node.GetAttribute("SerialNumber");
            CalSignalEnabled = node.GetAttribute("CalSignalEnabled");
            ShuntEnabled = node.GetAttribute("ShuntEnabled");
            RemoveOffset = node.GetAttribute("RemoveOffset");
            ZeroMethod = node.GetAttribute("ZeroMethod");
            ZeroAverageWindowBegin = node.GetAttribute("ZeroAverageWindowBegin");
            ZeroAverageWindowEnd = node.GetAttribute("ZeroAverageWindowEnd");
            InitialEu = node.GetAttribute("InitialEu");
            UnsubsampledSampleRateHz = node.GetAttribute("UnsubsampledSampleRateHz");
            MeasuredShuntDeflectionMv = node.GetAttribute("MeasuredShuntDeflectionMv");
            TargetShuntDeflectionMv = node.GetAttribute("TargetShuntDeflectionMv");
            MeasuredExcitationVoltage = node.GetAttribute("MeasuredExcitationVoltage");
            FactoryExcitationVoltage = node.GetAttribute("FactoryExcitationVoltage");
            var useEuScaler = node.GetAttribute("UseEUScaler");
            if (!string.IsNullOrEmpty(useEuScaler))
            {
                // bool.Parse accepts "True" or "False" in any letter case and throws
                // FormatException on other text, failing the constructor; a missing attribute
                // leaves the flag false.
                UseEUScaler = bool.Parse(useEuScaler);
            }
            var scaleFactorEu = node.GetAttribute("ScaleFactorEU");
            // A missing ScaleFactorEU attribute leaves the value at 0. The file writes a dotted
            // decimal whatever the machine's culture.
            if (!string.IsNullOrEmpty(scaleFactorEu))
            {
                ScaleFactorEU = double.Parse(scaleFactorEu, System.Globalization.CultureInfo.InvariantCulture);
            }
            // The channel file must exist and be readable or the constructor throws, even though
            // every XML attribute has already been assigned.
            using (Stream stream = File.OpenRead(FileName))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                ChannelHeader = new ChannelHeader(stream, reader);
                // ISOCode comes from the binary header, not from the XML, and is filtered so that
                // only letters, digits and '?' remain.
                ISOCode = RemoveSpecialCharacters(ChannelHeader.ISOCode);
            }
        }
        /// <summary>
        /// Restores the original.
        /// </summary>
        public void RestoreOriginal()
        {
            //Get the file name of the backup file to be copied to the channel file.
            var backupFileName = FileName.Replace(".chn", ".cbk");
            // No backup exists until SetT0AtTime has run once, so in that case there is nothing to
            // restore and the file is left untouched.
            if (!File.Exists(backupFileName)) return;
            //Copy just the header data of the backup file to overwrite the original header data
            var backupFileBytes = File.ReadAllBytes(backupFileName);
            // OpenWrite does not truncate, so only the first backup-length bytes are overwritten
            // and everything after the saved header region stays as it is.
            using (Stream stream = File.OpenWrite(FileName))
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                // Writing starts at byte 0, the same place SetT0AtTime copied the header bytes
                // from.
                writer.Seek(0, SeekOrigin.Begin);
                writer.Write(backupFileBytes);
            }

        }
        /// <summary>
        /// Removes the special characters.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <returns></returns>
        public static string RemoveSpecialCharacters(string str)
        {
            //Build a string from the input string that is missing any non-alphanumeric characters.
            //This is required because this title is sometimes declared in the header.
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                // Only ASCII digits, ASCII letters and '?' survive; e.g. "11HE-AD 0?" becomes
                // "11HEAD0?", and accented letters are dropped as well.
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '?')
                {
                    sb.Append(c);
                }
            }
            // An input containing no allowed character gives an empty string; a null input throws
            // when the loop enumerates it.
            return sb.ToString();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Channel"/> class. Used for when channel is copies.
        /// </summary>
        /// <param name="c">The channel.</param>
        /// <param name="fileNumber">The file number.</param>
        /// <param name="parentModule">The module the copy is added to.</param>
        public Channel(Channel c, int fileNumber, Module parentModule)
        {
            // The copy belongs to the module passed in, not to the source channel's module.
            _parentModule = parentModule;
            var fileTokens = c.FileName.Split('.');
            // The token before the extension must be an integer: int.Parse throws FormatException
            // otherwise, and a name with no dot throws IndexOutOfRangeException, both before any
            // file is created.
            var numPlace = int.Parse(fileTokens[fileTokens.Length - 2]);

            var builder = new StringBuilder();
            // Rebuilds the path with only the second-to-last dot-separated token replaced. E.g.
            // "C:\run.1\data.003.chn" with fileNumber 5 splits into "C:\run", "1\data", "003",
            // "chn" and becomes "C:\run.1\data.5.chn"; the number is written without padding, so
            // leading zeros are lost.
            for (var x = 0; x < fileTokens.Length; x++)
            {
                // A dot goes before every token but the first, restoring each separator that Split
                // removed.
                if (x > 0)
                {
                    builder.Append(".");
                }
                if (x == fileTokens.Length - 2)
                {
                    builder.Append(fileNumber);
                }
                else
                {
                    builder.Append(fileTokens[x]);
                }
            }

            FileName = builder.ToString();
            // File.Copy without the overwrite flag throws IOException if the target already
            // exists, so the fileNumber must not already be in use for this name.
            File.Copy(c.FileName, FileName);
            // The header is parsed from the new copy, whose bytes are at this point identical to
            // the source file.
            using (Stream stream = File.OpenRead(FileName))
                ChannelHeader = new ChannelHeader(stream, new BinaryReader(stream));

            // AbsoluteDisplayOrder is the one XML-read string property not assigned in this
            // constructor, so it is null on a copy.
            ChannelType = c.ChannelType;
            Number = c.Number;
            Start = c.Start;
            Bridge = c.Bridge;
            BridgeResistanceOhms = c.BridgeResistanceOhms;
            ChannelDescriptionString = c.ChannelDescriptionString;
            // Text from the first "COPY" onward is replaced: with fileNumber 5, "HeadCOPY2"
            // becomes "HeadCOPY5" and "COPY A COPY2" becomes "COPY5"; without "COPY" the suffix is
            // appended, so "Head" becomes "HeadCOPY5".
            if (ChannelDescriptionString.Contains("COPY"))
            {
                fileTokens = ChannelDescriptionString.Split(new[] { "COPY" }, StringSplitOptions.None);
                ChannelDescriptionString = $"{fileTokens[0]}COPY{fileNumber}";
            }
            else
            {
                ChannelDescriptionString = $"{ChannelDescriptionString}COPY{fileNumber}";
            }
            ChannelName2 = c.ChannelName2;
            Description = c.Description;
            DesiredRange = c.DesiredRange;
            Sensitivity = c.Sensitivity;
            SoftwareFilter = c.SoftwareFilter;
            ProportionalToExcitation = c.ProportionalToExcitation;
            IsInverted = c.IsInverted;
            IsSubsampled = c.IsSubsampled;
            LastCalibrationDate = c.LastCalibrationDate;
            SensorID = c.SensorID;
            OffsetToleranceLowMv = c.OffsetToleranceLowMv;
            OffsetToleranceHighMv = c.OffsetToleranceHighMv;
            ExcitationVoltage = c.ExcitationVoltage;
            Eu = c.Eu;
            SerialNumber = c.SerialNumber;
            // The serial number gets the same suffix handling as the description, whatever follows
            // the last "COPY".
            if (SerialNumber.Contains("COPY"))
            {
                // Only the part before the first "COPY" is kept; e.g. "SN12COPY3" with fileNumber
                // 7 becomes "SN12COPY7".
                fileTokens = SerialNumber.Split(new[] { "COPY" }, StringSplitOptions.None);
                SerialNumber = $"{fileTokens[0]}COPY{fileNumber}";
            }
            else
            {
                SerialNumber = $"{SerialNumber}COPY{fileNumber}";
            }
            CalSignalEnabled = c.CalSignalEnabled;
            ShuntEnabled = c.ShuntEnabled;
            RemoveOffset = c.RemoveOffset;
            ZeroMethod = c.ZeroMethod;
            ZeroAverageWindowBegin = c.ZeroAverageWindowBegin;
            ZeroAverageWindowEnd = c.ZeroAverageWindowEnd;
            InitialEu = c.InitialEu;
            UnsubsampledSampleRateHz = c.UnsubsampledSampleRateHz;
            // Reads the source's backing field directly, which holds the same value as its
            // property.
            MeasuredShuntDeflectionMv = c._measuredShuntDeflectionMv;
            TargetShuntDeflectionMv = c.TargetShuntDeflectionMv;
            MeasuredExcitationVoltage = c.MeasuredExcitationVoltage;
            FactoryExcitationVoltage = c.FactoryExcitationVoltage;
            // Taken from the source rather than derived again from the copied header.
            ISOCode = c.ISOCode;
            UseEUScaler = c.UseEUScaler;
            ScaleFactorEU = c.ScaleFactorEU;
        }
        /// <summary>
        /// To the channel information xml string.
        /// </summary>
        /// <returns></returns>
        public string ToXmlString()
        {
            // The copy-specific fields are written as they are now stored, escaped for XML.
            // AbsoluteDisplayOrder, ISOCode, UseEUScaler and ScaleFactorEU do not appear in this
            // element.
            return
                $@"<AnalogInputChanel ChannelType=""{SecurityElement.Escape(ChannelType)}"" Number=""{SecurityElement.Escape(Number)}"" Start=""{SecurityElement.Escape(Start)}"" Bridge=""{SecurityElement.Escape(Bridge)}"" BridgeResistanceOhms=""{SecurityElement.Escape(BridgeResistanceOhms)}"" ChannelDescriptionString=""{SecurityElement.Escape(ChannelDescriptionString)}"" ChannelName2=""{SecurityElement.Escape(ChannelName2)}"" Description =""{SecurityElement.Escape(Description)}"" DesiredRange=""{SecurityElement.Escape(DesiredRange)}"" Sensitivity=""{SecurityElement.Escape(Sensitivity)}"" SoftwareFilter=""{SecurityElement.Escape(SoftwareFilter)}"" ProportionalToExcitation=""{SecurityElement.Escape(ProportionalToExcitation)}"" IsInverted=""{SecurityElement.Escape(IsInverted)}"" IsSubsampled=""{SecurityElement.Escape(IsSubsampled)}"" LastCalibrationDate=""{SecurityElement.Escape(LastCalibrationDate)}"" SensorID=""{SecurityElement.Escape(SensorID)}"" OffsetToleranceLowMv=""{SecurityElement.Escape(OffsetToleranceLowMv)}"" OffsetToleranceHighMv=""{SecurityElement.Escape(OffsetToleranceHighMv)}"" ExcitationVoltage=""{SecurityElement.Escape(ExcitationVoltage)}"" Eu=""{SecurityElement.Escape(Eu)}"" SerialNumber=""{SecurityElement.Escape(SerialNumber)}"" CalSignalEnabled=""{SecurityElement.Escape(CalSignalEnabled)}"" ShuntEnabled=""{SecurityElement.Escape(ShuntEnabled)}"" RemoveOffset=""{SecurityElement.Escape(RemoveOffset)}"" ZeroMethod=""{SecurityElement.Escape(ZeroMethod)}"" ZeroAverageWindowBegin=""{SecurityElement.Escape(ZeroAverageWindowBegin)}"" ZeroAverageWindowEnd=""{SecurityElement.Escape(ZeroAverageWindowEnd)}"" InitialEu=""{SecurityElement.Escape(InitialEu)}"" UnsubsampledSampleRateHz=""{SecurityElement.Escape(UnsubsampledSampleRateHz)}"" MeasuredShuntDeflectionMv=""{SecurityElement.Escape(_measuredShuntDeflectionMv)}"" TargetShuntDeflectionMv=""{SecurityElement.Escape(TargetShuntDeflectionMv)}"" MeasuredExcitationVoltage=""{SecurityElement.Escape(MeasuredExcitationVoltage)}"" FactoryExcitationVoltage=""{SecurityElement.Escape(FactoryExcitationVoltage)}"" />";
        }
        /// <summary>
        /// Sets the t0 at time.
        /// </summary>
        /// <param name="t0">The t0.</param>
        public void SetT0AtTime(double t0)
        {
            // Uses the same .chn to .cbk naming as RestoreOriginal, so the two methods share one
            // backup file.
            var backupFileName = FileName.Replace(".chn", ".cbk");
            byte[] backupFileBytes = null;
            using (var stream = File.OpenRead(FileName))
            using (var reader = new BinaryReader(stream))
            {
                // The backup is made only when none exists, so it keeps the header from before the
                // first shift; RestoreOriginal then returns to that first state, not to the state
                // before the latest call.
                if (!File.Exists(backupFileName))
                {
                    stream.Seek(0, SeekOrigin.Begin);
                    // Reads the first ChannelHeader.Offset bytes, the span that RestoreOriginal
                    // later writes back; Convert.ToInt32 throws OverflowException for an offset
                    // beyond Int32 range.
                    backupFileBytes = reader.ReadBytes(Convert.ToInt32(ChannelHeader.Offset));
                }
            }
            // Stays null when a backup already existed, so an existing backup is never
            // overwritten.
            if (backupFileBytes != null)
            {
                File.WriteAllBytes(backupFileName, backupFileBytes);
            }
            // Turns t0 into an absolute sample index measured from the first trigger sample. E.g.
            // t0 = -0.01 with a sample rate of 10000 and a trigger sample of 500 gives -100 + 500
            // = 400.
            var sampleNumber = t0 * ChannelHeader.SampleRate + Convert.ToDouble(ChannelHeader.TriggerSampleNumbers[0]);
            // Indexes before the first sample are clamped to 0, because Convert.ToUInt64 throws on
            // a negative value; with t0 = -0.1 the same header gives -500, which is stored as 0.
            if (sampleNumber < 0)
            {
                sampleNumber = 0;
            }
            // OpenWrite keeps the file's length and content apart from whatever
            // SetTriggerSampleNumber writes.
            using (var stream = File.OpenWrite(FileName))
            using (var writer = new BinaryWriter(stream))
            {
                // Convert.ToUInt64 rounds a fractional index to the nearest integer, with ties
                // going to even: 400.5 becomes 400 and 401.5 becomes 402.
                ChannelHeader.SetTriggerSampleNumber(Convert.ToUInt64(sampleNumber), stream, writer);
            }
        }


        /// <summary>
        /// Backing stores for the properties below; all hold raw attribute text except _useEUScaler
        /// and _scaleFactorEU, which are parsed values.
        /// </summary>
        private string _channelType;
        private string _number;
        private string _start;
        private string _bridge;
        private string _bridgeResistanceOhms;
        private string _channelDescriptionString;
        private string _absoluteDisplayOrder;
        private string _channelName2;
        private string _isoCode;
        private string _description;
        private string _desiredRange;
        private string _sensitivity;
        private string _softwareFilter;
        private string _proportionalToExcitation;
        private string _isInverted;
        private string _isSubSampled;
        private string _lastCalibrationDate;
        private string _sensorId;
        private string _offsetToleranceLowMv;
        private string _offsetToleranceHighMv;
        private string _excitationVoltage;
        private string _eu;
        private string _serialNumber;
        private string _calSignalEnabled;
        private string _shuntEnabled;
        private string _removeOffset;
        private string _zeroMethod;
        private string _zeroAverageWindowBegin;
        private string _zeroAverageWindowEnd;
        private string _initialEU;
        private string _unsubsampledSampleRateHz;
        private string _measuredShuntDeflectionMv;
        private string _targetShuntDeflectionMv;
        private string _measuredExcitationVoltage;
        private string _factoryExcitationVoltage;
        private bool _useEUScaler;
        private double _scaleFactorEU;
        /// <summary>
        /// No setter exposes this field; only the two constructors assign it.
        /// </summary>
        private Module _parentModule;

        #region Properties

        /// <summary>
        /// Raised by SetProperty, carrying the property's name, whenever a property's stored value
        /// actually changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns false and raises nothing when the new value equals the stored one (strings
        /// compare by value), so assigning the same text twice notifies only once; CallerMemberName
        /// supplies the calling property's name.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(storage, value)) return false;
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }
        protected void OnPropertyChanged(string propertyName = null)
        {
            // Copying the delegate to a local means a handler removed on another thread between
            // the null check and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Each property below wraps its backing field through SetProperty, so setting a new value
        /// raises PropertyChanged under that property's name.
        /// </summary>
        public string ChannelType
        {
            get { return _channelType; }
            set { SetProperty(ref _channelType, value); }
        }

        public string Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value); }
        }

        public string Start
        {
            get { return _start; }
            set { SetProperty(ref _start, value); }
        }

        public string Bridge
        {
            get { return _bridge; }
            set { SetProperty(ref _bridge, value); }
        }

        public string BridgeResistanceOhms
        {
            get { return _bridgeResistanceOhms; }
            set { SetProperty(ref _bridgeResistanceOhms, value); }
        }

        public string ChannelDescriptionString
        {
            get { return _channelDescriptionString; }
            set { SetProperty(ref _channelDescriptionString, value); }
        }

        public string AbsoluteDisplayOrder
        {
            get { return _absoluteDisplayOrder; }
            set { SetProperty(ref _absoluteDisplayOrder, value); }
        }

        public string ChannelName2
        {
            get { return _channelName2; }
            set { SetProperty(ref _channelName2, value); }
        }

        public string ISOCode
        {
            get { return _isoCode; }
            set { SetProperty(ref _isoCode, value); }
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        public string DesiredRange
        {
            get { return _desiredRange; }
            set { SetProperty(ref _desiredRange, value); }
        }

        public string Sensitivity
        {
            get { return _sensitivity; }
            set { SetProperty(ref _sensitivity, value); }
        }

        public string SoftwareFilter
        {
            get { return _softwareFilter; }
            set { SetProperty(ref _softwareFilter, value); }
        }

        public string ProportionalToExcitation
        {
            get { return _proportionalToExcitation; }
            set { SetProperty(ref _proportionalToExcitation, value); }
        }

        public string IsInverted
        {
            get { return _isInverted; }
            set { SetProperty(ref _isInverted, value); }
        }

        public string IsSubsampled
        {
            get { return _isSubSampled; }
            set { SetProperty(ref _isSubSampled, value); }
        }

        public string LastCalibrationDate
        {
            get { return _lastCalibrationDate; }
            set { SetProperty(ref _lastCalibrationDate, value); }
        }

        public string SensorID
        {
            get { return _sensorId; }
            set { SetProperty(ref _sensorId, value); }
        }

        public string OffsetToleranceLowMv
        {
            get { return _offsetToleranceLowMv; }
            set { SetProperty(ref _offsetToleranceLowMv, value); }
        }

        public string OffsetToleranceHighMv
        {
            get { return _offsetToleranceHighMv; }
            set { SetProperty(ref _offsetToleranceHighMv, value); }
        }

        public string ExcitationVoltage
        {
            get { return _excitationVoltage; }
            set { SetProperty(ref _excitationVoltage, value); }
        }

        public string Eu
        {
            get { return _eu; }
            set { SetProperty(ref _eu, value); }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            set { SetProperty(ref _serialNumber, value); }
        }

        public string CalSignalEnabled
        {
            get { return _calSignalEnabled; }
            set { SetProperty(ref _calSignalEnabled, value); }
        }

        public string ShuntEnabled
        {
            get { return _shuntEnabled; }
            set { SetProperty(ref _shuntEnabled, value); }
        }

        public string RemoveOffset
        {
            get { return _removeOffset; }
            set { SetProperty(ref _removeOffset, value); }
        }

        public string ZeroMethod
        {
            get { return _zeroMethod; }
            set { SetProperty(ref _zeroMethod, value); }
        }

        public string ZeroAverageWindowBegin
        {
            get { return _zeroAverageWindowBegin; }
            set { SetProperty(ref _zeroAverageWindowBegin, value); }
        }

        public string ZeroAverageWindowEnd
        {
            get { return _zeroAverageWindowEnd; }
            set { SetProperty(ref _zeroAverageWindowEnd, value); }
        }

        public string InitialEu
        {
            get { return _initialEU; }
            set { SetProperty(ref _initialEU, value); }
        }

        public string UnsubsampledSampleRateHz
        {
            get { return _unsubsampledSampleRateHz; }
            set { SetProperty(ref _unsubsampledSampleRateHz, value); }
        }

        public string MeasuredShuntDeflectionMv
        {
            get { return _measuredShuntDeflectionMv; }
            set { SetProperty(ref _measuredShuntDeflectionMv, value); }
        }

        public string TargetShuntDeflectionMv
        {
            get { return _targetShuntDeflectionMv; }
            set { SetProperty(ref _targetShuntDeflectionMv, value); }
        }

        public string MeasuredExcitationVoltage
        {
            get { return _measuredExcitationVoltage; }
            set { SetProperty(ref _measuredExcitationVoltage, value); }
        }

        public string FactoryExcitationVoltage
        {
            get { return _factoryExcitationVoltage; }
            set { SetProperty(ref _factoryExcitationVoltage, value); }
        }

        /// <summary>
        /// UseEUScaler and ScaleFactorEU are typed, unlike the text properties, so SetAttribute
        /// converts incoming values into bool and double for them.
        /// </summary>
        public bool UseEUScaler
        {
            get { return _useEUScaler; }
            set { SetProperty(ref _useEUScaler, value); }
        }

        public double ScaleFactorEU
        {
            get { return _scaleFactorEU; }
            set { SetProperty(ref _scaleFactorEU, value); }
        }

        /// <summary>
        ///     Gets or sets the file name.
        /// </summary>
        /// <value>The file name.</value>
        public string FileName
        {
            // Changing this points every later file operation, including RestoreOriginal and
            // SetT0AtTime, at the new path; no file is moved or renamed.
            get { return _fileName; }
            set { SetProperty(ref _fileName, value); }
        }

        /// <summary>
        ///     Enum of the fields of the channel instance.
        /// </summary>
        public enum Fields
        {
            /// <summary>
            /// Declaration order sets the order of GetAllAttributes; ParentModuleSerialNumber is
            /// the only member with no property of the same name on Channel, so SetAttribute
            /// ignores it.
            /// </summary>
            ParentModuleSerialNumber,
            FileName,
            AbsoluteDisplayOrder,
            ChannelType,
            Number,
            Start,
            Bridge,
            BridgeResistanceOhms,
            ChannelDescriptionString,
            ChannelName2,
            Description,
            DesiredRange,
            Sensitivity,
            SoftwareFilter,
            ProportionalToExcitation,
            IsInverted,
            IsSubsampled,
            LastCalibrationDate,
            SensorID,
            OffsetToleranceLowMv,
            OffsetToleranceHighMv,
            ExcitationVoltage,
            Eu,
            SerialNumber,
            CalSignalEnabled,
            ShuntEnabled,
            RemoveOffset,
            ZeroMethod,
            ZeroAverageWindowBegin,
            ZeroAverageWindowEnd,
            InitialEu,
            UnsubsampledSampleRateHz,
            MeasuredShuntDeflectionMv,
            TargetShuntDeflectionMv,
            MeasuredExcitationVoltage,
            FactoryExcitationVoltage,
            UseEUScaler,
            ScaleFactorEU
        }

        /// <summary>
        ///     Gets the parent module.
        /// </summary>
        /// <value>The parent module.</value>
        public Module ParentModule
        {
            get { return _parentModule; }
        }

        /// <summary>
        /// Get-only; assigned once in a constructor from the file's bytes and not read again from
        /// the file by the methods here.
        /// </summary>
        public ChannelHeader ChannelHeader { get; }

        #endregion

        /// <summary>
        ///     Gets the requested attribute of the channel instance.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <returns></returns>
        public string GetAttribute(Fields field)
        {
            switch (field)
            {
                case Fields.ParentModuleSerialNumber:
                    // Throws NullReferenceException if the channel was built with a null parent
                    // module.
                    return _parentModule.SerialNumber;
                case Fields.FileName:
                    return FileName;
                case Fields.AbsoluteDisplayOrder:
                    return AbsoluteDisplayOrder;
                case Fields.ChannelType:
                    return ChannelType;
                case Fields.Number:
                    return Number;
                case Fields.Start:
                    return Start;
                case Fields.Bridge:
                    return Bridge;
                case Fields.BridgeResistanceOhms:
                    return BridgeResistanceOhms;
                case Fields.ChannelDescriptionString:
                    return ChannelDescriptionString;
                case Fields.ChannelName2:
                    return ChannelName2;
                case Fields.Description:
                    return Description;
                case Fields.DesiredRange:
                    return DesiredRange;
                case Fields.Sensitivity:
                    return Sensitivity;
                case Fields.SoftwareFilter:
                    return SoftwareFilter;
                case Fields.ProportionalToExcitation:
                    return ProportionalToExcitation;
                case Fields.IsInverted:
                    return IsInverted;
                case Fields.IsSubsampled:
                    return IsSubsampled;
                case Fields.LastCalibrationDate:
                    return LastCalibrationDate;
                case Fields.SensorID:
                    return SensorID;
                case Fields.OffsetToleranceLowMv:
                    return OffsetToleranceLowMv;
                case Fields.OffsetToleranceHighMv:
                    return OffsetToleranceHighMv;
                case Fields.ExcitationVoltage:
                    return ExcitationVoltage;
                case Fields.Eu:
                    return Eu;
                case Fields.SerialNumber:
                    return SerialNumber;
                case Fields.CalSignalEnabled:
                    return CalSignalEnabled;
                case Fields.ShuntEnabled:
                    return ShuntEnabled;
                case Fields.RemoveOffset:
                    return RemoveOffset;
                case Fields.ZeroMethod:
                    return ZeroMethod;
                case Fields.ZeroAverageWindowBegin:
                    // Returns the backing field, which holds the same value as the
                    // ZeroAverageWindowBegin property.
                    return _zeroAverageWindowBegin;
                case Fields.ZeroAverageWindowEnd:
                    return ZeroAverageWindowEnd;
                case Fields.InitialEu:
                    return InitialEu;
                case Fields.UnsubsampledSampleRateHz:
                    return UnsubsampledSampleRateHz;
                case Fields.MeasuredShuntDeflectionMv:
                    return MeasuredShuntDeflectionMv;
                case Fields.TargetShuntDeflectionMv:
                    return TargetShuntDeflectionMv;
                case Fields.MeasuredExcitationVoltage:
                    return MeasuredExcitationVoltage;
                case Fields.FactoryExcitationVoltage:
                    return FactoryExcitationVoltage;
                case Fields.UseEUScaler:
                    // bool.ToString gives "True" or "False", which bool.Parse and
                    // Convert.ChangeType both accept back.
                    return UseEUScaler.ToString();
                case Fields.ScaleFactorEU:
                    // Formats with the current culture, unlike the invariant parse in the XML
                    // constructor: 1.5 becomes "1,5" under a culture that uses a decimal comma.
                    return ScaleFactorEU.ToString();
                default:
                    // Reached only by integers cast to Fields that match no member.
                    throw new ArgumentOutOfRangeException(nameof(field), field, null);
            }
        }

        /// <summary>
        ///     Gets all attributes of the channel instance
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllAttributes()
        {
            // Enum.GetValues returns the members sorted by underlying value, which here is
            // declaration order, so list index i holds the text of the i-th Fields member.
            var enumValues = Enum.GetValues(typeof(Fields)).Cast<Fields>().ToArray();
            // A null property, such as AbsoluteDisplayOrder on a copy, appears as a null entry; a
            // null parent module makes the whole call throw.
            return enumValues.Select(GetAttribute).ToList();
        }
        /// <summary>
        ///     Sets the attribute of a channel instance
        /// </summary>
        /// <param name="fields">The fields.</param>
        /// <param name="value">The value.</param>
        public void SetAttribute(Fields fields, object value)
        {
            // Each field but ParentModuleSerialNumber is the property of the same name. The text is
            // converted to that property's type, so a bad number throws FormatException.
            var property = GetType().GetProperty(fields.ToString());
            // A field with no matching property, or a read-only one, is skipped without notice, so
            // ParentModuleSerialNumber cannot be changed through this method.
            if (property == null || !property.CanWrite)
                return;
            // Convert.ChangeType uses the current culture, so whether "1.5" parses for
            // ScaleFactorEU depends on that culture's decimal separator; a null value works for
            // the string properties but throws InvalidCastException for the bool and double ones.
            // The property setter still raises PropertyChanged.
            property.SetValue(this, Convert.ChangeType(value, property.PropertyType));
        }
    }
}
