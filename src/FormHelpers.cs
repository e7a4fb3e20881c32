using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Helpers;

namespace pelroNix
{
    /// <summary>
    /// Small helpers shared by the dialogs.
    /// </summary>
    public static class clsCommonOperations
    {
        /// <summary>
        /// The scale factors of a form laid out at 96 dpi (its design size): fScale and
        /// fFontScale follow the horizontal DPI, fHeightScale the vertical one.
        /// </summary>
        public static void fCalculateFactorSize(Form oForm, int iDesignWidth, int iDesignHeight, out float fScale, out float fHeightScale, out float fFontScale)
        {
            using (Graphics oGraphics = oForm.CreateGraphics())
            {
                fScale = oGraphics.DpiX / 96f;
                fHeightScale = oGraphics.DpiY / 96f;
            }
            fFontScale = fScale;
        }
    }

    /// <summary>
    /// Helpers shared by the workflow, data manager and task action dialogs.
    /// </summary>
    public static class dFU
    {
        /// <summary>
        /// Case-insensitive; null counts as "".
        /// </summary>
        public static bool dFEquals(string sFirst, string sSecond)
        {
            return string.Equals(sFirst ?? "", sSecond ?? "", StringComparison.OrdinalIgnoreCase);
        }

        public static void dFCopyCurrentViewFromSlicer(dFCurrentView oCurrentView, CloneableDictionary<string, CloneableList<dFMember>> oSlicer)
        {
            oCurrentView.Slicer = oSlicer.Clone();
        }

        /// <summary>
        /// The member elements of the tuple picked in a tuple selector, without the tuple element.
        /// </summary>
        public static string dFAssignmentTuple(frmTupleSelector oTupleSelector)
        {
            string sTupleXML = oTupleSelector.GetTupleXML();
            if (string.IsNullOrEmpty(sTupleXML))
            {
                return "";
            }

            XmlDocument xdTuple = new XmlDocument();
            xdTuple.LoadXml(sTupleXML);
            return xdTuple.DocumentElement.Name == "tuple" ? xdTuple.DocumentElement.InnerXml : xdTuple.DocumentElement.OuterXml;
        }

        public static OrderedDictionary dFOrderedDictionaryClone(OrderedDictionary oSource)
        {
            OrderedDictionary oCopy = new OrderedDictionary();
            foreach (DictionaryEntry oEntry in oSource)
            {
                oCopy.Add(oEntry.Key, oEntry.Value);
            }
            return oCopy;
        }

        /// <summary>
        /// The form's scale factors (see clsCommonOperations.fCalculateFactorSize); the form is
        /// then kept within the screen's working area but not below its minimum size.
        /// </summary>
        public static void dFScaleFormToScreenSize(Form oForm, int iMinimumHeight, int iMinimumWidth, out float fScaling, out float fVerticalScale, out float fFontScale)
        {
            clsCommonOperations.fCalculateFactorSize(oForm, iMinimumWidth, iMinimumHeight, out fScaling, out fVerticalScale, out fFontScale);

            Rectangle oScreen = Screen.FromControl(oForm).WorkingArea;
            int iHeight = Math.Min(oForm.Height, oScreen.Height);
            int iWidth = Math.Min(oForm.Width, oScreen.Width);
            oForm.Size = new Size(Math.Max(iWidth, Math.Min(oForm.MinimumSize.Width, oScreen.Width)), Math.Max(iHeight, Math.Min(oForm.MinimumSize.Height, oScreen.Height)));
        }
    }

    /// <summary>
    /// Labels, images and notices of the Data Manager.
    /// </summary>
    public static class RibbonButtons
    {
        /// <summary>
        /// The form icon named by sResource; a blank placeholder.
        /// </summary>
        public static Icon GetRibbonImage(string sResource)
        {
            return Icon.FromHandle(new Bitmap(32, 32).GetHicon());
        }
    }

    /// <summary>
    /// Checks on a Data Manager request before it is sent.
    /// </summary>
    public static class dFApplications
    {
        /// <summary>
        /// The members of a request that the user may not write, for the actions that write
        /// (CLEARDATA, BRP, TBRP): members of secured dimensions that are not among the user's
        /// write members. Columns Dimension and Label; a table named "ErrorTable" when the write
        /// members cannot be read. Other actions have nothing to check.
        /// </summary>
        public static DataTable CheckAndRemove(dFApplication oApplication, string sModel, string sServerAction, string sCommandType, string sXMLRequest)
        {
            DataTable dtSuppressed = new DataTable("Suppressed");
            dtSuppressed.Columns.Add("Dimension", typeof(string));
            dtSuppressed.Columns.Add("Label", typeof(string));

            string sAction = (sServerAction ?? "").ToUpper();
            if ((sAction != "CLEARDATA" && sAction != "BRP" && sAction != "TBRP") || string.IsNullOrEmpty(sXMLRequest))
            {
                return dtSuppressed;
            }

            XmlDocument xdRequest = new XmlDocument();
            xdRequest.LoadXml(sXMLRequest);

            Dictionary<string, HashSet<string>> dWritable = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (XmlNode oMember in xdRequest.SelectNodes("//member"))
            {
                XmlAttribute oLabel = oMember.Attributes["label"];
                MatchCollection oParts = oLabel == null ? null : Regex.Matches(oLabel.Value, @"\[(.*?)\]");
                if (oParts == null || oParts.Count < 3)
                {
                    continue;
                }

                string sDimension = oParts[0].Groups[1].Value;
                string sName = oParts[2].Groups[1].Value;
                if (!oApplication.dFDimensionInfo.ContainsKey(sDimension) || oApplication.dFDimensionInfo[sDimension].Secured != 1)
                {
                    continue;
                }

                if (!dWritable.ContainsKey(sDimension))
                {
                    DataTable dtWrite = dFWSActions.GetDimensionWriteMembers(oApplication.Label, sModel, sDimension, oApplication.dFDimensionInfo[sDimension].Type);
                    if (dtWrite.TableName == "ErrorTable" || !dtWrite.Columns.Contains("Label"))
                    {
                        return new DataTable("ErrorTable");
                    }

                    HashSet<string> oLabels = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (DataRow oRow in dtWrite.Rows)
                    {
                        oLabels.Add(oRow["Label"].ToString());
                    }
                    dWritable.Add(sDimension, oLabels);
                }

                if (!dWritable[sDimension].Contains(sName))
                {
                    dtSuppressed.Rows.Add(sDimension, sName);
                }
            }

            return dtSuppressed;
        }
    }

    /// <summary>
    /// Button images of the dimension selector; blank placeholders.
    /// </summary>
    public static class dFResources
    {
        public static Image Filter()
        {
            return new Bitmap(16, 16);
        }

        public static Image Find()
        {
            return new Bitmap(16, 16);
        }
    }

    /// <summary>
    /// The borders image of the format options grid; a blank placeholder.
    /// </summary>
    public static class ImageResources
    {
        public static Image GetImage()
        {
            return new Bitmap(16, 16);
        }
    }

    /// <summary>
    /// What frmSelectUserRoles lists; any other value lists both users and roles.
    /// </summary>
    public enum enumUserOrRole
    {
        User = 0,
        Role = 1
    }
}
