#!/bin/bash
# Starts the stand-in IMAP host (Dovecot, see dovecot.conf beside this) on 127.0.0.1:10143 with the
# account dbi, password dbi-pass. Run as root; a second start leaves the running one.
set -e
conf="$(cd "$(dirname "$0")" && pwd)/dovecot.conf"
dir=/tmp/downloadbyimap-imap
mkdir -p "$dir/run" "$dir/state" "$dir/mail"
chown mail:mail "$dir/mail"
echo 'dbi:{PLAIN}dbi-pass' > "$dir/passwd"
if ! kill -0 "$(cat "$dir/run/master.pid" 2>/dev/null)" 2>/dev/null; then
    dovecot -c "$conf"
fi
for i in $(seq 50); do
    (exec 3<>/dev/tcp/127.0.0.1/10143) 2>/dev/null && exit 0
    sleep 0.1
done
echo "dovecot did not start: see $dir/dovecot.log" >&2
exit 1
