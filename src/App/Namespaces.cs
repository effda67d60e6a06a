// Project namespaces that the pages name in using lines and that hold nothing they call.
namespace EL_Web_Application { }
namespace EntityLayer.CommonELS { }
namespace EL_Import { }
namespace BusinessLogicLayer { }
namespace DataAccessLayer { }

namespace SecuritiSqlDataAccess
{
    /// <summary>Constructed by PayInOwnAccount; it calls nothing on it.</summary>
    public class ExcelFile { }
}

namespace DBOperations.BussinessLogic
{
    /// <summary>Constructed by frm_NSCCLMarginFO; it calls nothing on it.</summary>
    public class TransctionDescription { }
}
