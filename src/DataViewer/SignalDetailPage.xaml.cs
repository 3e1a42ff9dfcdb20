/*
 * Page that holds the UISignal it was opened for; the constructor stores it and Signal exposes it.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DataViewer
{
    public class SignalDetailPage : ContentPage
    {
        private UISignal signal;

        public UISignal Signal { get => signal; set => signal = value; }

        public SignalDetailPage(UISignal signal)
        {
            this.signal = signal;
        }
    }
}
