/*
 * Models one test: its identifying string attributes, the file it was read from, and its ordered
 * list of modules, with PropertyChanged raised when a setter stores a new value. Channel
 * operations treat the channels of all modules as one sequence, numbered across module boundaries,
 * for counting, lookup, T0 shifting and restoring. DuplicateModules appends a clone of every
 * current module. Each clone gets new module and channel numbers derived from the module count and
 * LastFileNumber.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;

namespace DataViewer.Classes
{
    public class Test : INotifyPropertyChanged
    {
        private string _id;
        private string _description;
        private string _inlineSerializedData;
        private string _guid;
        private string _faultFlags;
        private string _fileName = "";
        /// <summary>
        /// Order matters here, because GetChannel and DuplicateModules number channels by walking
        /// this list from the front.
        /// </summary>
        private List<Module> _modules = new List<Module>();
        private int _lastFileNumber;

        public event PropertyChangedEventHandler PropertyChanged;
        public string FileName
        {
            get { return _fileName; }
            set { SetProperty(ref _fileName, value); }
        }
        /// <summary>
        /// Sums the channel counts over all modules, and returns zero when there are no modules.
        /// </summary>
        public int GetNumberOfChannels() 
        {
            int numChannels = 0;
            foreach (Module mod in Modules)
            {
                numChannels += mod.Channels.Length;
            }
            return numChannels;
        }
        /// <summary>
        /// Computed from a fresh copy of the list, so no PropertyChanged is raised for it when
        /// modules change.
        /// </summary>
        public int NumModules
        {
            get { return Modules.Length; }
        }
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
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // Test constructor from XmlElement for reading a test from an XML file
        public Test(XmlElement node, string fileName)
        {
            // Only test-level attributes are read here. Modules starts empty and LastFileNumber
            // starts at 0 until they are set.
            Id = node.GetAttribute("Id");
            Description = node.GetAttribute("Description");
            InlineSerializedData = node.GetAttribute("InlineSerializedData");
            Guid = node.GetAttribute("Guid");
            FaultFlags = node.GetAttribute("FaultFlags");
            FileName = fileName;
        }

        public string Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }
        public string InlineSerializedData
        {
            get { return _inlineSerializedData; }
            set { SetProperty(ref _inlineSerializedData, value); }
        }
        public string Guid
        {
            get { return _guid; }
            set { SetProperty(ref _guid, value); }
        }
        public string FaultFlags
        {
            get { return _faultFlags; }
            set { SetProperty(ref _faultFlags, value); }
        }

        public Module[] Modules
        {
            get { return _modules.ToArray(); }
            set
            {
                // A new List is always a different reference, so assigning always notifies. Later
                // edits to the caller's array do not reach the test.
                SetProperty(ref _modules, new List<Module>(value));
            }
        }
        public int LastFileNumber
        {
            get { return _lastFileNumber; }
            set { SetProperty(ref _lastFileNumber, value); }
        }
        public void DuplicateModules()
        {
            List<Module> dupMods = new List<Module>();

            int sweepOffset = 0;

            // Modules is read once for the foreach, and the clones go into dupMods, so the loop
            // sees only the original modules. With 3 modules, the copies get module numbers 4, 5
            // and 6.
            foreach (Module mod in Modules)
            {
                // Set up new module
                Module newMod = new Module(mod, Modules.Length + 1 + dupMods.Count);

                List<Channel> dupChannels = new List<Channel>();

                // Set up new data channels
                foreach (Channel ch in mod.Channels)
                {
                    // sweepOffset keeps counting across all modules, so channel numbers carry on
                    // from one copy to the next. With LastFileNumber 10 and modules of 2 and 3
                    // channels, the copies get 11, 12, 13, 14 and 15. LastFileNumber itself is not
                    // advanced here.
                    dupChannels.Add(new Channel(ch, LastFileNumber + 1 + sweepOffset, newMod));
                    sweepOffset++;
                }

                // Add data channels to module
                newMod.Channels = dupChannels.ToArray();

                dupMods.Add(newMod);
            }

            // Adds to the field directly instead of going through the Modules setter, so no
            // PropertyChanged is raised for Modules.
            _modules.AddRange(dupMods.ToArray());
        }
        public void SetT0AtTime(double t0)
        {
            foreach (Module mod in Modules)
                mod.SetT0AtTime(t0);
        }
        /// <summary>
        /// channelNumber is a zero-based index over all channels in module order. With modules of 2
        /// and 3 channels, 3 returns the second channel of the second module, and negative or
        /// too-large values return null.
        /// </summary>
        public Channel GetChannel(int channelNumber) 
        {
            int channelIndex = 0;
            foreach (Module mod in Modules)
            {
                foreach (Channel channel in mod.Channels)
                {
                    if (channelIndex == channelNumber)
                        return channel;

                    channelIndex++;
                }
            }
            return null;
        }
        public void RestoreOriginal()
        {
            foreach (Module module in Modules)
                module.RestoreOriginal();
        }
    }
}
