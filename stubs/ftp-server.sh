#!/bin/sh
# Stands in for the company's FTP server (where the back office uploads screens and files):
# Debian's python3-pyftpdlib on 127.0.0.1, user FTP_USER / password FTP_PASSWORD, writable root $FTP_ROOT.
# Usage: stubs/ftp-server.sh [port]   (default 21; runs in the foreground)
set -e
root="${FTP_ROOT:-/srv/ftp-backoffice}"
mkdir -p "$root/opt/bitnami/apps/wordpress/htdocs/modelli/assistance"
exec /usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "${1:-21}" -w -d "$root" -u FTP_USER -P FTP_PASSWORD
