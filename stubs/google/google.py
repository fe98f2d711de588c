#!/usr/bin/env python3
# Stand-in for Google's search: an HTTP proxy on 127.0.0.1:8123 answering every request itself; set
# http_proxy=http://127.0.0.1:8123 for the program and tests only, never for dotnet build or restore.
# /search?q=WORDS lists each torrent of torrents.tsv whose name holds every word; else a search form.
import http.server, os, urllib.parse

DATA = os.path.join(os.path.dirname(__file__), 'torrents.tsv')


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        body = '<form action="/search"><input name="q"><input type="submit"></form>'
        if url.path == '/search':
            words = ' '.join(urllib.parse.parse_qs(url.query).get('q', [])).lower().split()
            rows = [line.rstrip('\n').split('\t') for line in open(DATA)]
            body = ''.join('<p>%s <a href="%s">torrent</a> <a href="%s">magnet</a></p>' % tuple(row)
                           for row in rows if all(word in row[0].lower() for word in words)) or 'No results.'
        self.send_response(200)
        self.end_headers()
        self.wfile.write(('<html><body>%s</body></html>' % body).encode())


http.server.ThreadingHTTPServer(('127.0.0.1', 8123), Handler).serve_forever()
