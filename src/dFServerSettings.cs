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
   
   } // public class dFServerSettings
}
