#!/usr/bin/env bash
# A local SFTP server for tries and tests: Debian's sshd on 127.0.0.1, port 2222 (or $SFTP_PORT),
# with fresh host and user keys in .sftp/ and a test user "sftptest" (password "sftptest-pass",
# key .sftp/id_ed25519) whose home holds the remote folder "upload". Needs root.
# Usage: scripts/sftp-server.sh start|stop
set -euo pipefail
dir="$(cd "$(dirname "$0")/.." && pwd)/.sftp"
port="${SFTP_PORT:-2222}"
user=sftptest

stop() {
  if [ -f "$dir/sshd.pid" ]; then
    kill "$(cat "$dir/sshd.pid")" 2>/dev/null || true
    rm -f "$dir/sshd.pid"
  fi
}

case "${1:-}" in
  start)
    stop
    rm -rf "$dir" && mkdir -p "$dir" /run/sshd
    ssh-keygen -q -N '' -t ed25519 -f "$dir/ssh_host_ed25519_key"
    ssh-keygen -q -N '' -t ed25519 -f "$dir/id_ed25519"
    id "$user" >/dev/null 2>&1 || useradd -m -s /bin/bash "$user"
    echo "$user:sftptest-pass" | chpasswd
    home=$(getent passwd "$user" | cut -d: -f6)
    install -d -m 700 -o "$user" -g "$user" "$home/.ssh"
    install -m 600 -o "$user" -g "$user" "$dir/id_ed25519.pub" "$home/.ssh/authorized_keys"
    install -d -o "$user" -g "$user" "$home/upload"
    cat > "$dir/sshd_config" <<CONF
ListenAddress 127.0.0.1
Port $port
HostKey $dir/ssh_host_ed25519_key
PasswordAuthentication yes
PubkeyAuthentication yes
UsePAM no
Subsystem sftp internal-sftp
PidFile $dir/sshd.pid
CONF
    /usr/sbin/sshd -f "$dir/sshd_config"
    echo "SFTP server on 127.0.0.1:$port, user $user"
    ;;
  stop) stop ;;
  *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
