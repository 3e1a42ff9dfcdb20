using System;

namespace DataViewer
{
    /// <summary>
    /// Class holding information about a mission for displaying in the mission select.
    /// </summary>
    public class Mission
    {
        /// <summary>
        /// Long variable holding the ID of the mission.
        /// </summary>
        private long dataSetId;
        /// <summary>
        /// DateTime holding the start time of the mission.
        /// </summary>
        private DateTime startDate;
        /// <summary>
        /// Int holding the duration of the mission (in seconds).
        /// </summary>
        private int duration;
        /// <summary>
        /// String holding a reference for the mission (description).
        /// </summary>
        private string reference;

        /// <summary>
        /// Public accessor function for dataSetId.
        /// </summary>
        public long DataSetId { get { return dataSetId; } set { dataSetId = value; } }
        /// <summary>
        /// Public accessor function for startDate.
        /// </summary>
        public DateTime StartDate { get { return startDate; } set { startDate = value; } }
        /// <summary>
        /// Public accessor function for duraion.
        /// </summary>
        public int Duration { get { return duration; } set { duration = value; } }
        /// <summary>
        /// Public accessor function for reference.
        /// </summary>
        public string Reference { get { return reference; } set { reference = value; } }
        /// <summary>
        /// Public accessor for calculating the missions end date (convenience function).
        /// </summary>
        public DateTime EndDate { get { return startDate.AddSeconds(Duration); } }

        /// <summary>
        /// TimeZoneInfo variable containing the zone, defaulted to UTC default value.
        /// </summary>
        private TimeZoneInfo timeZone = TimeZoneInfo.Utc;
        /// <summary>
        /// Public accessor for strings parsed with zone information.
        /// </summary>
        public string StartDateString { get { 
                    // ConvertTimeFromUtc treats an Unspecified StartDate as UTC and throws if its
                    // Kind is Local. Example: 08:00 UTC with a UTC+2 zone gives 10:00, formatted
                    // in the current culture.
                    return TimeZoneInfo.ConvertTimeFromUtc(StartDate, TimeZone).ToString();
            } 
        }

        /// <summary>
        /// Public accessor for strings parsed with zone information.
        /// </summary>
        public string EndDateString { get { 
            // EndDate is StartDate plus Duration seconds, so a 08:00 start with Duration 5400
            // gives 09:30 UTC, converted the same way as the start.
            return TimeZoneInfo.ConvertTimeFromUtc(EndDate, TimeZone).ToString(); 
            } 
        }

        /// <summary>
        /// Public accessor for zone information.
        /// </summary>
        public TimeZoneInfo TimeZone { get { return timeZone; } set { timeZone = value; } }

        /// <summary>
        /// With the default zone both date strings show the stored UTC times unchanged until
        /// TimeZone is set.
        /// </summary>
        public Mission() { }
    }
}
