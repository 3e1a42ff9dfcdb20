using System;

namespace CyvaRex.Data.Sensors
{
    /// <summary>
    /// One record of a scratch test: the sensors' values in their units, and the values worked out
    /// from them.
    /// </summary>
    [Serializable]
    public class SensorSet
    {
        public RawValues Raw { get; set; } = new RawValues();
        public ScaledValues Scaled { get; set; } = new ScaledValues();
    }

    [Serializable]
    public class RawValues
    {
        public VirtualChannels Virtual { get; set; } = new VirtualChannels();
    }

    /// <summary>
    /// Channels no sensor measures directly.
    /// </summary>
    [Serializable]
    public class VirtualChannels
    {
        /// <summary>Index of the record in its file, from 0.</summary>
        public int Record { get; set; }
        /// <summary>Distance along the scratch from its start, in mm.</summary>
        public double LateralPositionMm { get; set; }
        /// <summary>Scratch coefficient of friction: tangential over normal load.</summary>
        public double SCoF { get; set; }
        public double Contrast { get; set; }
    }

    [Serializable]
    public class ScaledValues
    {
        /// <summary>N</summary>
        public double NormalLoad { get; set; }
        /// <summary>N</summary>
        public double TangentionalLoad { get; set; }
        /// <summary>mm, across the scratch</summary>
        public double LateralPosition { get; set; }
        /// <summary>µm</summary>
        public double Depth { get; set; }
    }
}
