#!/usr/bin/env bash
# Starts the Unix target the remote-access tests reach on 127.0.0.1 (run as root, from .ci/run or by hand):
# sshd (port 22: ssh shell and sftp), vsftpd (port 21) and telnetd under inetd (port 23), with the test user
# apmtest / apmtest1 that tests/Remote.Tests logs in as. Needs Debian's openssh-server, vsftpd, inetutils-telnetd,
# openbsd-inetd and ksh (the installer's Unix shell runs ksh).
set -eu
id apmtest >/dev/null 2>&1 || useradd -m -s /bin/bash apmtest
echo 'apmtest:apmtest1' | chpasswd
mkdir -p /run/sshd /var/run/vsftpd/empty
ssh-keygen -A >/dev/null
pgrep -x sshd >/dev/null || /usr/sbin/sshd -o ListenAddress=127.0.0.1 -o PasswordAuthentication=yes
conf=$(mktemp -d)
cat > "$conf/vsftpd.conf" <<CONF
listen=YES
listen_address=127.0.0.1
background=YES
anonymous_enable=NO
local_enable=YES
write_enable=YES
pam_service_name=vsftpd
secure_chroot_dir=/var/run/vsftpd/empty
CONF
pgrep -x vsftpd >/dev/null || /usr/sbin/vsftpd "$conf/vsftpd.conf"
echo '127.0.0.1:telnet stream tcp nowait root /usr/sbin/telnetd telnetd' > "$conf/inetd.conf"
pgrep -x inetd >/dev/null || /usr/sbin/inetd "$conf/inetd.conf"
