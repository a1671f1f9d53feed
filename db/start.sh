#!/usr/bin/env bash
# Starts MariaDB (in place of a MySQL server) on 127.0.0.1:6033 with the password of the
# programs' connection strings, and loads schema.sql. Installs MariaDB where it is missing.
# A server already answering there is left alone. Running it twice does no harm.
set -e
cd "$(dirname "$0")"
port=6033
password=YOUR_PASSWORD
data=${SPICY_DB_DATA:-/var/tmp/spicy-invaders-db}

if ! command -v mariadbd >/dev/null || ! command -v mariadb >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends mariadb-server-core mariadb-client
fi

ping() { mariadb-admin -h127.0.0.1 -P$port -uroot -p$password --connect-timeout=2 ping >/dev/null 2>&1; }

if ! ping; then
    mkdir -p "$data"
    if [ ! -d "$data/mysql" ]; then
        mariadb-install-db --user="$(id -un)" --datadir="$data" >/dev/null
    fi
    setsid mariadbd --no-defaults --user="$(id -un)" --datadir="$data" --port=$port --bind-address=127.0.0.1 \
        --socket="$data/mariadb.sock" --pid-file="$data/mariadb.pid" --log-error="$data/mariadb.err" </dev/null >/dev/null 2>&1 &
    for i in $(seq 60); do
        mariadb-admin -S "$data/mariadb.sock" -uroot ping >/dev/null 2>&1 && break
        sleep 1
    done
    # root logs in through the socket as this user, and over TCP with the programs' password
    mariadb -S "$data/mariadb.sock" -uroot -e "ALTER USER root@localhost IDENTIFIED VIA unix_socket OR mysql_native_password USING PASSWORD('$password')"
    ping || { echo "MariaDB did not start on 127.0.0.1:$port, see $data/mariadb.err" >&2; exit 1; }
fi

mariadb -h127.0.0.1 -P$port -uroot -p$password < schema.sql
echo "MariaDB ready on 127.0.0.1:$port"
