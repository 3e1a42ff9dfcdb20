#if WINDOWS
using Microsoft.UI.Input;
using Microsoft.UI.Xaml.Input;
#endif
using System;
using System.Collections.Generic;

namespace DataViewer;

public partial class GraphControl : ContentView
{
    public static readonly BindableProperty SignalsProperty = BindableProperty.Create(nameof(Signals),
        typeof(LinkedList<UISignal>),
        typeof(GraphControl),
        new LinkedList<UISignal>(), defaultBindingMode: BindingMode.OneWay, propertyChanged: Redraw);
    public static readonly BindableProperty DataProperty = BindableProperty.Create(nameof(Data),
            typeof(Dictionary<Signal, Dictionary<long, List<Data>>>),
            typeof(GraphControl),
            new Dictionary<Signal, Dictionary<long, List<Data>>>(), defaultBindingMode: BindingMode.OneWay, propertyChanged: Redraw);
    public static readonly BindableProperty FromProperty = BindableProperty.Create(nameof(From),
        typeof(DateTime),
        typeof(GraphControl),
        DateTime.UtcNow.AddMinutes(-60), defaultBindingMode: BindingMode.TwoWay, propertyChanged: Redraw);
    public static readonly BindableProperty ToProperty = BindableProperty.Create(nameof(To),
        typeof(DateTime),
        typeof(GraphControl),
        DateTime.UtcNow, defaultBindingMode: BindingMode.TwoWay, propertyChanged: Redraw);
    public static readonly BindableProperty LanguageProperty = BindableProperty.Create(nameof(Language),
        typeof(string),
        typeof(GraphControl),
        "english", defaultBindingMode: BindingMode.OneWay, propertyChanged: Redraw);
    public static readonly BindableProperty TimeZoneProperty = BindableProperty.Create(nameof(TimeZone),
        typeof(TimeZoneInfo),
        typeof(GraphControl),
        TimeZoneInfo.Utc, defaultBindingMode: BindingMode.OneWay, propertyChanged: Redraw);
    public static readonly BindableProperty GraphScaleProperty = BindableProperty.Create(nameof(GraphScale),
        typeof(SCALES),
        typeof(GraphControl),
        SCALES.individual, defaultBindingMode: BindingMode.OneWay, propertyChanged: Redraw);
    public static readonly BindableProperty MarkerTimeProperty = BindableProperty.Create(nameof(MarkerTime),
        typeof(DateTime),
        typeof(GraphControl),
        DateTime.UtcNow, defaultBindingMode: BindingMode.OneWayToSource);

    private CANGraph canGraph = new CANGraph();

    private PointF? dragStart;
    private PointF? interactionStart;
    private PointF? clickPoint;
    private bool pinchRunning = false;
    private bool handlersSet = false;

    private Point startScaleOrigin = new Point(0, 0);
    private Point currScaleOrigin = new Point(0, 0);
    private double currPinchScale = 1;

    public event EventHandler<SignalClickedEventArgs> SignalClicked;

    /// <summary>
    /// A binding sets the property without its setter, so the graph is redrawn here.
    /// </summary>
    static void Redraw(BindableObject bindable, object oldValue, object newValue) => ((GraphControl)bindable).Invalidate();

    public GraphControl()
    {
        InitializeComponent();

        gv.Drawable = canGraph;
    }

    public Dictionary<Signal, Dictionary<long, List<Data>>> Data
    {
        get { return (Dictionary<Signal, Dictionary<long, List<Data>>>)GetValue(DataProperty); }
        set { SetValue(DataProperty, value); Invalidate(); }
    }

    public LinkedList<UISignal> Signals
    {
        get { return (LinkedList<UISignal>)GetValue(SignalsProperty); }
        set { SetValue(SignalsProperty, value); Invalidate(); }
    }
    public DateTime From
    {
        get { return (DateTime)GetValue(FromProperty); }
        set { SetValue(FromProperty, value); Invalidate(); }
    }

    public DateTime To
    {
        get { return (DateTime)GetValue(ToProperty); }
        set { SetValue(ToProperty, value); Invalidate(); }
    }

    public string Language { 
        get => (string)GetValue(LanguageProperty);
        set { SetValue(LanguageProperty, value); Invalidate(); }
    }

    public TimeZoneInfo TimeZone
    {
        get => (TimeZoneInfo)GetValue(TimeZoneProperty);
        set { SetValue(TimeZoneProperty, value); Invalidate(); }
    }

    public SCALES GraphScale
    {
        get => (SCALES)GetValue(GraphScaleProperty);
        set { SetValue(GraphScaleProperty, value); Invalidate(); }
    }

    /// <summary>
    /// Holen und setzen den Zeitpunkt der Maus im Graphen
    /// UTC
    /// </summary>
    public DateTime MarkerTime
    {
        get => (DateTime)GetValue(MarkerTimeProperty);
        set => SetValue(MarkerTimeProperty, value);
    }

    protected override void OnHandlerChanged()
    {
        base.OnHandlerChanged();

        if (handlersSet)
        {
            return;
        }

#if WINDOWS
        // The wheel is not exposed by GraphicsView, so the WinUI platform view is hooked directly.
        // The handlersSet flag keeps a second handler change from adding the lambda twice.
        var mauiGVE = (Microsoft.Maui.Platform.PlatformTouchGraphicsView)gv.Handler.PlatformView;

        mauiGVE.PointerWheelChanged += (object s, Microsoft.UI.Xaml.Input.PointerRoutedEventArgs arg) =>
        {
            PointerWheelEventArgs pwe = new PointerWheelEventArgs();
            // The delta is only compared against zero later, so its scale by the width has no
            // effect on the zoom amount.
            pwe.ScrollDelta = arg.GetCurrentPoint(mauiGVE).Properties.MouseWheelDelta / mauiGVE.ActualWidth;
            pwe.ScrollOrigin = new Point((arg.GetCurrentPoint(mauiGVE).Properties.ContactRect.Left +
                                          arg.GetCurrentPoint(mauiGVE).Properties.ContactRect.Right) / 2 /
                                          mauiGVE.ActualWidth,
                                         (arg.GetCurrentPoint(mauiGVE).Properties.ContactRect.Top +
                                          arg.GetCurrentPoint(mauiGVE).Properties.ContactRect.Bottom) / 2 /
                                          mauiGVE.ActualHeight);

            gv_MoveWheelInteraction(s, pwe);
        };
#endif

        handlersSet = true;
    }

    /// <summary>
    /// Aktualisieren der Informationen
    /// </summary>
    public void Invalidate()
    {
        canGraph.SetTimeRange(From, To);
        canGraph.SetSignals(Signals);
        canGraph.SetData(Data);
        canGraph.SetLanguage(Language);
        canGraph.SetTimeZone(TimeZone);
        canGraph.SetGraphScale(GraphScale);

        gv.Invalidate();
    }

    private void gv_MoveWheelInteraction(object sender, PointerWheelEventArgs e)
    {
        double factor = 1;
        // A positive wheel delta zooms out (factor below 1 widens the range) and any other delta,
        // including zero, zooms in.
        if (e.ScrollDelta > 0)
        {
            factor = .9;
        }
        else
        {
            factor = 1.11;
        }

        // The wheel origin X is a fraction of the whole control width, so dividing by the plot
        // width's share of the control rescales it to a fraction of the plotted time span.
        // Example: origin 0.4 with a plot taking 80% of the width gives 0.5 of (To - From).
        TimeSpan span = (To - From) * e.ScrollOrigin.X /
            ((Width - canGraph.LegendWidth - canGraph.ValueWidth) / (Width));

        // Zooming about the pointer keeps From + span fixed: both sides of that instant shrink or
        // grow by the same factor. With factor 0.9 the span grows by about 11%, and with 1.11 it
        // shrinks by about 10%.
        DateTime newFrom = From + span - span / factor;
        DateTime newTo = From + span + (To - From - span) / factor;

        From = newFrom;
        To = newTo;
    }

    private void gv_MoveHoverInteraction(object sender, TouchEventArgs e)
    {
        if (e.Touches is null || e.Touches.Length == 0)
        {
            canGraph.SetHoverPoint(null);
        }
        else
        {
            canGraph.SetHoverPoint(e.Touches[0]);
            if (canGraph.TouchTime.HasValue)
            {
                // A touch time with unspecified kind is read as being in the display time zone and
                // converted, so MarkerTime is always reported in UTC.
                MarkerTime = canGraph.TouchTime.Value.Kind == DateTimeKind.Unspecified 
                    ? TimeZoneInfo.ConvertTimeToUtc(canGraph.TouchTime.Value, TimeZone) 
                    : canGraph.TouchTime.Value;
            }
        }
        gv.Invalidate();
    }

    private void gv_DragInteraction(object sender, TouchEventArgs e)
    {
        // Pinch gestures also raise drag and end events; these are ignored while a pinch is
        // running so a pinch does not also pan.
        if (pinchRunning)
        {
            return;
        }

        // Any drag cancels the pending click, so a pan never counts as a range pick or signal
        // click.
        interactionStart = null;

        if (dragStart is null)
        {
            dragStart = e.Touches[0];
            return;
        }

        float distance = e.Touches[0].X - dragStart.Value.X;

        // Dragging right (positive distance) moves the range earlier. One pixel of the plot width
        // equals (To - From) divided by that width. Only the graph is updated here; From and To
        // are committed in gv_EndInteraction.
        TimeSpan diffSpan = ((To - From) / (Width - canGraph.LegendWidth - canGraph.ValueWidth)) * -distance;

        canGraph.SetTimeRange(From + diffSpan, To + diffSpan);
        gv.Invalidate();
    }

    private void gv_EndInteraction(object sender, TouchEventArgs e)
    {
        if (pinchRunning)
        {
            return;
        }

        // A click without a drag arrives here with interactionStart still set. The first click
        // stores a point and hit-tests for a signal; a click on a signal is not kept. The second
        // click zooms to the range between the two points.
        if (interactionStart != null)
        {
            if (clickPoint != null)
            {
                float minX = clickPoint.Value.X < interactionStart.Value.X ? clickPoint.Value.X : interactionStart.Value.X;
                float maxX = clickPoint.Value.X > interactionStart.Value.X ? clickPoint.Value.X : interactionStart.Value.X;

                // The range is applied only when both points lie inside the plot width and differ.
                // Otherwise the pick is dropped, but the stored first click is still cleared.
                if (minX < maxX &&
                    minX >= 0 &&
                    minX <= Width - canGraph.LegendWidth - canGraph.ValueWidth &&
                    maxX >= 0 &&
                    maxX <= Width - canGraph.LegendWidth - canGraph.ValueWidth)
                {
                    TimeSpan spanMin = ((To - From) / (Width - canGraph.LegendWidth - canGraph.ValueWidth)) * minX;
                    TimeSpan spanMax = ((To - From) / (Width - canGraph.LegendWidth - canGraph.ValueWidth)) * maxX;
                    // To is computed before From is changed because both offsets are measured from
                    // the old From.
                    To = From + spanMax;
                    From = From + spanMin;
                    canGraph.SetTimeRange(From, To);
                    gv.Invalidate();
                }

                clickPoint = null;
                canGraph.SetClickPoint(null);
            }
            else
            {
                clickPoint = interactionStart;
                canGraph.SetClickPoint(clickPoint);

                if (clickPoint != null)
                {
                    UISignal sig = canGraph.HitTest(clickPoint.Value);

                    if (sig != null)
                    {
                        clickPoint = null;
                        canGraph.SetClickPoint(null);
                        SignalClicked?.Invoke(this, new SignalClickedEventArgs() { Signal = sig });
                    }
                }
            }

            interactionStart = null;
        }

        if (dragStart is not null)
        {
            float distance = e.Touches[0].X - dragStart.Value.X;

            TimeSpan diffSpan = ((To - From) / (Width - canGraph.LegendWidth - canGraph.ValueWidth)) * -distance;

            From += diffSpan;
            To += diffSpan;

            canGraph.SetTimeRange(From, To);
            gv.Invalidate();

            dragStart = null;
        }
    }

    private void gv_StartInteraction(object sender, TouchEventArgs e)
    {
        interactionStart = e.Touches[0];
    }

    private void PinchGestureRecognizer_PinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
    {
        // Every pinch update clears any click, drag or pending range pick.
        interactionStart = null;
        dragStart = null;
        clickPoint = null;
        canGraph.SetClickPoint(clickPoint);

        switch (e.Status)
        {
            case GestureStatus.Started:
                {
                    pinchRunning = true;
                    startScaleOrigin = e.ScaleOrigin;
                    currScaleOrigin = e.ScaleOrigin;
                    currPinchScale = 1;

                    break;
                }
            case GestureStatus.Running:
                {
                    pinchRunning = true;
                    currPinchScale *= e.Scale;
                    currScaleOrigin = e.ScaleOrigin;

                    // While running, the pinch is shown only in the graph; From and To are left as
                    // they were at the start.
                    (DateTime pinchedFrom, DateTime pinchedTo) = PinchedRange();
                    canGraph.SetTimeRange(pinchedFrom, pinchedTo);

                    gv.Invalidate();
                    break;
                }
            case GestureStatus.Completed:
                {
                    pinchRunning = false;
                    currPinchScale *= e.Scale;

                    // On completion the range shown while running is applied to From and To.
                    (From, To) = PinchedRange();

                    canGraph.SetTimeRange(From, To);
                    gv.Invalidate();

                    break;
                }
            case GestureStatus.Canceled:
                pinchRunning = false;
                break;
        }
    }

    /// <summary>
    /// The range the pinch shows: From and To panned by the origin's movement, then zoomed by the
    /// accumulated scale about the origin. The origin is a fraction of the control, so its
    /// movement is scaled by the width to pixels.
    /// </summary>
    (DateTime from, DateTime to) PinchedRange()
    {
        double distance = (currScaleOrigin.X - startScaleOrigin.X) * Width;

        TimeSpan diffSpan = ((To - From) / (Width - canGraph.LegendWidth - canGraph.ValueWidth)) * -distance;

        DateTime localFrom = From + diffSpan;
        DateTime localTo = To + diffSpan;

        TimeSpan span = (localTo - localFrom) * currScaleOrigin.X /
        ((Width - canGraph.LegendWidth - canGraph.ValueWidth) / (Width));

        return (localFrom + span - span / currPinchScale,
            localFrom + span + (localTo - localFrom - span) / currPinchScale);
    }
}
