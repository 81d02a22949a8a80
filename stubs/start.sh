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

dotnet build --nologo -v q
mkdir -p .run/tmp "$SITE/files"
rm -rf "$SITE/bin" "$SITE/Modules"
mkdir -p "$SITE/bin" "$SITE/Modules/Weltara-IssueTracker/Admin"
cp stubs/site/* "$SITE/"
cp src/bin/Debug/net48/*.dll "$SITE/bin/"
cp src/Web/*.ascx "$SITE/Modules/Weltara-IssueTracker/"
cp src/Web/Admin/*.aspx "$SITE/Modules/Weltara-IssueTracker/Admin/"

[ -f .run/fastcgi.pid ] && kill "$(cat .run/fastcgi.pid)" 2>/dev/null || true
[ -f .run/nginx.pid ] && kill "$(cat .run/nginx.pid)" 2>/dev/null || true
sleep 1
setsid fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$FCGI_PORT >.run/fastcgi.log 2>&1 &
echo $! >.run/fastcgi.pid
cat >.run/nginx.conf <<CONF
pid $ROOT/.run/nginx.pid;
error_log $ROOT/.run/nginx.log;
events {}
http {
	access_log off;
	client_body_temp_path $ROOT/.run/tmp;
	client_max_body_size 20m;
	server {
		listen 127.0.0.1:$PORT;
		root $SITE;
		location = / { return 302 /Section.aspx/1; }
		location / {
			include /etc/nginx/fastcgi_params;
			fastcgi_split_path_info ^(.+\.aspx)(.*)\$;
			fastcgi_param PATH_INFO \$fastcgi_path_info;
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_pass 127.0.0.1:$FCGI_PORT;
		}
	}
}
CONF
nginx -c "$ROOT/.run/nginx.conf"
for i in $(seq 120); do
	[ "$(curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:$PORT/Section.aspx/1)" = 200 ] && break
	sleep 1
done
cat <<URLS
The site is at http://127.0.0.1:$PORT/ (section 1 with time tracking; section 2 without: /Section.aspx/2)
Sign in as admin or jane: http://127.0.0.1:$PORT/Login.aspx
Status types: http://127.0.0.1:$PORT/Modules/Weltara-IssueTracker/Admin/Admin.aspx?NodeId=1&SectionId=1
URLS
