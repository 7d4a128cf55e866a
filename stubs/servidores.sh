#!/bin/bash
# Installs what BrileNex needs and is missing (Debian's mono-devel and mariadb-server), starts a
# private MariaDB on 127.0.0.1:3307 (data in /tmp/brilenex), loads sql/ (appman, and the store
# database loja), then builds and starts the stand-in servers (stubs/servidor) on ports 63313
# and 63199, with DDNS code 1 at 127.0.0.1. Does nothing twice.
set -e
cd "$(dirname "$0")/.."
D=/tmp/brilenex
if [ "$(dpkg-query -W -f='${db:Status-Abbrev}' mono-devel mariadb-server 2>/dev/null)" != "ii ii " ]; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends mono-devel mariadb-server
fi
SQL="mariadb -h127.0.0.1 -P3307 -uroot"
if ! $SQL -e "" 2>/dev/null; then
  mkdir -p $D
  [ -d $D/db/mysql ] || mariadb-install-db --user=root --datadir=$D/db --auth-root-authentication-method=normal >$D/install.log 2>&1
  nohup mariadbd --user=root --datadir=$D/db --port=3307 --bind-address=127.0.0.1 --socket=$D/db.sock >$D/db.log 2>&1 &
  for i in $(seq 60); do $SQL -e "" 2>/dev/null && break; sleep 1; done
fi
$SQL <sql/appman.sql
$SQL -e "CREATE DATABASE IF NOT EXISTS loja"
$SQL loja <sql/loja.sql
if ! (echo >/dev/tcp/127.0.0.1/63313) 2>/dev/null; then
  dotnet build stubs/servidor -v q -nologo >$D/build.log || { cat $D/build.log; exit 1; }
  nohup mono stubs/servidor/bin/Debug/net48/servidor.exe "Server=127.0.0.1;Port=3307;Uid=root;Pwd=" 1=127.0.0.1 >$D/servidor.log 2>&1 &
  for i in $(seq 30); do (echo >/dev/tcp/127.0.0.1/63313) 2>/dev/null && break; sleep 1; done
fi
