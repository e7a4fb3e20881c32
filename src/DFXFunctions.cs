/*
 * Exposes worksheet functions through COM and passes each call on to the object published by the
 * Excel COM add-in registered as "pelroNix". When Excel connects through IDTExtensibility2, the
 * class stores the host Application and the add-in object in two static fields, and it clears both
 * on disconnection. Each worksheet function fetches the add-in object again if the cached field is
 * null, then hands its arguments unchanged to that object and returns the result. The registration
 * hooks write the Programmable key and the InprocServer32 default value under this class's CLSID
 * so that Excel can see the class as an automation add-in.
 */
using System;
using System.Runtime.InteropServices;
using Extensibility;
using Microsoft.Win32;

namespace pelroNix
{
    /// <summary>
    /// GetSubKeyName builds every registry path from this CLSID, so changing it moves the keys that
    /// RegisterFunction writes and UnregisterFunction deletes.
    /// </summary>
    [Guid("C4D105E7-9C4C-4214-A17F-655864D1D434")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]

    public class DFXFunctions : IFunctions, Extensibility.IDTExtensibility2
    {
        /// <summary>
        /// Static, so every instance shares it; OnConnection sets it, OnDisconnection clears it,
        /// and each worksheet function sets it again when it is null.
        /// </summary>
        private static IdFSharedClass efptAddIn;
        /// <summary>
        /// Set only in OnConnection; the functions read it whenever they have to fetch the add-in
        /// object again.
        /// </summary>
        private static Microsoft.Office.Interop.Excel.Application excelApp;

        /// <summary>
        /// COM activation needs a public parameterless constructor.
        /// </summary>
        public DFXFunctions()
        {
        }

        #region IDTExtensibility2 Members

        /// <summary>
        /// Left empty, as are OnBeginShutdown and OnStartupComplete; they exist only to satisfy
        /// IDTExtensibility2.
        /// </summary>
        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
        }

        // Called when COM Add-in is loaded
        // Get a reference to the Excel object as well as any other necessary actions upon load

        public void OnConnection(object Application, Extensibility.ext_ConnectMode ConnectMode, object AddInInst, ref Array custom)
        {

            excelApp = Application as Microsoft.Office.Interop.Excel.Application;

            // Ties this class to the add-in registered under the ProgID "pelroNix". If that add-in
            // is not loaded, Item throws, and connection fails.
            efptAddIn = excelApp.COMAddIns.Item("pelroNix").Object;
        }

        /// <summary>
        /// Drops both static references; the next OnConnection sets them again.
        /// </summary>
        public void OnDisconnection(Extensibility.ext_DisconnectMode RemoveMode, ref Array custom)
        {
            efptAddIn = null;
            excelApp = null;
        }

        public void OnStartupComplete(ref Array custom)
        {
        }

        #endregion
        #region COM Registration Functions

        [ComRegisterFunction]
        public static void RegisterFunction(Type type)
        {
            // The same variable holds two keys in turn: first the created Programmable key, then
            // the writable InprocServer32 key that receives the value below.
            Microsoft.Win32.RegistryKey registryKey;

            // Create the sub key that will be seen by Excel and register the AddIn

            registryKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(GetSubKeyName(type, "Programmable")); 

            // Assign the mscoree.dll to the InProcServer32

            registryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(GetSubKeyName(type, "InprocServer32"), true);

            // An empty name writes the key's default value; with a system directory of
            // C:\Windows\system32 it becomes C:\Windows\system32\mscoree.dll, the runtime shim
            // that loads managed COM servers.
            registryKey.SetValue("", System.Environment.SystemDirectory + @"\mscoree.dll",
                Microsoft.Win32.RegistryValueKind.String);
        }

        /// <summary>
        /// Removes only the Programmable key, and passing false means a missing key raises no
        /// exception.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterFunction(Type type)
        {
            // Delete the sub key that was used to register the AddIn

            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey(GetSubKeyName(type, "Programmable"), false);
        }

        //
        // Get the full path of the registry at which the plugin is being registered
        //

        private static string GetSubKeyName(Type type, string subKeyName)
        {
            // For this class the result is CLSID\{C4D105E7-9C4C-4214-A17F-655864D1D434}\ followed
            // by the sub key name, e.g. \Programmable.
            System.Text.StringBuilder keyName = new System.Text.StringBuilder();
            keyName.Append(@"CLSID\{");
            // Guid.ToString gives lowercase hex, so it is uppercased to match the braced CLSID
            // form.
            keyName.Append(type.GUID.ToString().ToUpper());
            keyName.Append(@"}\");
            keyName.Append(subKeyName);

            return keyName.ToString();
        }

        #endregion

        // OLD code for command support (for those used to DFX syntax)

        public object DFXValue(
            [Optional] object MemberCellRef1,
            [Optional] object MemberCellRef2,
            [Optional] object MemberCellRef3,
            [Optional] object MemberCellRef4,
            [Optional] object MemberCellRef5,
            [Optional] object MemberCellRef6,
            [Optional] object MemberCellRef7,
            [Optional] object MemberCellRef8,
            [Optional] object MemberCellRef9,
            [Optional] object MemberCellRef10,
            [Optional] object MemberCellRef11,
            [Optional] object MemberCellRef12,
            [Optional] object MemberCellRef13,
            [Optional] object MemberCellRef14,
            [Optional] object MemberCellRef15,
            [Optional] object MemberCellRef16,
            [Optional] object MemberCellRef17,
            [Optional] object MemberCellRef18,
            [Optional] object MemberCellRef19,
            [Optional] object MemberCellRef20
            )
        { 
            // Fetches the add-in object again when the cache is null, as it is after
            // OnDisconnection; this reads excelApp, so OnConnection must already have run. Every
            // function below starts with the same step.
            if ( efptAddIn == null ) { efptAddIn = excelApp.COMAddIns.Item("pelroNix").Object; }

            // All twenty slots are passed in order, including any the caller left out, so the
            // add-in object receives exactly what Excel supplied.
            return efptAddIn.DFXValue(MemberCellRef1, MemberCellRef2, MemberCellRef3, MemberCellRef4, MemberCellRef5, MemberCellRef6, MemberCellRef7, MemberCellRef8, MemberCellRef9, MemberCellRef10, MemberCellRef11, MemberCellRef12, MemberCellRef13, MemberCellRef14, MemberCellRef15, MemberCellRef16, MemberCellRef17, MemberCellRef18, MemberCellRef19, MemberCellRef20);
        }

        /// <summary>
        /// Unlike DFXValue, the first parameter, Value, is required; the twenty member references
        /// after it are optional and are passed on in the same order.
        /// </summary>
        public object DFXSend(
            object Value,
            [Optional]
            object MemberCellRef1,
            [Optional]
            object MemberCellRef2,
            [Optional]
            object MemberCellRef3,
            [Optional]
            object MemberCellRef4,
            [Optional]
            object MemberCellRef5,
            [Optional]
            object MemberCellRef6,
            [Optional]
            object MemberCellRef7,
            [Optional]
            object MemberCellRef8,
            [Optional]
            object MemberCellRef9,
            [Optional]
            object MemberCellRef10,
            [Optional]
            object MemberCellRef11,
            [Optional]
            object MemberCellRef12,
            [Optional]
            object MemberCellRef13,
            [Optional]
            object MemberCellRef14,
            [Optional]
            object MemberCellRef15,
            [Optional]
            object MemberCellRef16,
            [Optional]
            object MemberCellRef17,
            [Optional]
            object MemberCellRef18,
            [Optional]
            object MemberCellRef19,
            [Optional]
            object MemberCellRef20
            )
             {
            if ( efptAddIn == null ) { efptAddIn = excelApp.COMAddIns.Item("pelroNix").Object; }

            return efptAddIn.DFXSend(Value, MemberCellRef1, MemberCellRef2, MemberCellRef3, MemberCellRef4, MemberCellRef5, MemberCellRef6, MemberCellRef7, MemberCellRef8, MemberCellRef9, MemberCellRef10, MemberCellRef11, MemberCellRef12, MemberCellRef13, MemberCellRef14, MemberCellRef15, MemberCellRef16, MemberCellRef17, MemberCellRef18, MemberCellRef19, MemberCellRef20);
        }
        
        /// <summary>
        /// Passes both arguments through unchanged and returns whatever object the add-in produces.
        /// </summary>
        public object DFXProperty(object sMemberUniqueId, object sProperty)
        {
            if ( efptAddIn == null ) { efptAddIn = excelApp.COMAddIns.Item("pelroNix").Object; }

            return efptAddIn.DFXProperty(sMemberUniqueId, sProperty);
        }

        /// <summary>
        /// Returns the add-in's string for the given dimension argument, with no processing here.
        /// </summary>
        public string DFXCurrentMember(object sDimension)
        {
            if ( efptAddIn == null ) { efptAddIn = excelApp.COMAddIns.Item("pelroNix").Object; }
            
            return efptAddIn.DFXCurrentMember(sDimension);
        }

        /// <summary>
        /// The offset and level arguments stay typed as object, so any conversion happens in the
        /// add-in.
        /// </summary>
        public string DFXTimeOffset(object sMemberUniqueId, object nTimeOffset, object sLevelName)
        {
            if ( efptAddIn == null ) { efptAddIn = excelApp.COMAddIns.Item("pelroNix").Object; }
            
            return efptAddIn.DFXTimeOffset(sMemberUniqueId, nTimeOffset, sLevelName);
        }

        /// <summary>
        /// The five arguments go through in their declared order: start member and offset, end
        /// member and offset, then level name.
        /// </summary>
        public string DFXTimeOffsetRange(object sMemberTimeStart, object nStartOffset, object sMemberTimeEnd, object nEndOffset, object sLevelName)
        {
            if ( efptAddIn == null ) { efptAddIn = excelApp.COMAddIns.Item("pelroNix").Object; }
            
            return efptAddIn.DFXTimeOffsetRange(sMemberTimeStart, nStartOffset, sMemberTimeEnd, nEndOffset, sLevelName);
        }

        /// <summary>
        /// The four arguments are handed over in order, with no defaults applied here.
        /// </summary>
        public string DFXList(object sMemberUniqueId, object bExcludeCurrentMember, object sIncludeParentLevelMembers, object nExpandLevels)
        {
            if ( efptAddIn == null ) { efptAddIn = excelApp.COMAddIns.Item("pelroNix").Object; }
            
            return efptAddIn.DFXList(sMemberUniqueId, bExcludeCurrentMember, sIncludeParentLevelMembers,nExpandLevels );
        }

        /// <summary>
        /// sObjectType is a required string, while sLabel is optional and is passed even when
        /// omitted.
        /// </summary>
        public object DFXInfo(
            string sObjectType,
            [Optional]
            object sLabel
            )
        {
            if ( efptAddIn == null ) { efptAddIn = excelApp.COMAddIns.Item("pelroNix").Object; }
            
            return efptAddIn.DFXInfo(sObjectType, sLabel);
        }

        /// <summary>
        /// Calls the same add-in method as DFXRefreshWorkbook; here the first flag is false, and
        /// the second is true in both.
        /// </summary>
        public bool DFXRefreshWorksheet()
        {
            if ( efptAddIn == null ) { efptAddIn = excelApp.COMAddIns.Item("pelroNix").Object; }
            
            return efptAddIn.DFXRefreshWorksheet(false,true);

        }

        /// <summary>
        /// The same call as DFXRefreshWorksheet, with the first flag set to true.
        /// </summary>
        public bool DFXRefreshWorkbook()
        {
            if ( efptAddIn == null ) { efptAddIn = excelApp.COMAddIns.Item("pelroNix").Object; }
            
            return efptAddIn.DFXRefreshWorksheet(true,true);
  
        }

        /// <summary>
        /// Uses the single-flag DFXSend on the add-in, not the multi-argument one that the DFXSend
        /// above calls; false here and true in DFXSendWorkbook.
        /// </summary>
        public bool DFXSendWorksheet()
        {
            if ( efptAddIn == null ) { efptAddIn = excelApp.COMAddIns.Item("pelroNix").Object; }
            
            return efptAddIn.DFXSend(false);
        }

        /// <summary>
        /// Passes true to the same single-flag DFXSend that DFXSendWorksheet calls with false.
        /// </summary>
        public bool DFXSendWorkbook()
        {
            if ( efptAddIn == null ) { efptAddIn = excelApp.COMAddIns.Item("pelroNix").Object; }
            
            return efptAddIn.DFXSend(true);
        }

        /// <summary>
        /// Takes no arguments and returns the add-in's boolean result directly.
        /// </summary>
        public bool DFXPublishBook()
        {
            if ( efptAddIn == null ) { efptAddIn = excelApp.COMAddIns.Item("pelroNix").Object; }
            
            return efptAddIn.DFXPublishBook();
        }
    }
}
