#!/usr/bin/env bash
# bash run.sh test   installs what is missing, sets up MariaDB, builds and runs the tests
# bash run.sh start  the same set-up, then serves the API on 127.0.0.1:${PORT:-8080}
set -euo pipefail
cd "$(dirname "$0")"

packages="mono-complete mariadb-server unixodbc odbc-mariadb mono-fastcgi-server4 nginx-light"
if ! dpkg -s $packages >/dev/null 2>&1; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi

mariadb-admin ping >/dev/null 2>&1 || service mariadb start
mariadb -e "create database if not exists tellera;
  create user if not exists 'tellera'@'localhost' identified by 'tellera';
  grant all on tellera.* to 'tellera'@'localhost';"
mariadb tellera < db/schema.sql

dotnet build src/tellera.buyer.csproj

case "${1:-test}" in
  test)
    if [ -d tests ]; then dotnet test tests; fi
    ;;
  start)
    port=${PORT:-8080}
    fastcgi_port=$((port + 1))
    fastcgi-mono-server4 --applications=/:"$PWD/src" --socket=tcp:127.0.0.1:$fastcgi_port &
    trap 'kill $!' EXIT
    sed -e "s|SRC_DIR|$PWD/src|" -e "s|FASTCGI_PORT|$fastcgi_port|" -e "s|PORT|$port|" nginx.conf > /tmp/tellera-nginx.conf
    echo "serving on http://127.0.0.1:$port/"
    nginx -c /tmp/tellera-nginx.conf
    ;;
esac
