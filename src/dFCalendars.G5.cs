using System;

namespace pelroNix
{
    public partial class dFCalendars
    {
        /// <summary>
        /// The calendar with this label, or null.
        /// </summary>
        public dFTime this[string sLabel]
        {
            get
            {
                dFTime oTime;
                return (sLabel != null && TimeCalendars.TryGetValue(sLabel, out oTime)) ? oTime : null;
            }
        }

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
