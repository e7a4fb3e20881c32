using System;

namespace pelroNix
{
    public partial class dFCalendars
    {
        /// <summary>
        /// Loads the calendars from the application's special attributes (the &lt;calendars&gt;
        /// XML); empty attributes leave the calendars as they are.
        /// </summary>
        public void SetCalendarDefaults(string sAttributes)
        {
            if (string.IsNullOrEmpty(sAttributes)) { return; }
            SetCalendars(sAttributes);
        }
    }
}
