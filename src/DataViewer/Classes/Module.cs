/*
 * Represents one recording module as a set of string attributes read from an XML element, and
 * raises PropertyChanged whenever a setter stores a different value. Values are kept as the raw
 * attribute text and never parsed. ToXmlString writes them back under the same attribute names,
 * followed by the module's channels. The copy constructor clones another module's settings under a
 * new serial number, but it does not copy channels; those are assigned afterwards through
 * Channels. T0 shifting and restoring are handed on to every channel in list order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;

namespace DataViewer.Classes
{
    public class Module : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing list for Channels. The property only ever hands out array copies of it, so
        /// outside code can change the channel set only by assigning a whole new array.
        /// </summary>
        private List<Channel> _channels = new List<Channel>();
        private string _AAFilterRateHz;
        private string _number;
        private string _serialNumber;
        private string _numberOfSamples;
        private string _unsubsapledNumberOfSamples;
        private string _postTriggerSeconds;
        private string _preTriggerSeconds;
        private string _numberOfChannels;
        private string _recordingMode;
        private string _sampleRateHz;
        private string _startRecordSampleNumber;
        private string _inlineSerializedData;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Stores the value and raises PropertyChanged with the caller's property name only when
        /// the value differs. Strings compare by content, so assigning the same text raises
        /// nothing, while lists compare by reference.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(storage, value))
                return false;

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }
        protected void OnPropertyChanged(string propertyName = null)
        {
            // Copying the handler to a local means a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // Module constructor from XmlElement for reading from XML files
        public Module(XmlElement node)
        {
            // GetAttribute returns an empty string for a missing attribute, so every property is
            // non-null after this constructor. Some XML names differ in case from their
            // properties, such as AaFilterRateHz.
            AAFilterRateHz = node.GetAttribute("AaFilterRateHz");
            Number = node.GetAttribute("Number");
            SerialNumber = node.GetAttribute("SerialNumber");
            NumberOfSamples = node.GetAttribute("NumberOfSamples");
            UnSubsampledNumberOfSamples = node.GetAttribute("UnsubsampledNumberOfSamples");
            PostTriggerSeconds = node.GetAttribute("PostTriggerSeconds");
            PreTriggerSeconds = node.GetAttribute("PreTriggerSeconds");
            RecordingMode = node.GetAttribute("RecordingMode");
            SampleRateHz = node.GetAttribute("SampleRateHz");
            StartRecordSampleNumber = node.GetAttribute("StartRecordSampleNumber");
            NumberOfChannels = node.GetAttribute("NumberOfChannels");
            InlineSerializedData = node.GetAttribute("InlineSerializedData");
        }   

        // Module constructor for duplicating modules
        public Module(Module copy, int moduleNumber)
        {
            AAFilterRateHz = copy.AAFilterRateHz;
            Number = copy.Number;
            SerialNumber = copy.SerialNumber;
            // Replaces an earlier COPY suffix instead of stacking suffixes. For example, "ABC"
            // with moduleNumber 5 becomes "ABCCOPY5", and "ABCCOPY2" splits into "ABC" and "2" and
            // also becomes "ABCCOPY5". Only the text before the first COPY is kept.
            if (SerialNumber.Contains("COPY"))
            {
                string[] bits = SerialNumber.Split(new string[] { "COPY" }, StringSplitOptions.None);
                SerialNumber = string.Format("{0}COPY{1}", bits[0], moduleNumber);
            }
            else
            {
                SerialNumber = string.Format("{0}COPY{1}", SerialNumber, moduleNumber);
            }
            NumberOfSamples = copy.NumberOfSamples;
            UnSubsampledNumberOfSamples = copy.UnSubsampledNumberOfSamples;
            PostTriggerSeconds = copy.PostTriggerSeconds;
            PreTriggerSeconds = copy.PreTriggerSeconds;
            RecordingMode = copy.RecordingMode;
            SampleRateHz = copy.SampleRateHz;
            StartRecordSampleNumber = copy.StartRecordSampleNumber;
            NumberOfChannels = copy.NumberOfChannels;
            InlineSerializedData = copy.InlineSerializedData;
        }

        public string AAFilterRateHz
        {
            get { return _AAFilterRateHz; }
            set { SetProperty(ref _AAFilterRateHz, value); }
        }
        public string Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value); }
        }
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { SetProperty(ref _serialNumber, value); }
        }
        public string NumberOfSamples
        {
            get { return _numberOfSamples; }
            set { SetProperty(ref _numberOfSamples, value); }
        }
        public string UnSubsampledNumberOfSamples
        {
            get { return _unsubsapledNumberOfSamples; }
            set { SetProperty(ref _unsubsapledNumberOfSamples, value); }
        }
        public string PostTriggerSeconds
        {
            get { return _postTriggerSeconds; }
            set { SetProperty(ref _postTriggerSeconds, value); }
        }
        public string PreTriggerSeconds
        {
            get { return _preTriggerSeconds; }
            set { SetProperty(ref _preTriggerSeconds, value); }
        }
        public string NumberOfChannels
        {
            get { return _numberOfChannels; }
            set { SetProperty(ref _numberOfChannels, value); }
        }
        public string RecordingMode
        {
            get { return _recordingMode; }
            set { SetProperty(ref _recordingMode, value); }
        }
        public string SampleRateHz
        {
            get { return _sampleRateHz; }
            set { SetProperty(ref _sampleRateHz, value); }
        }
        public string StartRecordSampleNumber
        {
            get { return _startRecordSampleNumber; }
            set { SetProperty(ref _startRecordSampleNumber, value); }
        }
        public string InlineSerializedData
        {
            get { return _inlineSerializedData; }
            set { SetProperty(ref _inlineSerializedData, value); }
        }
        public Channel[] Channels
        {
            get { return _channels.ToArray(); }
            set
            {
                // A new List is always a different reference, so this setter always raises
                // PropertyChanged. Copying the array also keeps later edits to the caller's array
                // out of the module.
                SetProperty(ref _channels, new List<Channel>(value));
            }
        }
        public string ToXmlString()
        {
            StringBuilder sb = new StringBuilder();
            // Values are escaped, so a quote, "<" or "&" in an attribute reads back as it was.
            sb.AppendFormat("<Module AaFilterRateHz=\"{0}\" Number=\"{1}\" SerialNumber=\"{2}\" NumberOfSamples=\"{3}\" UnsubsampledNumberOfSamples=\"{4}\" PostTriggerSeconds=\"{5}\" " +
                "PreTriggerSeconds=\"{6}\" RecordingMode=\"{7}\" SampleRateHz=\"{8}\" StartRecordSampleNumber=\"{9}\" NumberOfChannels=\"{10}\" InlineSerializedData=\"{11}\">", new[] { AAFilterRateHz,
                Number, SerialNumber, NumberOfSamples, UnSubsampledNumberOfSamples, PostTriggerSeconds, PreTriggerSeconds, RecordingMode, SampleRateHz,
                StartRecordSampleNumber, NumberOfChannels, InlineSerializedData }.Select(System.Security.SecurityElement.Escape).ToArray());

            // The trigger sample list is always written empty, because this class holds no trigger
            // data.
            sb.Append("<TriggerSampleNumbers />");
            sb.Append("<Channels>");

            // Channels returns a snapshot, and each channel's XML is appended in list order inside
            // the Channels element.
            foreach (Channel ch in Channels)
                sb.Append(ch.ToXmlString());

            sb.Append("</Channels>");
            sb.Append("</Module>");

            return sb.ToString();
        }
        /// <summary>
        /// Only passes t0 on to each channel; the module's own attributes are left unchanged.
        /// </summary>
        public void SetT0AtTime(double t0)
        {
            foreach (Channel ch in Channels)
                ch.SetT0AtTime(t0);
        }
        /// <summary>
        /// Asks each channel to restore itself and changes no module-level attribute.
        /// </summary>
        public void RestoreOriginal()
        {
            foreach (Channel ch in Channels)
                ch.RestoreOriginal();
        }
    }
}
