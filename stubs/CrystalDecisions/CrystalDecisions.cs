// Stand-in for Crystal Reports, which the site's code names only in `using` lines: the two namespaces,
// empty. An empty namespace exists only inside the compilation that declares it, so the site project
// links this file into its own compile.
namespace CrystalDecisions.CrystalReports.Engine { }
namespace CrystalDecisions.Shared { }
