#!/usr/bin/env python3
# Stand-in for the activation service, a licence server that can't be had here. It always refuses: for any taxNumber
# and host it answers them with ESTADO_ID 7, no product and no end date. Argument: the port (default 8765, the setting's).
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlparse
from xml.sax.saxutils import escape


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        query = parse_qs(urlparse(self.path).query)
        value = lambda name: escape(query.get(name, [""])[0])
        self.send_response(200)
        self.end_headers()
        self.wfile.write(("<ActivationData><TAX_NUMBER>%s</TAX_NUMBER><HOST>%s</HOST><ESTADO_ID>7</ESTADO_ID></ActivationData>"
                          % (value("taxNumber"), value("host"))).encode())


HTTPServer(("localhost", int(sys.argv[1]) if len(sys.argv) > 1 else 8765), Handler).serve_forever()
