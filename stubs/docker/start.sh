#!/usr/bin/env bash
# Starts the Docker Engine API stand-in (docker_api.py) on 127.0.0.1:${DOCKER_STUB_PORT:-5330}.
set -euo pipefail
cd "$(dirname "$0")"
port=${DOCKER_STUB_PORT:-5330}
if ! command -v chromedriver >/dev/null || ! command -v chromium >/dev/null || ! command -v python3 >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq python3 chromium chromium-driver >/dev/null
fi
if ! (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then
  DOCKER_STUB_PORT=$port nohup python3 docker_api.py >/tmp/belnero-docker-stub.log 2>&1 &
  for _ in $(seq 20); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.5; done
fi
