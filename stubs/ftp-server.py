#!/usr/bin/python3
"""FTP server for tries and tests: Debian's pyftpdlib on 127.0.0.1, user "tango", password
"dropbox", home ROOT. Plain FTP on PORT, explicit TLS (AUTH TLS) on PORT+1 and implicit TLS on
PORT+2, on a self-signed certificate for CN=localhost made at each start.

    /usr/bin/python3 stubs/ftp-server.py ROOT [PORT]     (PORT defaults to 2121)
"""
import os
import subprocess
import sys
import tempfile

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler, TLS_FTPHandler
from pyftpdlib.servers import FTPServer


class ImplicitTLSHandler(TLS_FTPHandler):
    """Secures the connection before the banner, as implicit FTPS does."""

    def handle(self):
        self.secure_connection(self.ssl_context)

    def handle_ssl_established(self):
        TLS_FTPHandler.handle(self)


def main():
    root = os.path.abspath(sys.argv[1])
    port = int(sys.argv[2]) if len(sys.argv) > 2 else 2121
    os.makedirs(root, exist_ok=True)
    certdir = tempfile.mkdtemp(prefix="tangoftp-")
    cert = os.path.join(certdir, "cert.pem")
    subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "2",
                    "-subj", "/CN=localhost", "-keyout", cert, "-out", cert],
                   check=True, stdout=subprocess.DEVNULL, stderr=subprocess.DEVNULL)
    authorizer = DummyAuthorizer()
    authorizer.add_user("tango", "dropbox", root, perm="elradfmwMT")
    handlers = []
    for base in (FTPHandler, TLS_FTPHandler, ImplicitTLSHandler):
        handler = type("Handler", (base,), {})
        handler.authorizer = authorizer
        handler.permit_privileged_ports = True
        if base is not FTPHandler:
            handler.certfile = cert
        handlers.append(handler)
    servers = [FTPServer(("127.0.0.1", port + i), handler) for i, handler in enumerate(handlers)]
    print("FTP on 127.0.0.1:%d, explicit TLS on %d, implicit TLS on %d" % (port, port + 1, port + 2), flush=True)
    # The servers share one I/O loop.
    servers[0].serve_forever()


if __name__ == "__main__":
    main()
