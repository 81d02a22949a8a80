#!/usr/bin/env bash
# Starts the stand-in host site with the module on this machine: installs what is missing,
# starts MariaDB with the module's database, builds, lays the site out in .run/site and serves it
# with nginx and fastcgi-mono-server4 on 127.0.0.1.
set -e
cd "$(dirname "$0")/.."
ROOT=$PWD
SITE=$ROOT/.run/site
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}

if ! command -v mono >/dev/null || ! command -v mariadbd >/dev/null || ! command -v nginx >/dev/null || ! command -v fastcgi-mono-server4 >/dev/null; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mariadb-server nginx-light mono-fastcgi-server4
fi

if ! mysqladmin ping >/dev/null 2>&1; then
	(mysqld_safe >/dev/null 2>&1 &)
	for i in $(seq 60); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
fi
mysql -e "CREATE DATABASE IF NOT EXISTS issuetracker;
	CREATE USER IF NOT EXISTS 'issuetracker'@'127.0.0.1' IDENTIFIED BY 'issuetracker';
	GRANT ALL ON issuetracker.* TO 'issuetracker'@'127.0.0.1';"
if [ -z "$(mysql -N issuetracker -e "SHOW TABLES LIKE 'wit_issue'")" ]; then
	cat src/Database/schema.sql stubs/users.sql stubs/example.sql | mysql issuetracker
fi
