// Stand-in for Enterprise Library Data: runs stored procedures through MySqlConnector.
using System.Configuration;
using System.Data;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        public static Database CreateDatabase(string name)
        {
            return new Database(ConfigurationManager.ConnectionStrings[name].ConnectionString);
        }
    }

    public class Database
    {
        private readonly string strConnection;

        public Database(string connectionString)
        {
            strConnection = connectionString;
        }

        public DataSet ExecuteDataSet(string storedProcedureName, params object[] parameterValues)
        {
            using (MySqlConnection objConnection = new MySqlConnection(strConnection))
            using (MySqlCommand objCommand = new MySqlCommand(storedProcedureName, objConnection) { CommandType = CommandType.StoredProcedure })
            {
                objConnection.Open();
                MySqlCommandBuilder.DeriveParameters(objCommand);
                // Enterprise Library rejects a value count unequal to the parameter count; this
                // stub assigns nothing to trailing parameters and throws only on surplus values.
                for (int i = 0; i < parameterValues.Length; i++)
                {
                    objCommand.Parameters[i].Value = parameterValues[i];
                }
                DataSet dstResult = new DataSet();
                new MySqlDataAdapter(objCommand).Fill(dstResult);
                return dstResult;
            }
        }
    }
}
