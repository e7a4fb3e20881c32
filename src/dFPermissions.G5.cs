using System;

namespace pelroNix
{
    public partial class dFPermissions
    {
        /// <summary>
        /// 1 when the tuple's intersection may not be written (member not writable or scenario
        /// locked), else 0; the checks are those of dFClientFunctions.isTupleReadOnly.
        /// </summary>
        public int dfIntersectionIsLocked(string sTuple, string sTimeHierarchy, int nSign, int nMemberIdIndex, System.Collections.Generic.Dictionary<string, dFWriteMember> oDimWrites, System.Collections.Generic.Dictionary<string, int> oValidatedDimWrites, string sScenarioDimLabel, System.Data.DataTable oDataLocks, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> oLockedScenarios, System.Collections.Generic.Dictionary<string, int> oValidatedLockedDimWrites)
        {
            return dFClientFunctions.isTupleReadOnly(sTuple, sTimeHierarchy, nSign, nMemberIdIndex, oDimWrites, oValidatedDimWrites, sScenarioDimLabel, oDataLocks, oLockedScenarios, oValidatedLockedDimWrites);
        }
    }
}
