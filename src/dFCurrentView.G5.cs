using System;
using System.Collections.Generic;
using System.Linq;

namespace pelroNix
{
    public partial class dFCurrentView
    {
        public static dFCurrentView New()
        {
            return new dFCurrentView();
        }

        /// <summary>
        /// A copy whose slicer lists and members are cloned.
        /// </summary>
        public dFCurrentView Clone()
        {
            return new dFCurrentView(this);
        }

        public dFCurrentView Copy()
        {
            return new dFCurrentView(this);
        }

        /// <summary>
        /// The calendars as the XML the server takes with member and property requests.
        /// </summary>
        public static string fromCalendarInfo(dFCalendars oCalendars)
        {
            return oCalendars.GetCalendarsXML();
        }

        /// <summary>
        /// A view can be used (copied, sent) when every dimension it holds has a member with a
        /// label.
        /// </summary>
        public Boolean IsValid()
        {
            if (this.Slicer.Count == 0) { return false; }
            foreach (var Axis in this.Slicer)
            {
                if (Axis.Value.Count == 0 || string.IsNullOrEmpty(Axis.Value[0].Label)) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the slicer from cv XML (see SetSlicerXML); false when it cannot be read.
        /// </summary>
        public Boolean dFManageCV(string sXML, Boolean bFullDetail)
        {
            return SetSlicerXML(sXML, bFullDetail);
        }

        /// <summary>
        /// Reads a stored cv element with all member details.
        /// </summary>
        public Boolean LoadFromXML(string sXML)
        {
            return SetSlicerXML(sXML, true);
        }

        public static Boolean ImportXML(dFCurrentView oCV, string sXML, Boolean bFullDetail)
        {
            return oCV.SetSlicerXML(sXML, bFullDetail);
        }

        /// <summary>
        /// Adds the dimensions of another slicer that this view does not hold yet; placeholders
        /// are skipped, so the view parsed first wins.
        /// </summary>
        public void ParseSlicer(CloneableDictionary<string, CloneableList<dFMember>> SrcSlicer)
        {
            MergeSlicer(SrcSlicer);
        }

        /// <summary>
        /// Replaces the dimension's members with a copy of the list.
        /// </summary>
        public void SetDimensionMembers(string sDimension, CloneableList<dFMember> oMembers)
        {
            SetSlicer(sDimension, oMembers);
        }

        /// <summary>
        /// Sets the reference members a dynamic filter expands from and returns the view's list
        /// for the dimension.
        /// </summary>
        public CloneableList<dFMember> GetDataFilterExpression(string sDimension, CloneableList<dFMember> oMembers)
        {
            return SetSlicer(sDimension, oMembers);
        }

        /// <summary>
        /// Adds a member a worksheet function refers to and returns its dimension's list.
        /// </summary>
        public CloneableList<dFMember> GetFunctionReferenceMemberList(dFMember oMember)
        {
            return SetSlicer(oMember);
        }

        /// <summary>
        /// Puts the list itself (not a copy) in the slicer for the dimension.
        /// </summary>
        public void setSlice(string sDimension, CloneableList<dFMember> oMembers)
        {
            this.Slicer[sDimension] = oMembers;
        }

        /// <summary>
        /// Fills every dimension of oCV that is missing or set to "&lt;Current View Member&gt;"
        /// with a copy of the default (application) slicer's members.
        /// </summary>
        public static void LoadDefaultSlicerWhenApplicable(dFCurrentView oCV, CloneableDictionary<string, CloneableList<dFMember>> DefaultSlicer)
        {
            foreach (var Axis in DefaultSlicer)
            {
                if (Axis.Value.Count == 0) { continue; }
                if (!oCV.Slicer.ContainsKey(Axis.Key) || oCV.Slicer[Axis.Key].Count == 0 || oCV.Slicer[Axis.Key][0].Label == "<Current View Member>")
                {
                    oCV.SetSlicer(Axis.Key, Axis.Value);
                }
            }
        }
    }
}
