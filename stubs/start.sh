#!/usr/bin/env bash
# Starts the panel server stand-in (stubs/PanelServer), then the app on the Android head's stand-in (stubs/Host),
# trusting the server's certificate; stops the server when the app ends. At panel login type localhost:PORT.
# PORT and CERT_FILE may be set from outside.
set -euo pipefail
cd "$(dirname "$0")/.."

PORT="${PORT:-5443}"
work="$(mktemp -d)"
CERT_FILE="${CERT_FILE:-$work/panel-cert.pem}"

setsid dotnet run --project stubs/PanelServer -- --port "$PORT" --cert-file "$CERT_FILE" >"$work/server.log" 2>&1 &
server=$!
trap 'kill -- -"$server" 2>/dev/null || true' EXIT

until grep -qs listening "$work/server.log"; do
	if ! kill -0 "$server" 2>/dev/null; then
		cat "$work/server.log" >&2
		exit 1
	fi
	sleep 0.5
done
echo "Panel server stand-in: localhost:$PORT (log: $work/server.log)"

SSL_CERT_FILE="$CERT_FILE" dotnet run --project stubs/Host
