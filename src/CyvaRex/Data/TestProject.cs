using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace CyvaRex.Data.Format
{
    /// <summary>
    /// Source images, keyed by mark name. Several marks may share one image.
    /// </summary>
    [Serializable]
    public class MarkSampleImage : Dictionary<string, Image>
    {
        public MarkSampleImage()
        {
        }

        protected MarkSampleImage(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// True when both marks have an image and it is the same one.
        /// </summary>
        public bool IsSameValue(string FirstMark, string SecondMark)
        {
            return FirstMark != null && SecondMark != null
                && TryGetValue(FirstMark, out Image first) && TryGetValue(SecondMark, out Image second)
                && first == second;
        }
    }

    /// <summary>
    /// A scratch project (*.sp5): the samples of each test system, keyed by mark name, with their
    /// data and images.
    /// </summary>
    [Serializable]
    public class TestProject
    {
        public Dictionary<string, Dictionary<string, DataFile>> Samples { get; set; }
        public MarkSampleImage MarkSampleImages { get; set; }
        public List<string> TestSystems { get; set; }

        public void Serialize(string FileName)
        {
            using (FileStream stream = File.Create(FileName))
            {
                new BinaryFormatter().Serialize(stream, this);
            }
        }

        public static TestProject Deserialize(string FileName)
        {
            using (FileStream stream = File.OpenRead(FileName))
            {
                return (TestProject)new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
