/*
 * Handles the Paytm callback posted to this page. When the form carries ORDERID, TXNID and
 * non-empty GATEWAYNAME and PAYMENTMODE, Page_Load copies the fields, loads the stored fund
 * transfer request for the order, and skips the order if it is missing or already processed.
 * Otherwise it checks the Paytm checksum with ValidateCheckSum, using a key taken from the stored
 * request, and passes the fields to CommonMethods.ProcessBankResponse. Any other post is only
 * logged, and exceptions are logged rather than rethrown.
 */
using FT.iNetNet;
using FT.GenericBL;
using FT.PG;
using Paytm;
using System;
using System.Data;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Microsoft.Practices.EnterpriseLibrary.Data;

public partial class PaymentGateway_ResponsePaytm : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        LogWriter.WriteLog("ResponsePaytm.aspx", "Page_Load", "Paytm webhook called ", "PG");
        Database objDB = null;
        objDB = DatabaseFactory.CreateDatabase(GenericConfigManager.PG_CONN_STRING);
        DataSet dstResult = new DataSet();
        NameValueCollection data = new NameValueCollection();
        Dictionary<string,string> dctResult = new Dictionary<string,string>();

        string strResult = string.Empty;
        string strPaymentMode = string.Empty;
        string strRequestQuery = string.Empty;
        string strOrderID = string.Empty;
        String[] strRequestQueryData = null;
        // Stays true when the lookup returns no rows or none of the expected columns, so
        // processing then goes ahead with an empty merchant key.
        bool isProcess = true;
        string strPaytmCheckSum = string.Empty;
        string strMemberPassword = string.Empty;
        try
        {
            if (Request.Form != null && Request.Form.Count > 0 && Request.Form.AllKeys.Contains("ORDERID") && Request.Form.AllKeys.Contains("TXNID") && Convert.ToString(Request.Form["GATEWAYNAME"]) != "" && Convert.ToString(Request.Form["PAYMENTMODE"]) != "")
            {
                strResult = Convert.ToString(Request.Form);
                LogWriter.WriteLog("ResponsePaytm.aspx", "Page_Load", "Bank response: " + strResult, "PG");
                foreach (string key in Request.Form.Keys)
                {
                    
                    // The checksum value is kept out of dctResult because the signature is checked
                    // over the remaining fields. The data collection still receives every field,
                    // including CHECKSUMHASH.
                    if (key.Equals("CHECKSUMHASH"))
                    {
                        strPaytmCheckSum = Request.Form[key];
                    }
                    else
                    {
                        dctResult.Add(key.Trim(), Request.Form[key].Trim());
                    }
                    

                    data.Add(key.Trim(), Request.Form[key].Trim());
                }
                strOrderID =Convert.ToString( data["ORDERID"]);
                // Only NB and UPI are mapped; any other mode leaves strPaymentMode empty when it
                // reaches ProcessBankResponse.
                if (data["PAYMENTMODE"] == "NB")
                {
                    strPaymentMode = "PAYTM";
                }
                else if (data["PAYMENTMODE"] == "UPI")
                {
                    strPaymentMode = "UPIPAYTM";
                }

                // The first row either carries an Error column set to -1 when the order is
                // unknown, or the request details checked below.
                dstResult = objDB.ExecuteDataSet("stp_PGGetFundTransferRequest", strOrderID);

                if (dstResult.Tables[0].Rows.Count > 0)
                {
                    if (dstResult.Tables[0].Columns.Contains("Error") && Convert.ToString(dstResult.Tables[0].Rows[0]["Error"]) == "-1")
                    {
                        isProcess = false;
                        LogWriter.WriteLog("ResponsePaytm.aspx", "Page_Load", "Record not present for Order Id: " + strOrderID, "PG");
                    }
                    else  if (dstResult.Tables[0].Columns.Contains("IsResponseProcess") && Convert.ToBoolean(dstResult.Tables[0].Rows[0]["IsResponseProcess"]))
                    {
                        isProcess = false;
                        LogWriter.WriteLog("ResponsePaytm.aspx", "Page_Load", "Response processed for Order Id: " + strOrderID, "PG");
                    }
                    else if (dstResult.Tables[0].Columns.Contains("sRequestQuery"))
                    {
                        strRequestQuery = Convert.ToString(dstResult.Tables[0].Rows[0]["sRequestQuery"]);
                        // The stored request is pipe-delimited and needs at least ten fields:
                        // field 9 is the checksum key and field 5 the bank account number. A
                        // shorter string throws, which the outer catch only logs.
                        strRequestQueryData = strRequestQuery.Split('|');
                        strMemberPassword = strRequestQueryData[9];
                        data.Add("sBankAccountNo",strRequestQueryData[5]);
                        isProcess = true;
                    }
                }

                if (isProcess)
                {

                    // A failed checksum does not stop processing. Set replaces STATUS and RESPMSG,
                    // so ProcessBankResponse receives a failure in place of whatever Paytm
                    // reported.
                    if (!ValidateCheckSum(dctResult, strMemberPassword, strPaytmCheckSum))
                    {
                        data.Set("STATUS", "FAIL");
                        data.Set("RESPMSG", "Invalid Checksum");
                    }
                    strResult = CommonMethods.ProcessBankResponse("ResponsePaytm.aspx", strPaymentMode, data, Convert.ToString(Request.UrlReferrer));
                    LogWriter.WriteLog("ResponsePaytm.aspx", "Page_Load", "Response processing completed for Order Id: " + strOrderID, "PG");
                    
                }
                else
                {
                    LogWriter.WriteLog("ResponsePaytm.aspx", "Page_Load", "Response not processed for Order Id: " + strOrderID, "PG");
                }

            }
            else
            {
                if (Request.Form != null && Request.Form.Count > 0)
                {
                    // This branch reads the form or query string only so the unexpected callback
                    // can be logged.
                    data = Request.Form;
                    strResult = Convert.ToString(data);
                }
                else if (Request.QueryString.Keys.Count > 0)
                {
                    strResult = Convert.ToString(Request.QueryString);
                }
                LogWriter.WriteLog("ResponsePaytm.aspx", "Page_Load", "Error response: " + strResult, "PG");
            }
        }
        catch (Exception ex)
        {
            // Only the message is logged, and the page still returns a normal response to the
            // caller.
            LogWriter.WriteLog("ResponsePaytm.aspx", "Page_Load", ex.Message, "PG");
        }
    }

    /// <summary>
    /// Runs the same stored procedure as Page_Load and returns sRequestQuery from the first row. It
    /// returns an empty string when there are no rows or an exception is logged.
    /// </summary>
    public string GetRequestQuery(string strOrderID)
    {

        string strRequestQuery = string.Empty;
        try
        {
            Database objDB = null;
            objDB = DatabaseFactory.CreateDatabase(GenericConfigManager.PG_CONN_STRING);
            DataSet dstResult = new DataSet();
            dstResult = objDB.ExecuteDataSet("stp_PGGetFundTransferRequest", strOrderID);
            if (dstResult.Tables[0].Rows.Count > 0)
            {
                strRequestQuery = Convert.ToString(dstResult.Tables[0].Rows[0]["sRequestQuery"]);
                string merchantKey = Convert.ToString(dstResult.Tables[0].Rows[0]["sMemberPassword"]);
            }

        }
        catch (Exception ex)
        {
            LogWriter.WriteLog("ResultUPIRazorPay.aspx.cs", "GetRazorpayRequest", ex.ToString());
        }
        return strRequestQuery;

    }
    /// <summary>
    /// Returns false both when the signature does not match and when verifySignature throws, so the
    /// caller treats either case as an invalid checksum.
    /// </summary>
    public bool ValidateCheckSum(Dictionary<string, string> dctParams,String strMerchantKey,String strPaytmCheckSum)
    {
        bool isValid = false;
        try
        {
            isValid = Checksum.verifySignature(dctParams, strMerchantKey, strPaytmCheckSum);
        }
        catch (Exception ex)
        {
            LogWriter.WriteLog("ResponsePaytm.aspx", "ValidateCheckSumHash", ex.Message, "PG");
        }
        return isValid;
    }
}
