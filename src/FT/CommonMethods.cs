/*
 * Hands an order's response fields from the posted collection, with the payment mode, to a stored
 * procedure, then logs and returns the sStatus of its first result row.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using FT.GenericBL;
using FT.iNetNet;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace FT.PG
{
    public static class CommonMethods
    {
        public static string ProcessBankResponse(string strPageName, string strPaymentMode, NameValueCollection data, string strReferrer)
        {
            Database objDB = DatabaseFactory.CreateDatabase(GenericConfigManager.PG_CONN_STRING);
            // Values bind by position, so this order must match the procedure's parameters; an
            // absent key passes null.
            DataSet dstResult = objDB.ExecuteDataSet("stp_PGUpdateFundTransferResponse", data["ORDERID"], strPaymentMode,
                data["STATUS"], data["TXNID"], data["RESPMSG"], data["sBankAccountNo"]);
            string strStatus = Convert.ToString(dstResult.Tables[0].Rows[0]["sStatus"]);
            LogWriter.WriteLog(strPageName, "ProcessBankResponse", "Order Id: " + data["ORDERID"] + ", status: " + strStatus + ", referrer: " + strReferrer, "PG");
            return strStatus;
        }
    }
}
