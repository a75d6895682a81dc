#!/bin/sh
# Sets up a stand-in NAS on this machine for 002 (as root): user admin (password admin, the
# QNAP defaults), sshd, smbd with a [ValtaRix] share at /srv/valtarix, download.example pointing
# here with the stand-in recorder served over HTTPS, and the UPnP device stand-in announcing
# run/nas.xml. "--no-share" leaves the share out of smb.conf.
set -e
cd "$(dirname "$0")/.."
id admin >/dev/null 2>&1 || useradd -m -s /bin/sh admin
echo admin:admin | chpasswd
mkdir -p /srv/valtarix /run/sshd && chown admin /srv/valtarix
ssh-keygen -A >/dev/null
pgrep -x sshd >/dev/null || /usr/sbin/sshd
sed -i '/^\[ValtaRix\]/,$d' /etc/samba/smb.conf
[ "$1" = "--no-share" ] || printf '[ValtaRix]\n   path = /srv/valtarix\n   read only = no\n' >> /etc/samba/smb.conf
pgrep -x smbd >/dev/null || /usr/sbin/smbd -D
grep -q ' download.example' /etc/hosts || echo '127.0.0.1 download.example' >> /etc/hosts
# download.example serves HTTPS with a certificate of its own that this machine (and Mono) trusts.
if [ ! -f /usr/local/share/ca-certificates/download-example.crt ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=download.example \
        -addext subjectAltName=DNS:download.example -keyout /etc/ssl/private/download-example.key \
        -out /usr/local/share/ca-certificates/download-example.crt 2>/dev/null
    update-ca-certificates >/dev/null 2>&1    # its Mono hook runs cert-sync
fi
pgrep -f 'download-example.key' >/dev/null || (python3 -c "import functools, http.server, ssl
server = http.server.ThreadingHTTPServer(('', 443), functools.partial(http.server.SimpleHTTPRequestHandler, directory='stubs/recorder'))
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain('/usr/local/share/ca-certificates/download-example.crt', '/etc/ssl/private/download-example.key')
server.socket = context.wrap_socket(server.socket, server_side=True)
server.serve_forever()" >/dev/null 2>&1 &)
pgrep -f 'UPnPDeviceStandIn.exe run/nas.xml' >/dev/null || (mono stubs/UPnPDeviceStandIn/bin/Debug/UPnPDeviceStandIn.exe run/nas.xml 8090 >/dev/null 2>&1 &)
sleep 1
