#!/bin/bash
# Builds, starts the site, posts Paytm responses to the page and checks the database and the log.
cd "$(dirname "$0")" && dotnet build -nologo -v q && ./start.sh || exit 1
trap 'nginx -p "$PWD/" -c nginx.conf -s stop 2>/dev/null; kill $(cat src/logs/fastcgi.pid)' EXIT
K=0123456789abcdef R=$(date +%s%N) P=0 F=0
q() { mariadb -N pg -e "$1"; }
hex() { printf %s "$1" | od -An -tx1 | tr -d ' \n'; }
ok() { if [ "$2" = "$3" ]; then P=$((P+1)); else F=$((F+1)); echo "FAIL $1: '$2' != '$3'"; fi; }
logs() { cat src/logs/PG_*.log | grep -c "$1"; }
row() { q "SELECT CONCAT_WS(',',sStatus,sTxnID,sPaymentMode,sBankAccountNo,sRespMsg,IsResponseProcess) FROM tblFundTransferRequest WHERE sOrderID='$R$1'"; }
order() { q "INSERT INTO tblFundTransferRequest (sOrderID,sRequestQuery,sMemberPassword) VALUES ('$R$1','a|b|c|d|e|AC$1|g|h|i|$K','$K')"; }
sum() { # Paytm's checksum of the fields k=v, sorted by key, with salt abcd
  local h=$(printf '%s\n' "$@" | LC_ALL=C sort -t= -k1,1 | cut -d= -f2- | paste -sd'|')
  h=$(printf '%s|abcd' "$h" | sha256sum | cut -c1-64)abcd
  printf %s "$h" | openssl enc -aes-128-cbc -K $(hex $K) -iv $(hex '@@@@&&&&####$$$$') -base64 -A
}
post() { local a=() f; for f; do a+=(--data-urlencode "$f"); done; curl -s -o /dev/null "${a[@]}" http://127.0.0.1:8080/PaymentGateway/ResponsePaytm.aspx; }
fields() { echo ORDERID=$R$1 TXNID=T$1 GATEWAYNAME=HDFC PAYMENTMODE=$2 STATUS=${3:-TXN_SUCCESS} RESPMSG=Done; }
pay() { local f=($(fields "$@")); post "${f[@]}" CHECKSUMHASH=$(sum "${f[@]}"); }

order 1; order 2; order 3; order 5
pay 1 NB; pay 2 UPI
ok recorded "$(row 1)" "TXN_SUCCESS,T1,PAYTM,AC1,Done,1"
ok upi "$(row 2)" "TXN_SUCCESS,T2,UPIPAYTM,AC2,Done,1"
f=($(fields 3 NB)); post "${f[@]/TXNID=T3/TXNID=X3}" CHECKSUMHASH=$(sum "${f[@]}")
ok checksum "$(row 3)" "FAIL,X3,PAYTM,AC3,Invalid Checksum,1"
pay 1 NB TXN_FAILURE
ok once "$(row 1)" "TXN_SUCCESS,T1,PAYTM,AC1,Done,1"
ok processed-log "$(logs "Response processed for Order Id: ${R}1$")" 1
pay 4 NB
ok unknown-log "$(logs "Record not present for Order Id: ${R}4$")" 1
f=($(fields 5 NB)); post "${f[@]/PAYMENTMODE=NB/PAYMENTMODE=}"; post "${f[@]/TXNID=T5/}"
ok fields "$(row 5)" 0
ok fields-log "$(logs "Error response: .*ORDERID=${R}5")" 2

T=src/bin/GetRequestQuery
echo 'class T { static void Main(string[] a) { System.Console.Write(new PaymentGateway_ResponsePaytm().GetRequestQuery(a[0])); } }' > $T.cs
mcs -r:src/bin/PaymentGateway.dll -r:System.Web -out:$T.exe $T.cs && cp src/Web.config $T.exe.config
ok request-query "$(mono $T.exe ${R}2)" "a|b|c|d|e|AC2|g|h|i|$K"
ok request-query-unknown "$(mono $T.exe ${R}4)" ""
echo "$P passed, $F failed"
[ $F = 0 ]
