// Project namespaces that the pages name in using lines and that hold nothing they call.
namespace EL_Web_Application { }
namespace EntityLayer.CommonELS { }
namespace EL_Import { }
namespace BusinessLogicLayer { }
namespace DataAccessLayer { }
namespace SecuritiSqlDataAccess { }
namespace DBOperations.BussinessLogic { }
