# The tests' SMTP server (aiosmtpd): takes mail only after STARTTLS with the given certificate and a
# login with the given user and password, and writes each mail it takes into a Maildir.
# Arguments: port certificate key maildir user password.
import signal, ssl, sys
from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import AuthResult

port, cert, key, maildir, user, password = sys.argv[1:7]
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
# Mono's own TLS offers only older versions and signatures, which OpenSSL's defaults refuse.
context.minimum_version = ssl.TLSVersion.TLSv1
context.set_ciphers("DEFAULT@SECLEVEL=0")
context.load_cert_chain(cert, key)

def login(server, session, envelope, mechanism, auth_data):
    return AuthResult(success=(auth_data.login, auth_data.password) == (user.encode(), password.encode()))

Controller(Mailbox(maildir), hostname="127.0.0.1", port=int(port), tls_context=context, require_starttls=True,
           authenticator=login, auth_required=True).start()
signal.pause()
