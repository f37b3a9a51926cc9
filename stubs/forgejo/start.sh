#!/usr/bin/env bash
# Starts the Forgejo API stand-in (forgejo_api.py) on 127.0.0.1:${FORGEJO_STUB_PORT:-5320}; its git repositories and
# records live in ${FORGEJO_STUB_DATA:-/tmp/belnero-forgejo-stub}.
set -euo pipefail
cd "$(dirname "$0")"
port=${FORGEJO_STUB_PORT:-5320}
if ! command -v git >/dev/null || ! command -v python3 >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq git python3 >/dev/null
fi
if ! (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then
  FORGEJO_STUB_PORT=$port nohup python3 forgejo_api.py >/tmp/belnero-forgejo-stub.log 2>&1 &
  for _ in $(seq 20); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.5; done
fi
