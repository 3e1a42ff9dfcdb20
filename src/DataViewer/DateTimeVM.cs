/*
 * Holds a date and a time of day separately for pickers and combines them into one DateTime and
 * its display string. Either setter also raises change notices for the combined values, so
 * bindings to them refresh.
 */
using System;
using System.ComponentModel;

namespace DataViewer
{
    public class DateTimeVM : INotifyPropertyChanged
    {
        private DateTime _selectedDate;
        private TimeSpan _selectedTime;

        /// <summary>
        /// Starts at today's date and the current time of day.
        /// </summary>
        public DateTimeVM()
        {
            _selectedDate = DateTime.Today;
            _selectedTime = DateTime.Now.TimeOfDay;
        }

        public DateTime SelectedDate
        {
            get => _selectedDate;
            set
            {
                // Setting an equal value raises no notices, so two-way bindings don't bounce
                // updates back and forth.
                if (_selectedDate != value)
                {
                    _selectedDate = value;
                    OnPropertyChanged(nameof(SelectedDate));
                    OnPropertyChanged(nameof(SelectedDateTime));
                    OnPropertyChanged(nameof(SelectedDateTimeString));
                }
            }
        }

        public TimeSpan SelectedTime
        {
            get => _selectedTime;
            set
            {
                if (_selectedTime != value)
                {
                    _selectedTime = value;
                    OnPropertyChanged(nameof(SelectedTime));
                    OnPropertyChanged(nameof(SelectedDateTime));
                    OnPropertyChanged(nameof(SelectedDateTimeString));
                }
            }
        }

        public DateTime SelectedDateTime
        {
            // Keeps whole seconds only and yields Kind Unspecified; e.g. a time of 13:05:42.750
            // gives 13:05:42.
            get => new DateTime(SelectedDate.Year, SelectedDate.Month, SelectedDate.Day,
                                       SelectedTime.Hours, SelectedTime.Minutes, SelectedTime.Seconds);
        }

        public string SelectedDateTimeString 
        {
            // Formats with the current culture.
            get => SelectedDateTime.ToString(); 
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }


}
