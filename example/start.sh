#!/usr/bin/env bash
# Builds the library, starts the SQL Server stand-in with the schema and the example rows, and
# serves the example site through fastcgi-mono-server4 behind nginx on 127.0.0.1.
# Ports come from SITE_PORT, FASTCGI_PORT and SQL_PORT. Stop it with Ctrl-C.
set -eu
cd "$(dirname "$0")/.."
SITE_PORT=${SITE_PORT:-8088}
FASTCGI_PORT=${FASTCGI_PORT:-9088}
SQL_PORT=${SQL_PORT:-14330}
site=$PWD/example
run=$site/obj
export MONO_IOMAP=all

dotnet build src/BackEnd.csproj -nologo -v q
dotnet build stubs/SqlServer/SqlServer.csproj -nologo -v q
rm -rf "$run" && mkdir -p "$run" "$site/bin"
cp src/bin/Debug/net48/BackEnd.dll src/bin/Debug/net48/SkySword.Web.UI.dll "$site/bin/"
conn="Data Source=127.0.0.1,$SQL_PORT;Initial Catalog=backend;User ID=sa;Password=backend"
cat > "$site/local.config" <<CONFIG
<appSettings>
  <add key="ConnCMS" value="$conn" />
  <add key="ConnExample" value="$conn" />
</appSettings>
CONFIG
cat > "$run/nginx.conf" <<CONFIG
user root;
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log $run/nginx-access.log;
  client_body_temp_path $run/body;
  fastcgi_temp_path $run/fastcgi;
  proxy_temp_path $run/proxy;
  uwsgi_temp_path $run/uwsgi;
  scgi_temp_path $run/scgi;
  server {
    listen 127.0.0.1:$SITE_PORT;
    root $site;
    index Default.aspx;
    location / {
      fastcgi_index Default.aspx;
      fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
CONFIG

trap 'kill $(jobs -p) 2>/dev/null; exit' EXIT INT TERM
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "$SQL_PORT" "$run/data.db" src/schema.sql example/example.sql > "$run/sqlserver.log" 2>&1 &
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$FASTCGI_PORT > "$run/fastcgi.log" 2>&1 &
nginx -c "$run/nginx.conf" -g 'daemon off;' &
url="http://127.0.0.1:$SITE_PORT/Default.aspx"
for i in $(seq 120); do
  curl -sf -o /dev/null "$url" && break
  sleep 1
done
echo "Example site: $url"
wait
