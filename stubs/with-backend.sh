#!/usr/bin/env bash
# Stand-in for the phone's network: points the app's server names at this machine, starts the wallet backend
# stand-in (stubs/WalletServer) with a certificate that it trusts, runs the command given, then stops the server.
# The server's output goes to $WALLET_SERVER_LOG (default: a new temporary file, named at start).
set -u
here=$(cd "$(dirname "$0")" && pwd)
names="api.wallet.example api.wallet-backend.example"
grep -q "^127.0.0.1 $names\$" /etc/hosts || echo "127.0.0.1 $names" >> /etc/hosts

SSL_CERT_FILE_BEFORE=${SSL_CERT_FILE:-/etc/ssl/certs/ca-certificates.crt}
export SSL_CERT_FILE=$(mktemp --suffix=.pem)
cat "$SSL_CERT_FILE_BEFORE" > "$SSL_CERT_FILE" 2>/dev/null
log=${WALLET_SERVER_LOG:-$(mktemp --suffix=.log)}
echo "wallet server log: $log" >&2

dotnet build "$here/WalletServer" -v q -nologo > "$log" 2>&1 || { cat "$log" >&2; exit 1; }
dotnet "$here/WalletServer/bin/Debug/net10.0/WalletServer.dll" >> "$log" 2>&1 &
server=$!
for _ in $(seq 1 100); do
  curl -s -o /dev/null --cacert "$SSL_CERT_FILE" https://api.wallet.example/getrandomwallet && break
  kill -0 "$server" 2>/dev/null || { cat "$log" >&2; exit 1; }
  sleep 0.2
done

"$@"
status=$?
kill "$server"
wait "$server" 2>/dev/null
rm -f "$SSL_CERT_FILE"
exit $status
