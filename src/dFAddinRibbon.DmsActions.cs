/*
 * Handles the DMS Actions ribbon button. Each click builds a fresh ActionSiteCache and runs
 * RenderWorksheet, which wraps the create-folder-from-template action between two progress-form
 * descriptions naming the active sheet, passing false before the action and true after it.
 */
#pragma warning disable CS1591

namespace pelroNix
{
    using Microsoft.Office.Tools.Ribbon;
    using Helpers;
    
    
    public partial class dFAddinRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        private void btnDMSfolderActions_Click(object sender, RibbonControlEventArgs e)
        {
            // The instance is new on every click, so all five options hold the bool default of
            // false when the action runs.
            new ActionSiteCache().RenderWorksheet();
        }

        private sealed class ActionSiteCache
        {
            internal bool option1;
            internal bool option2;
            internal bool option3;
            internal bool option4;
            internal bool option5;

            internal void RenderWorksheet()
            {
                // The progress form may be absent, and then the description update is skipped
                // while the action still runs.
                if ((dFGlobals.ProcessActionForm != null))
                {
                    dFGlobals.ProcessActionForm.setDescription("Rendering Worksheet " + AddinHost.Addin.Application.ActiveSheet.Name, false);
                }
                AddinHost.Addin.AddinActions.dFActionsCreateNewFolderFromTemplate(option1, option2, option3, option4, option5);

                if ((dFGlobals.ProcessActionForm != null))
                {
                    dFGlobals.ProcessActionForm.setDescription("Rendering Worksheet " + AddinHost.Addin.Application.ActiveSheet.Name, true);
                }
            }
        }
    }
}
