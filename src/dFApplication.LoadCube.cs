using System.Data;
using System.Xml;
using Microsoft.Office.Tools.Ribbon;

namespace pelroNix
{
    public partial class dFApplication
    {
        /// <summary>
        /// Loads the application's models and dimensions, selects the model that the view sCVXml
        /// (&lt;cv model="M"&gt;…&lt;/cv&gt;) belongs to and applies the view.
        /// </summary>
        public void dFLoadCube(string sCVXml)
        {
            LoadCubes();

            foreach (DataRow oRow in dFModels.Rows)
            {
                string sModel = oRow["Label"].ToString();
                if (!dFModelInfo.ContainsKey(sModel))
                {
                    dFModelInfo.Add(sModel, new dFCube(Label, oRow));
                }
            }

            XmlDocument xd = new XmlDocument();
            xd.LoadXml(sCVXml);
            XmlAttribute oModel = xd.DocumentElement.Attributes["model"];
            if (oModel != null && dFModelInfo.ContainsKey(oModel.Value))
            {
                dFModelInfo[oModel.Value].LoadCube(this);
            }

            SetUserCV(sCVXml);
        }

        // Makes the saved view sCVLabel of the selected model the current view.
        public void loadCVDetails(string sCVLabel)
        {
            if (sCVLabel == "")
            {
                return;
            }

            string sCVXml = dFWSActions.GetUserCV(SelectedCube, sCVLabel);
            if (sCVXml != "")
            {
                SetUserCV(sCVXml);
            }
        }
    }
}
