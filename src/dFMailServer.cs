/*
 * Holds a mail server's connection, port, authentication type and sender address, defaulting to
 * port 25 and "None".
 */
namespace pelroNix
{
   public class dFMailServer
   {
      public dFConnection SMTPServer=new dFConnection();
      public int Port=25;
      public string AuthenticationType="None";
      public string FromEmailAddress="";

      public dFMailServer()
      {
      }
   
   } // public class dFMailServer
}
