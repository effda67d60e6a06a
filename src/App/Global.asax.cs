namespace ASP
{
    /// <summary>The application class that the pages name; Global.asax inherits it.</summary>
    public class global_asax : System.Web.HttpApplication
    {
    }
}
