#!/usr/bin/env bash
# Loads the schema, procedures and seed rows of db/ into a fresh database: load.sh PSQL-ARGS...
set -euo pipefail
cd "$(dirname "$0")"
for f in [0-9][0-9]_*.sql; do
  psql -v ON_ERROR_STOP=1 -q "$@" -f "$f"
done
