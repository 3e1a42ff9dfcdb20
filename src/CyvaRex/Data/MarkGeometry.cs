using System;
using System.Drawing;

namespace CyvaRex.Data.Format
{
    /// <summary>
    /// Where a mark lies on its source image, and the region cut out around it.
    /// </summary>
    [Serializable]
    public class MarkGeometry
    {
        /// <summary>Start of the scratch line on the source image, in pixels.</summary>
        public Point Start { get; set; }
        public Point End { get; set; }
        public double LengthMm { get; set; }
        /// <summary>mm</summary>
        public float NominalWidth { get; set; }
        /// <summary>Pixels per mm of the source image.</summary>
        public double SourceImageDpmm { get; set; }
        public Image AnalysisRegion { get; set; }

        public MarkGeometry Copy()
        {
            return (MarkGeometry)MemberwiseClone();
        }
    }
}
