#!/usr/bin/env bash
# Builds the plug-in into the site's bin/, makes the What3WordsConfig database from the shipped schema with one
# row in each table, and serves the site on 127.0.0.1: the what3words API stand-in, fastcgi-mono-server4 for the
# site and nginx in front of it. Settings: W3W_API_VERSION (v3 or v2, default v3), PORT (default 8080),
# API_PORT (default 8091), FASTCGI_PORT (default 9091). Ctrl-C stops all three.
set -euo pipefail
cd "$(dirname "$0")"
version=${W3W_API_VERSION:-v3} port=${PORT:-8080} api_port=${API_PORT:-8091} fastcgi_port=${FASTCGI_PORT:-9091}
site=$PWD/src/components/What3Words/wml run=$PWD/.run db=$site/App_Data/What3WordsConfig.db
service=/What3WordsService/What3WordsService.asmx
dotnet build src/Talbenor.WML.What3Words.csproj -c Release -o "$site/bin" -nologo -v q
mkdir -p "$site/App_Data" "$run"
rm -f "$db"
sqlite3 "$db" < src/Configuration/What3WordsConfig.sql
sqlite3 "$db" "INSERT INTO ServiceConfig (ApiKey, ApiEndpoint) VALUES ('local-key', 'http://127.0.0.1:$api_port/$version/');
INSERT INTO ClientConfig (AutoSuggestServiceEndpoint, ForwardGeocodeServiceEndpoint, ReverseGeocodeServiceEndpoint, MapPinIconName)
VALUES ('$service/AutoSuggest', '$service/ForwardGeocode', '$service/ReverseGeocode', 'w3w_pin');"
cat > "$run/nginx.conf" <<EOF
daemon off;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
  access_log off;
  client_body_temp_path $run; proxy_temp_path $run; fastcgi_temp_path $run; uwsgi_temp_path $run; scgi_temp_path $run;
  server {
    listen 127.0.0.1:$port;
    root $site;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$fastcgi_port;
    }
  }
}
EOF
trap 'kill $(jobs -p) 2>/dev/null' EXIT
python3 stubs/what3words-api/w3w_api.py "$api_port" &
fastcgi-mono-server4 --applications=/:"$site" --socket=tcp:127.0.0.1:$fastcgi_port > "$run/fastcgi.log" 2>&1 &
nginx -c "$run/nginx.conf" &
echo "Serving http://127.0.0.1:$port/Default.aspx and http://127.0.0.1:$port$service (what3words API $version stand-in on 127.0.0.1:$api_port)"
wait
