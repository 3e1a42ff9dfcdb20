/*
 * Carry the clicked signal, and the mouse wheel's scroll amount and pointer position, to event
 * handlers.
 */
using System;

namespace DataViewer
{
    public class SignalClickedEventArgs : EventArgs
    {
        public UISignal Signal { get; set; }
    }

    public class PointerWheelEventArgs : EventArgs
    {
        public double ScrollDelta { get; set; }
        public Microsoft.Maui.Graphics.Point ScrollOrigin { get; set; }
    }
}
