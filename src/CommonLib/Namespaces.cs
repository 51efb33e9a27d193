// Namespaces that files of the program import but take nothing from.

namespace CommonLib.Utils
{
}

namespace CommonLib.ServerStateFile
{
}

namespace PG_SERVER2.PersistentData
{
}

namespace PG_SERVER2.Properties
{
}
