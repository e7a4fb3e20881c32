namespace pelroNix
{
   public class dFServerSettings
   {
      public bool HttpRequestKeepAlive=false;
      /// <summary>
      /// Timeouts are in seconds; for example LoadDataTimeoutSecs of 180 allows three minutes.
      /// </summary>
      public int ServiceTimeoutSecs=90;
      public int ServiceTraceLevel=2;      // 0=Off. 1=Error. 2=Information. 3=Warning. 4=Verbose.
      public int ServiceWaitSecs=15;
      public int SubmissionRetentionDays=60;
      public int SQLQueryTimeoutSecs=30;
      public int SSASQueryTimeoutSecs=30;
      public int ReportRunTimeoutSecs=30;
      public int LoadDataTimeoutSecs=180;
      public int AppCreateTimeoutSecs=300;
      public int AppConvertTimeoutSecs=300;
      public int AppDeployTimeoutSecs=300;
      public int WorkflowTimeoutSecs=120;
      /// <summary>
      /// Batch sizes count items per batch, so 50000 rows load as one batch.
      /// </summary>
      public int LoadDataBatchSize=50000;
      public int DFXValueBatchSize=5000;
      public dFMailServer MailServer=new dFMailServer();
      public string PBIUserId="";
      public string PBIAccessToken="";
      
      public dFServerSettings()
      {
      }

      /// <summary>
      /// The settings in force: the defaults until a connection exists, then the values the
      /// server's settings table holds for the fields of the same name (timeouts, batch sizes,
      /// trace level, ... and the mail server's MailServer, Port, AuthenticationType and
      /// FromEmailAddress). Columns the server does not send keep their current value.
      /// </summary>
      public static dFServerSettings GetWebService()
      {
         dFServerSettings oSettings = dFGlobals.ServerSettings ?? new dFServerSettings();
         if (dFGlobals.dFConnection == null || !dFGlobals.dFConnection.isConnected)
         {
            return oSettings;
         }

         System.Data.DataTable dtSettings = dFWSActions.GetServerSettings();
         if (dtSettings == null || dtSettings.Rows.Count == 0)
         {
            return oSettings;
         }

         foreach (System.Data.DataColumn oColumn in dtSettings.Columns)
         {
            object oValue = dtSettings.Rows[0][oColumn];
            if (oValue == System.DBNull.Value)
            {
               continue;
            }
            // the mail server's host name; its port, authentication and sender are fields of dFMailServer
            if (oColumn.ColumnName == "MailServer")
            {
               oSettings.MailServer.SMTPServer.Server = oValue.ToString();
               continue;
            }
            object oTarget = oSettings;
            System.Reflection.FieldInfo oField = typeof(dFServerSettings).GetField(oColumn.ColumnName);
            if (oField == null)
            {
               oTarget = oSettings.MailServer;
               oField = typeof(dFMailServer).GetField(oColumn.ColumnName);
            }
            if (oField == null)
            {
               continue;
            }
            try
            {
               if (oField.FieldType == typeof(int))
                  oField.SetValue(oTarget, System.Convert.ToInt32(oValue));
               else if (oField.FieldType == typeof(bool))
                  oField.SetValue(oTarget, System.Convert.ToBoolean(oValue));
               else if (oField.FieldType == typeof(string))
                  oField.SetValue(oTarget, oValue.ToString());
            }
            catch (System.FormatException)
            {
               // a value of the wrong form keeps the setting as it was
            }
         }
         return oSettings;
      }
   
   } // public class dFServerSettings
}
