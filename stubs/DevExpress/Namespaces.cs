// Stand-in for the DevExpress ASP.NET controls, written for this project: the namespaces that the site's
// code names in `using` lines but takes nothing from. An empty namespace exists only inside the
// compilation that declares it, so this file is not compiled into DevExpress.Web.dll (its project
// removes it) but linked into the site's own compile.
namespace DevExpress.Web.ASPxClasses.Internal { }
namespace DevExpress.Web.ASPxCallback { }
namespace DevExpress.Web.ASPxMenu { }
