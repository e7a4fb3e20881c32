using System;

namespace pelroNix
{
    /// <summary>
    /// A user or security role picked as a workflow recipient; Type is "U" for a user, "R" for a
    /// role.
    /// </summary>
    public class dFUserOrRole
    {
        public string Label = "";
        public string Type = "";
    }
}
