using Microsoft.Identity.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace pelroNix
{
    public static partial class dFFileFunctions
    {
        /// <summary>
        /// Returns the whole file decoded as UTF-8, or "" when it cannot be opened or read.
        /// FileShare.ReadWrite lets it read a file that another process still holds open for
        /// writing.
        /// </summary>
        public static string ReadFile(string sFilename)
        {
            string sContents = "";
            try
            {
                var myStream = new System.IO.FileStream(sFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                try
                {
                    byte[] bytes = new byte[(int)myStream.Length];
                    // An empty file reads zero bytes, so sContents stays "".
                    if (myStream.Read(bytes, 0, (int)(myStream.Length)) > 0)
                    {
                        sContents = System.Text.Encoding.UTF8.GetString(bytes);
                    }

                    // The stream is not in a using block, so it is closed here and again in the
                    // inner catch; otherwise a failed read would leave the handle open.
                    myStream.Close();
                }
                catch
                {
                    myStream.Close();
                    return "";
                }
            }
            catch
            {
                // Reached when the open itself fails, such as a missing file or denied access.
                return "";
            }

            return sContents;
        }

        /// <summary>
        /// Reads every byte and returns it as base64, so a 3-byte file gives a 4-character string.
        /// Unlike ReadFile, an open or read failure throws to the caller.
        /// </summary>
        public static string ReadFiletoBase64(string sFileName)
        {
            using (FileStream fs = new(sFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (BinaryReader br = new BinaryReader(fs))
            {
                byte[] bytes = br.ReadBytes((int)fs.Length);

                fs.Close();

                return Convert.ToBase64String(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Replaces sFileName with the bytes decoded from sContents. If the old file cannot be
        /// deleted, it shows the error and returns without writing anything.
        /// </summary>
        public static void WriteFileFromBase64(string sFileName, string sContents)
        {
            if (System.IO.File.Exists(sFileName))
            {
                try
                {
                    System.IO.File.Delete(sFileName);
                }
                catch (Exception e)
                {
                    DialogResult iResult = MessageBox.Show(e.Message, "zallaNor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // FileMode.CreateNew throws when the file exists, which is why the delete above must
            // come first. The file is created before the text is decoded, so text that is not
            // valid base64 throws FormatException after an empty file has been made.
            using (FileStream fs = new(sFileName, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite))
            using (BinaryWriter bw = new(fs))
            {
                byte[] bytes = Convert.FromBase64String(sContents);
                bw.Write(bytes, 0, bytes.Length);

                bw.Close();

                fs.Close();
                fs.Dispose();
            }
        }

        /// <summary>
        /// Returns the cached table for sFileName, or null when there is no file, the file is older
        /// than dTimeStamp, or its text cannot be parsed. Example key: "Srv:1/Model.A" becomes
        /// "srv_1_model_a.txt".
        /// </summary>
        public static DataTable? GetCacheFile(string sFolder, string sFileName, DateTime dTimeStamp)
        {
            sFileName =  (sFileName.ToLower().Replace("https://", "").Replace("http://", "").Replace(":", "_").Replace(".", "_").Replace("/", "_")) + ".txt";

            string sCacheFolder = System.IO.Path.Combine(sFolder, "Cache");
            // The Cache folder is created even on a read, so it exists for later writes.
            if (!Directory.Exists(sCacheFolder))
            {
                System.IO.DirectoryInfo iCFO = System.IO.Directory.CreateDirectory(sCacheFolder);
            }

            string sPath = System.IO.Path.Combine(sCacheFolder, sFileName);
            if (!System.IO.File.Exists(sPath))
            {
                return null;
            }

            // The creation time holds the timestamp WriteCacheFile was given, not the moment of
            // writing. A file stamped 10:00 and asked for with 10:05 is deleted and null is
            // returned; asked for with 10:00 it is read, because equal times count as current.
            DateTime dFileTS = System.IO.File.GetCreationTime(sPath);
            if (dTimeStamp > dFileTS)
            {
                System.IO.File.Delete(sPath);
                return null;
            }

            using (var sr = new StreamReader(sPath, Encoding.UTF8))
            {
                // A file that does not parse also returns null, but unlike a stale file it is left
                // on disk.
                return SchemaTableFromString(sr.ReadToEnd());
            }
        }

        /// <summary>
        /// A table from the text WriteCacheFile writes (DataSet XML with its schema); null when the
        /// text holds no readable table, so the caller asks the server again.
        /// </summary>
        private static DataTable SchemaTableFromString(string sContents)
        {
            try
            {
                DataSet oDS = new DataSet();
                // ReadSchema uses the schema written inline by WriteCacheFile, so column types and
                // keys come back, not just strings. Only the first table is used.
                oDS.ReadXml(new StringReader(sContents), XmlReadMode.ReadSchema);
                if (oDS.Tables.Count == 0) return null;
                DataTable oDT = oDS.Tables[0];
                // A DataTable can belong to only one DataSet. Detaching it lets the caller later
                // pass it to WriteCacheFile, which adds it to a new DataSet.
                oDS.Tables.Remove(oDT);
                return oDT;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Saves oDT as DataSet XML with its schema under the normalised name, the format
        /// SchemaTableFromString reads back. Errors are shown in a message box and not thrown, so
        /// the caller carries on without a cache file.
        /// </summary>
        public static void WriteCacheFile(string sFolder, string sFileName, DataTable oDT, DateTime FileCreationTime)
        {
            try
            {
                sFileName = (sFileName.ToLower().Replace("https://", "").Replace("http://", "").Replace(":", "_").Replace(".", "_").Replace("/", "_")) + ".txt";
                string sCacheFolder = System.IO.Path.Combine(sFolder, "Cache");
                if (!Directory.Exists(sCacheFolder))
                {
                    System.IO.DirectoryInfo iCFO = System.IO.Directory.CreateDirectory(sCacheFolder);
                }

                string sPath = System.IO.Path.Combine(sCacheFolder, sFileName);
                if (System.IO.File.Exists(sPath))
                {
                    System.IO.File.Delete(sPath);
                }

                DataSet oDS = new DataSet();

                // Adding throws if oDT already belongs to another DataSet; the catch below reports
                // that.
                oDS.Tables.Add(oDT);
                oDS.WriteXml(sPath, XmlWriteMode.WriteSchema);
                // Detaches the table again so the caller's table is not left tied to this
                // temporary DataSet.
                oDS.Tables.Remove(oDT);

                // Both times are set to the data's timestamp so that GetCacheFile's comparison
                // works against it.
                System.IO.File.SetCreationTime(sPath, FileCreationTime);
                System.IO.File.SetLastWriteTime(sPath, FileCreationTime);
            }
            catch (Exception e)
            {
                DialogResult iResult = MessageBox.Show(e.Message, "Write Cache File", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes raw text under the same normalised name and timestamps. GetCacheFile parses any
        /// cache file as DataSet XML with schema, so text in another form reads back as null.
        /// </summary>
        public static void WriteCacheFile(string sFolder, string sFileName, string sContents, DateTime FileCreationTime)
        {
            try
            {
                sFileName = (sFileName.ToLower().Replace("https://", "").Replace("http://", "").Replace(":", "_").Replace(".", "_").Replace("/", "_")) + ".txt";
                string sCacheFolder = System.IO.Path.Combine(sFolder, "Cache");
                if (!Directory.Exists(sCacheFolder))
                {
                    System.IO.DirectoryInfo iCFO = System.IO.Directory.CreateDirectory(sCacheFolder);
                }

                string sPath = System.IO.Path.Combine(sCacheFolder, sFileName);
                if (System.IO.File.Exists(sPath))
                {
                    System.IO.File.Delete(sPath);
                }

                // File.WriteAllText writes UTF-8, which matches the UTF-8 reader in GetCacheFile.
                System.IO.File.WriteAllText(sPath, sContents);

                System.IO.File.SetCreationTime(sPath, FileCreationTime);
                System.IO.File.SetLastWriteTime(sPath, FileCreationTime);
            }
            catch (Exception e)
            {
                DialogResult iResult = MessageBox.Show(e.Message, "Write Cache File", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Deletes cache files whose names match the normalised prefix followed by sWildCard and
        /// ".txt". sWildCard is used exactly as given, neither lower-cased nor normalised. Example:
        /// prefix "Srv.Local" with "*" gives the pattern "srv_local*.txt". Nothing happens when the
        /// Cache folder does not exist.
        /// </summary>
        public static void ClearApplicationCache(string sFolder, string sFilePrefix, string sWildCard)
        {
            sFilePrefix = sFilePrefix.ToLower();
            sFilePrefix = (sFilePrefix.Replace("https://", "").Replace("http://", "").Replace(":", "_").Replace(".", "_").Replace("/", "_"));
            string sCacheFolder = System.IO.Path.Combine(sFolder, "Cache");
            if (System.IO.Directory.Exists(sCacheFolder))
            {
                System.IO.DirectoryInfo sDIFL = new(sCacheFolder);
                foreach (System.IO.FileInfo sFI in sDIFL.EnumerateFiles(sFilePrefix + sWildCard + ".txt"))
                {
                    sFI.Delete();
                }
            }
        }

        /// <summary>
        /// Creates, if missing, the pelroNix folder in the roaming profile, a folder for the
        /// current application, and its {Personal}, {Public} and {Shared} subfolders. Returns the
        /// application folder.
        /// </summary>
        public static string CreateAppDataFolders()
        {
            string sAppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "pelroNix");
            if (!Directory.Exists(sAppDataFolder))
            {
                Directory.CreateDirectory(sAppDataFolder); //Exception just pops-up
            }

            // dFGlobals.dFCurrentApplication must be set before this call; Path.Combine throws on
            // null.
            string sGlobalsFolder = Path.Combine(sAppDataFolder, dFGlobals.dFCurrentApplication);
            if (!Directory.Exists(sGlobalsFolder))
            {
                Directory.CreateDirectory(sGlobalsFolder); //Exception just pops-up
            }

            string sPersonalFolder = Path.Combine(sGlobalsFolder, "{Personal}");
            if (!Directory.Exists(sPersonalFolder))
            {
                Directory.CreateDirectory(sPersonalFolder); //Exception just pops-up
            }

            string sPublicFolder = Path.Combine(sGlobalsFolder, "{Public}");
            if (!Directory.Exists(sPublicFolder))
            {
                Directory.CreateDirectory(sPublicFolder); //Exception just pops-up
            }

            string sSharedFolder = Path.Combine(sGlobalsFolder, "{Shared}");
            if (!Directory.Exists(sSharedFolder))
            {
                Directory.CreateDirectory(sSharedFolder); //Exception just pops-up
            }

            return sGlobalsFolder;
        }

        public static string GetAppDataFolder()
        {
            // Builds the same path that CreateAppDataFolders returns, without checking or creating
            // it.
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "pelroNix"), dFGlobals.dFCurrentApplication);
        }

        /// <summary>
        /// Zips the comma-separated files into sFileName and returns true when it finishes; a
        /// missing source file throws. Names are not trimmed, so a space after a comma becomes part
        /// of the path. Entries use only the file name, so two files with the same name in
        /// different folders give two entries with the same name.
        /// </summary>
        public static bool ZipFiles(string sFileName, string sFileNames)
        {
            string[] sFiles = sFileNames.Split(new [] { ',' });

            // ZipArchiveMode.Create will not open an existing file, so any old archive is deleted
            // first.
            if (File.Exists(sFileName))
            {
                File.Delete(sFileName);
            }

            ZipArchive oZip = ZipFile.Open(sFileName, ZipArchiveMode.Create);
            foreach(string sFile in sFiles)
            {
                oZip.CreateEntryFromFile(sFile, Path.GetFileName(sFile), CompressionLevel.Optimal);
            }

            oZip.Dispose();

            return true;
        }

    }

    public static partial class dFClientFunctions
    {
        /// <summary>
        /// Reads each model-dimension row's Dimension, Secured and DimensionType values. Rows with
        /// Secured "1" become entries keyed by dimension name, for example model "Sales" and
        /// dimension "Entity" give Model_Dimension "Sales.Entity". A duplicate secured dimension
        /// name throws at Add. The scenario label is the last row typed "Scenario", or "" when none
        /// is.
        /// </summary>
        public static Dictionary<string, dFWriteMember> LoadDimensionWrites(string sModel, DataTable oModelDimensions, out string sScenarioDimLabel)
        {
            string sMemberId, sModelDimension;

            Dictionary<string, dFWriteMember> oDimWrites = new Dictionary<string, dFWriteMember>();
            sScenarioDimLabel = "";

            for (int i = 0; i < oModelDimensions.Rows.Count; i++)
            {
                sMemberId = oModelDimensions.Rows[i]["Dimension"].ToString();
                if (oModelDimensions.Rows[i]["Secured"].ToString() == "1")
                {
                    sModelDimension = sModel + "." + sMemberId;
                    oDimWrites.Add(sMemberId, new dFWriteMember() { Dimension = sMemberId, Model_Dimension = sModelDimension });
                    // Drops any entry already held under this model.dimension key in the current
                    // application's dFDimWriteMembers.
                    if (dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimWriteMembers.ContainsKey(sModelDimension))
                    {
                        _ = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFDimWriteMembers.Remove(sModelDimension);
                    }
                }
                if (oModelDimensions.Rows[i]["DimensionType"].ToString() == "Scenario")
                {
                    sScenarioDimLabel = sMemberId;
                }
            }

            return oDimWrites;
        }

        /// <summary>
        /// Returns 1 when the tuple is read-only and 0 when it is writable. It first requires every
        /// secured dimension to hold a permitted member. If the tuple's scenario is locked, it then
        /// requires each listed lock dimension to match a row in oDataLocks. The two validated
        /// dictionaries remember each result as 0 or 1, so repeated members skip the lookups. The
        /// first failing check returns at once.
        /// </summary>
        public static int isTupleReadOnly(string sTuple, string sTimeHierarchy, int nSign, int nMemberIdIndex, Dictionary<string, dFWriteMember> oDimWrites, Dictionary<string, int> oValidatedDimWrites, string sScenarioDimLabel, DataTable oDataLocks, Dictionary<string, List<string>> oLockedScenarios, Dictionary<string, int> oValidatedLockedDimWrites)
        {
            string sMemberId;
            string[] sTIds;
            Match iM;

            if (oDimWrites.Count > 0)
            {
                DataTable iDT;
                DataRow iDR;

                foreach (KeyValuePair<string, dFWriteMember> kvp in oDimWrites)
                {
                    // The greedy ".*;" captures up to the tuple's last ';', so the split below
                    // keeps only the text before the first ';', then takes the nMemberIdIndex'th
                    // dot part. Example: "Entity=E1.P;Account=A1;" with index 0 gives
                    // "E1.P;Account=A1", then "E1.P", then "E1".
                    iM = Regex.Match(sTuple, kvp.Value.Dimension + @"=(?<" + kvp.Value.Dimension + @">.*);");
                    if (iM.Success)
                    {
                        sMemberId = iM.Groups[kvp.Value.Dimension].Value.Split(new char[] { ';' })[0].Split(new char[] { '.' })[nMemberIdIndex];
                        if (!oValidatedDimWrites.ContainsKey(kvp.Value.Dimension + "." + sMemberId))
                        {
                            // An empty write list for the dimension puts no limit on it, so the
                            // member is recorded as writable.
                            iDT = dFGlobals.GetApplicationData("DIMENSIONWRITES", kvp.Value.Model_Dimension);
                            if (iDT.Rows.Count == 0)
                            {
                                oValidatedDimWrites.Add(kvp.Value.Dimension + "." + sMemberId, 0);
                            }
                            else
                            {
                                // Rows.Find needs the table to have a primary key. A member that
                                // is absent from the write list is read-only.
                                iDR = iDT.Rows.Find(sMemberId);
                                if (iDR == null)//Not Found
                                {
                                    oValidatedDimWrites.Add(kvp.Value.Dimension + "." + sMemberId, 1);
                                    return 1;//Read Only
                                }
                                else if (nSign == 0)
                                {
                                    oValidatedDimWrites.Add(kvp.Value.Dimension + "." + sMemberId, 0);
                                }
                                else if (Convert.ToInt32(iDR["isLeafMember"]) == 1)
                                {
                                    oValidatedDimWrites.Add(kvp.Value.Dimension + "." + sMemberId, 0);
                                }
                                else // not leaf and nSign
                                {
                                    oValidatedDimWrites.Add(kvp.Value.Dimension + "." + sMemberId, 1);
                                    return 1; //Read Only
                                }
                            }
                        }
                        else //Found
                        {
                            if (oValidatedDimWrites[kvp.Value.Dimension + "." + sMemberId] == 1)
                            {
                                return 1; //Read Only
                            }
                        }
                    }
                    else//Not Found
                    {
                        // A secured dimension that does not appear in the tuple makes it
                        // read-only.
                        return 1; //Read Only
                    }
                }
            }

            string sLockedScenario;
            // The application's time dimension name, compared below with each lock dimension.
            string sDimension = dFGlobals.dFApplications[dFGlobals.dFCurrentApplication].dFCV.dFTimeDimension; //Default Time Dimension
            if (oLockedScenarios.Count > 0)
            {
                iM = Regex.Match(sTuple, sScenarioDimLabel + @"=(?<Scenario>.*);");
                if (iM.Success)
                {
                    sLockedScenario = iM.Groups["Scenario"].Value.Split(new char[] { ';' })[0].Split(new char[] { '.' })[nMemberIdIndex];
                    // A scenario with no entry in oLockedScenarios passes; one with an empty list
                    // is locked outright.
                    if (oLockedScenarios.ContainsKey(sLockedScenario) )
                    {
                        if (oLockedScenarios[sLockedScenario].Count == 0)
                        {
                            return 1; //Read Only
                        }
                        else
                        {
                            string sValidationKey, sLockedDimension;

                            for (int i = 0; i < oLockedScenarios[sLockedScenario].Count; i++)
                            {
                                // Keys are built from dot-free parts so they split back into four
                                // values for Rows.Find. Non-time: "Budget.Entity" becomes
                                // "Budget.Entity." and then "Budget.Entity..E1". Time:
                                // "Budget.Period" plus the hierarchy (index 0) or the first part
                                // of the time member, then the member.
                                sValidationKey = sLockedScenario + "." + oLockedScenarios[sLockedScenario][i];

                                if (sDimension == oLockedScenarios[sLockedScenario][i])
                                {
                                    sLockedDimension = "_Time_";
                                    // The time member is read from the "_Time_" entry of the
                                    // tuple, not from the time dimension's own name.
                                    iM = Regex.Match(sTuple, sLockedDimension + @"=(?<" + sLockedDimension + @">.*);");
                                    if (!iM.Success) //Time Dimension may be filtered not assigned tuple member
                                    {
                                        return 1; //Read Only
                                    }
                                    sTIds = iM.Groups[sLockedDimension].Value.Split(new char[] { ';' })[0].Split(new char[] { '.' });
                                    if (nMemberIdIndex == 0)
                                    {
                                        sValidationKey = sValidationKey + "." + sTimeHierarchy;
                                    }
                                    else
                                    {
                                        sValidationKey = sValidationKey + "." + sTIds[0];
                                    }
                                }
                                else
                                {
                                    sLockedDimension = oLockedScenarios[sLockedScenario][i];
                                    iM = Regex.Match(sTuple, sLockedDimension + @"=(?<" + sLockedDimension + @">.*);");
                                    if (!iM.Success) //Locked Dimension must be assigned.
                                    {
                                        return 1; //Read Only
                                    }
                                    sTIds = iM.Groups[sLockedDimension].Value.Split(new char[] { ';' })[0].Split(new char[] { '.' });
                                    sValidationKey = sValidationKey + ".";
                                }

                                sValidationKey = sValidationKey + "." + sTIds[nMemberIdIndex];

                                if (oValidatedLockedDimWrites.ContainsKey(sValidationKey))//Tuple Previously validated
                                {
                                    if (oValidatedLockedDimWrites[sValidationKey] == 1)
                                    {
                                        return 1; //Read Only
                                    }
                                }
                                else //Has not been validated
                                {
                                    // No lock row for the key means the tuple is read-only, and
                                    // that is recorded.
                                    DataRow? drOL = oDataLocks.Rows.Find(sValidationKey.Split(new char[] { '.' }));
                                    if (drOL == null)
                                    {
                                        oValidatedLockedDimWrites.Add(sValidationKey, 1);
                                        return 1;//Read Only - Locked tuple must be assigned
                                    }
                                    else //Validate Locked member is Leaf
                                    {
                                        // With a non-zero nSign a non-leaf locked member is
                                        // read-only; with nSign 0 any matching row passes.
                                        if (nSign != 0)
                                        {
                                            if (drOL["isLeafMember"].ToString() != "1")
                                            {
                                                oValidatedLockedDimWrites.Add(sValidationKey, 1);
                                                return 1; //We do not want to inherit
                                            }
                                        }
                                    }

                                    // Reached only when this lock dimension passed, so it is
                                    // recorded as writable.
                                    oValidatedLockedDimWrites.Add(sValidationKey, 0);
                                }
                            }
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Starts from the original tuple's pairs and replaces the value of each key that the
        /// override also has. Keys found only in the override are dropped. For example, original
        /// A=1 and B=2 with override B=9 and C=3 produce the pairs A=1 and B=9, each written as
        /// "key=value;" in the order dOTDims enumerates them.
        /// </summary>
        public static string OverrideTuple(string sOriginalTuple, string sOverrideTuple)
        {
            string sNewTuple = "";
            Dictionary<string, string> dOTDims = dFCommonFunctions.TupleToDictionary(sOriginalTuple, ";");

            foreach (KeyValuePair<string, string> sKVP in dFCommonFunctions.TupleToDictionary(sOverrideTuple, ";"))
            {
                if (dOTDims.ContainsKey(sKVP.Key))
                {
                    dOTDims[sKVP.Key] = sKVP.Value;
                }
            }
            foreach (KeyValuePair<string, string> sKVP in dOTDims)
            {
                sNewTuple = sNewTuple + sKVP.Key + "=" + sKVP.Value + ";";
            }

            return sNewTuple;
        }

        /// <summary>
        /// Sends tuple values and comments as LOADDATA jobs of at most LoadDataBatchSize entries;
        /// 1200 entries with size 500 go as 500, 500 and 200. sLoadDataHdr's {0} is filled with ""
        /// at first, then with the first non-empty server result for later batches. The header must
        /// open the element that "&lt;/job&gt;" closes. An empty oTuples sends nothing.
        /// </summary>
        public static void SubmitDataLoad(string sModel, string sLoadDataHdr, Dictionary<string, dFTupleValue> oTuples)
        {
            int nLoadCnt = 0;
            string sSFResults;
            string sRetVal = "";

            StringBuilder sTuples = new();
            StringBuilder sComments = new();

            string sLoadData = string.Format(sLoadDataHdr, "");

            foreach (dFTupleValue oTV in oTuples.Values)
            {
                nLoadCnt = nLoadCnt + 1;

                if (oTV.isComment)
                {
                    // SecurityElement.Escape replaces <, >, &, " and ' so keys and text cannot
                    // break the XML. Comments count toward the batch size too.
                    _ = sComments.Append("<data tuple=\"" + System.Security.SecurityElement.Escape($"{oTV.Key}") + "\">" + System.Security.SecurityElement.Escape($"{oTV.Text}") + "</data>");
                }
                else
                {
                    _ = sTuples.Append("<data tuple=\"" + System.Security.SecurityElement.Escape($"{oTV.Key}") + "\">" + System.Security.SecurityElement.Escape($"{oTV.Value}") + "</data>");
                }

                // The count starts at 1, so a batch size of zero or less is never reached and
                // everything goes in the final request.
                if (nLoadCnt == dFGlobals.ServerSettings.LoadDataBatchSize)
                {
                    sLoadData = sLoadData + "<tuples>" + sTuples.ToString() + "</tuples>";
                    sLoadData = sLoadData + "<comments>" + sComments.ToString() + "</comments></job>";
                    sSFResults = dFWSActions.SubmitRequest(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], sModel, "LOADDATA", "", sLoadData);
                    if (sSFResults != "")
                    {
                        if (sRetVal == "")
                        {
                            sRetVal = sSFResults;
                        }
                    }

                    nLoadCnt = 0;
                    _ = sComments.Clear();
                    _ = sTuples.Clear();
                    // Later batches carry the first non-empty result in their header; later
                    // results never replace it.
                    sLoadData = string.Format(sLoadDataHdr, sRetVal);
                }
            }

            // Sends the final partial batch. Its result is not used, and the method returns
            // nothing to the caller.
            if (nLoadCnt > 0)
            {
                sLoadData = sLoadData + "<tuples>" + sTuples.ToString() + "</tuples>";
                sLoadData = sLoadData + "<comments>" + sComments.ToString() + "</comments></job>";
                sSFResults = dFWSActions.SubmitRequest(dFGlobals.dFApplications[dFGlobals.dFCurrentApplication], sModel, "LOADDATA", "", sLoadData);

                _ = sComments.Clear();
                _ = sTuples.Clear();
            }
        }

    }
}
