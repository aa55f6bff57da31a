#!/usr/bin/env bash
# Starts MariaDB, loads the schema, builds the site and serves it on http://127.0.0.1:8080/.
set -e
cd "$(dirname "$0")"
mysqladmin ping >/dev/null 2>&1 || service mariadb start
mysql -e "CREATE DATABASE IF NOT EXISTS pos; CREATE USER IF NOT EXISTS 'pos'@'localhost' IDENTIFIED BY 'pos'; GRANT ALL ON pos.* TO 'pos'@'localhost';"
mysql pos < db/schema.sql
dotnet build src
while pkill -f fastcgi-mono-server4; do sleep 1; done
setsid fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 > /tmp/redeem-fastcgi.log 2>&1 &
nginx -p "$PWD/nginx" -c nginx.conf -s reload 2>/dev/null || nginx -p "$PWD/nginx" -c nginx.conf
curl -fs -o /dev/null --retry 60 --retry-delay 1 --retry-all-errors "http://127.0.0.1:8080/RedeemManagementSetBranch.aspx?KeyID=0"
echo "Serving http://127.0.0.1:8080/RedeemManagementSetBranch.aspx?KeyID=<RedeemID>"
