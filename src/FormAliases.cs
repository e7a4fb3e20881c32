namespace pelroNix
{
    /// <summary>
    /// The ribbon's name for the Data Manager dialog.
    /// </summary>
    public class DataManager : frmDataManager
    {
    }

    /// <summary>
    /// The ribbon's name for the report designer.
    /// </summary>
    public class ReportManagerForm : frmDesigner
    {
    }
}
