using System;
using System.Collections.Generic;
using System.Linq;

namespace pelroNix
{
    public partial class dFCurrentView
    {
        /// <summary>
        /// A copy whose slicer lists and members are cloned.
        /// </summary>
        public dFCurrentView Clone()
        {
            return new dFCurrentView(this);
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
