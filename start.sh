#!/bin/bash
# Starts MariaDB with the schema and serves src/ on http://127.0.0.1:8080 (build first).
cd "$(dirname "$0")" && mkdir -p src/logs || exit 1
service mariadb start >/dev/null || exit 1
mariadb -e "CREATE DATABASE IF NOT EXISTS pg; CREATE USER IF NOT EXISTS pg@'127.0.0.1' IDENTIFIED BY 'pg';
  GRANT ALL ON pg.* TO pg@'127.0.0.1'" && mariadb pg < db/schema.sql || exit 1
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 > src/logs/fastcgi.out 2>&1 &
echo $! > src/logs/fastcgi.pid
nginx -p "$PWD/" -c nginx.conf || exit 1
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/PaymentGateway/ResponsePaytm.aspx && exit 0; sleep 1; done
exit 1
