CREATE TABLE IF NOT EXISTS tblFundTransferRequest (
  sOrderID VARCHAR(50) PRIMARY KEY,
  sRequestQuery TEXT,
  sMemberPassword VARCHAR(100),
  IsResponseProcess BOOLEAN NOT NULL DEFAULT 0,
  sPaymentMode VARCHAR(20),
  sStatus VARCHAR(50),
  sTxnID VARCHAR(100),
  sRespMsg TEXT,
  sBankAccountNo VARCHAR(50)
);
DELIMITER //
CREATE OR REPLACE PROCEDURE stp_PGGetFundTransferRequest(IN pOrderID VARCHAR(50))
BEGIN
  IF EXISTS (SELECT 1 FROM tblFundTransferRequest WHERE sOrderID = pOrderID) THEN
    SELECT sRequestQuery, sMemberPassword, IsResponseProcess FROM tblFundTransferRequest WHERE sOrderID = pOrderID;
  ELSE
    SELECT -1 AS Error;
  END IF;
END//
CREATE OR REPLACE PROCEDURE stp_PGUpdateFundTransferResponse(IN pOrderID VARCHAR(50), IN pPaymentMode VARCHAR(20),
  IN pStatus VARCHAR(50), IN pTxnID VARCHAR(100), IN pRespMsg TEXT, IN pBankAccountNo VARCHAR(50))
BEGIN
  UPDATE tblFundTransferRequest SET sPaymentMode = pPaymentMode, sStatus = pStatus, sTxnID = pTxnID,
    sRespMsg = pRespMsg, sBankAccountNo = pBankAccountNo, IsResponseProcess = 1 WHERE sOrderID = pOrderID;
  SELECT sStatus FROM tblFundTransferRequest WHERE sOrderID = pOrderID;
END//
DELIMITER ;
