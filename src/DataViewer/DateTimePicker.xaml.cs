/*
 * Wraps a date-time entry in a view whose DateTime value binds two-way. When the picker panel's OK
 * button is pressed, the view swaps that panel back to the entry.
 */
namespace DataViewer;

public partial class DateTimePicker : ContentView
{
    public static readonly BindableProperty DateTimeProperty =
        BindableProperty.Create("DateTime", typeof(DateTime), typeof(DateTimePicker), defaultValue: default(DateTime), defaultBindingMode: BindingMode.TwoWay);

    public DateTime DateTime
    {
        get => (DateTime)GetValue(DateTimeProperty);
        set => SetValue(DateTimeProperty, value);
    }

    public DateTimePicker()
    {
        InitializeComponent();
        // Binding to itself lets the view's XAML reach DateTime directly.
        this.BindingContext = this;
    }

    private async void OnEntryFocused(object sender, FocusEventArgs e)
    {
    }

    private async void OnPickerOKClicked(object sender, EventArgs e)
    {


        pickerLayout.IsVisible = false;
        entry.IsVisible = true;
        // Raises the change so bound views read the picked value.
        OnPropertyChanged(nameof(DateTime));
    }

    private void WaitForChangedResult()
    {
        while (pickerLayout.IsVisible)
        {
            Thread.Sleep(100);
        }
    }
}
