/*
 * Names the configuration connection string that CommonMethods opens its database with.
 */
namespace FT.GenericBL
{
    public static class GenericConfigManager
    {
        public const string PG_CONN_STRING = "PGConnection";
    }
}
