#!/usr/bin/env bash
# Starts the Hub do Desenvolvedor stand-in (hubdev.py: CEP and CPF lookups) on 127.0.0.1:${HUBDEV_STUB_PORT:-5310}.
set -euo pipefail
cd "$(dirname "$0")"
port=${HUBDEV_STUB_PORT:-5310}
if ! (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then
  HUBDEV_STUB_PORT=$port nohup python3 hubdev.py >/tmp/belnero-hubdev-stub.log 2>&1 &
  for _ in $(seq 20); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.5; done
fi
