#!/usr/bin/env bash
# Starts the Unix target the remote-access tests reach on 127.0.0.1 (run as root, from .ci/run or by hand):
# sshd (port 22: ssh shell and sftp), vsftpd (port 21) and telnetd under inetd (port 23), both also on 127.0.0.2, with the
# test user apmtest / apmtest1 that tests/Remote.Tests logs in as. Needs Debian's openssh-server, vsftpd,
# inetutils-telnetd, openbsd-inetd and ksh (the installer's Unix shell runs ksh).
# The Windows-style target is the user apmwin / apmtest1 on the same sshd: its shell is the installer's cmd.exe
# stand-in (036_comprecise/bin, once built), which takes C:\Temp as /Temp.
set -eu
id apmtest >/dev/null 2>&1 || useradd -m -s /bin/bash apmtest
echo 'apmtest:apmtest1' | chpasswd
cmd="$(cd "$(dirname "$0")/../.." && pwd)/036_comprecise/bin/cmd.exe"
printf '#!/bin/sh\n# The shell of the Windows-style test user: sshd hands it "-c <command line>" (the sftp server is started as it is).\n'\
'case "$2" in */sftp-server*) exec $2;; esac\nexec mono "%s" /q /c "$2"\n' "$cmd" > /usr/local/bin/apm-cmd-shell
chmod 755 /usr/local/bin/apm-cmd-shell
id apmwin >/dev/null 2>&1 || useradd -m -s /usr/local/bin/apm-cmd-shell apmwin
echo 'apmwin:apmtest1' | chpasswd
mkdir -p /Temp && chmod 1777 /Temp
mkdir -p /run/sshd /var/run/vsftpd/empty
ssh-keygen -A >/dev/null
pgrep -x sshd >/dev/null || /usr/sbin/sshd -o ListenAddress=127.0.0.1 -o PasswordAuthentication=yes
conf=$(mktemp -d)
cat > "$conf/vsftpd.conf" <<CONF
listen=YES
background=YES
anonymous_enable=NO
local_enable=YES
write_enable=YES
pam_service_name=vsftpd
secure_chroot_dir=/var/run/vsftpd/empty
CONF
# vsftpd listens at one address: one for each, 127.0.0.2 too (the FTP of the telnet target), each started where none answers.
for address in 127.0.0.1 127.0.0.2; do
  (exec 3<>"/dev/tcp/$address/21") 2>/dev/null || /usr/sbin/vsftpd "$conf/vsftpd.conf" -olisten_address=$address
done
# telnetd also on 127.0.0.2, where no sshd listens: the Unix shell's fallback from SSH to telnet. An inetd already
# running gets the missing line in its own file and re-reads it (HUP keeps the sockets it has open).
printf '%s:telnet stream tcp nowait root /usr/sbin/telnetd telnetd\n' 127.0.0.1 127.0.0.2 > "$conf/inetd.conf"
inetd=$(pgrep -xo inetd || true)
if [ -z "$inetd" ]; then /usr/sbin/inetd "$conf/inetd.conf"
else
  running=$(tr '\0' '\n' < "/proc/$inetd/cmdline" | tail -n 1)
  if [ -f "$running" ] && ! grep -q '^127.0.0.2:telnet' "$running"; then
    tail -n 1 "$conf/inetd.conf" >> "$running" && kill -HUP "$inetd"
  fi
fi
