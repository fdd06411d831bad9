#!/usr/bin/env bash
# Starts MariaDB, makes the database and its user (granted on that database alone), and starts the
# SQL Server stand-in on loopback, for the tests and the example. Settings: RMS_DATABASE, RMS_USER,
# RMS_PASSWORD (rms each), SQLSERVER_PORT (1433); RMS_FRESH=1 drops the database first.
# The stand-in's log is /tmp/sqlserver-stand-in.log.
set -e
here=$(cd "$(dirname "$0")" && pwd)
db=${RMS_DATABASE:-rms} user=${RMS_USER:-rms} password=${RMS_PASSWORD:-rms} port=${SQLSERVER_PORT:-1433}
mysqladmin ping >/dev/null 2>&1 || service mariadb start >/dev/null
[ -z "$RMS_FRESH" ] || mysql -e "DROP DATABASE IF EXISTS \`$db\`"
mysql -e "CREATE DATABASE IF NOT EXISTS \`$db\`;
  CREATE OR REPLACE USER '$user'@'localhost' IDENTIFIED BY '$password';
  GRANT ALL ON \`$db\`.* TO '$user'@'localhost';"
if ! (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then
  dotnet build -v q -nologo "$here/SqlServer.csproj" >/dev/null
  nohup dotnet "$here/bin/Debug/net10.0/SqlServer.dll" "$port" >/tmp/sqlserver-stand-in.log 2>&1 &
  for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
fi
