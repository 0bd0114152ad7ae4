#!/usr/bin/env bash
# Stand-in for tellera's sign-in service, which issues tokens and is not part of this program.
# It writes a new random token for a buyer or an anchor supplier into the token table and prints
# the Authorization header value to send with it.
#   bash stubs/signin.sh buyer BUYER_GID
#   bash stubs/signin.sh anchorsupplier ANCHORSUPPLIER_GID
set -euo pipefail
case "${1:-}" in
  buyer) column=buyer_gid ;;
  anchorsupplier) column=anchorsupplier_gid ;;
  *) echo "usage: bash stubs/signin.sh buyer|anchorsupplier GID" >&2; exit 2 ;;
esac
token=$(head -c 24 /dev/urandom | od -An -tx1 | tr -d ' \n')
mariadb tellera -e "insert into adm_mst_ttoken (token, $column) values ('$token', '${2//\'/\'\'}')"
echo "Bearer $token"
