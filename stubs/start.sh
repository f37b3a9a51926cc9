#!/usr/bin/env bash
# Installs what is missing and starts, on this machine (127.0.0.1), everything the API talks to:
# PostgreSQL, Redis, a local SMTP server (aiosmtpd) and the stand-ins under stubs/*/start.sh.
set -euo pipefail
cd "$(dirname "$0")"

need=()
command -v pg_ctlcluster >/dev/null || need+=(postgresql)
command -v redis-server >/dev/null || need+=(redis-server)
python3 -c 'import aiosmtpd' 2>/dev/null || /usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null || need+=(python3-aiosmtpd)
command -v chromedriver >/dev/null || need+=(chromium chromium-driver)
command -v git >/dev/null || need+=(git)
ldconfig -p | grep -q libicuuc || need+=(libicu72)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi

cluster=$(pg_lsclusters -h | awk 'NR==1{print $1" "$2}')
pg_ctlcluster $cluster start 2>/dev/null || true
for _ in $(seq 30); do pg_isready -h 127.0.0.1 -q && break; sleep 1; done
su postgres -c "psql -qc \"ALTER USER postgres PASSWORD 'postgres';\"" >/dev/null

redis-cli ping >/dev/null 2>&1 || redis-server --daemonize yes --bind 127.0.0.1 --dir /tmp >/dev/null

if ! (exec 3<>/dev/tcp/127.0.0.1/2525) 2>/dev/null; then
  PYTHONUNBUFFERED=1 nohup /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 >/tmp/belnero-smtp.log 2>&1 &
fi

for script in */start.sh; do
  [ -f "$script" ] && bash "$script"
done
echo "stubs: PostgreSQL, Redis, SMTP and stand-ins are up"
