#!/usr/bin/python3
# Stand-in for the update server (FTP) that Ellenia.Pawnshop.Services' UpdateManager reaches at setting updates_url
# with updates_user and updates_password: Debian's python3-pyftpdlib (apt-get install
# python3-pyftpdlib; /usr/bin/python3 has it) serving FOLDER on 127.0.0.1:PORT, laid out as
# FtpDownloader reads it:
#   updates/<version>/lombard_net_setup.exe   one folder per version, named as one (7.3.1.0),
#                                             nothing else in updates/; the highest is offered
#   tmp/                                      each check that finds a newer version leaves a
#                                             log line here (date|current|newer|licence no|...)
# Usage: updates_ftp.py PORT FOLDER [USER PASSWORD]  (login updates/updates by default), then
# point the server at it: updates_url ftp://127.0.0.1:PORT, updates_user, updates_password.
# Unlike plain "python3 -m pyftpdlib" it answers SIZE in ASCII mode too: FtpWebRequest sends
# SIZE on a fresh connection before any TYPE (under Mono every request opens one).
import os
import sys

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class Handler(FTPHandler):
    def ftp_SIZE(self, path):
        kept, self._current_type = self._current_type, 'i'
        try:
            return FTPHandler.ftp_SIZE(self, path)
        finally:
            self._current_type = kept


def main():
    if len(sys.argv) < 3:
        sys.exit("Usage: updates_ftp.py PORT FOLDER [USER PASSWORD]")
    port, folder = int(sys.argv[1]), os.path.abspath(sys.argv[2])
    user, password = (sys.argv[3:5] + ["updates", "updates"][len(sys.argv[3:5]):])
    for name in ("updates", "tmp"):
        os.makedirs(os.path.join(folder, name), exist_ok=True)
    authorizer = DummyAuthorizer()
    authorizer.add_user(user, password, folder, perm="elradfmw")
    Handler.authorizer = authorizer
    FTPServer(("127.0.0.1", port), Handler).serve_forever()


if __name__ == "__main__":
    main()
