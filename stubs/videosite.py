#!/usr/bin/env python3
# Stand-in for the video site that the crawler reads; not the real site. On 127.0.0.1:
#   python3 videosite.py PORT POSTS.json [USERNAME PASSWORD]
# It serves a sign-in form, the listing of a post type and each post's page with its source items,
# and prints one line for each request: the method, the path and the signed-in user, or "-".
import json, secrets, sys
from html import escape
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

posts = json.load(open(sys.argv[2], encoding="utf-8"))
account = tuple(sys.argv[3:5]) or ("user@example.com", "YOUR_PASSWORD")
sessions = {}
FORM = ('<div id="top"><div>Video site</div><div><div><div><form method="post" action="/sign-in">'
        '<div><input name="username"></div><div><input name="password" type="password"></div><div></div>'
        '<div><button type="submit">Sign in</button></div></form></div></div></div></div>')


class Site(BaseHTTPRequestHandler):
    def user(self):
        cookies = (c.strip().partition("=") for c in (self.headers.get("Cookie") or "").split(";"))
        return next((sessions[v] for k, _, v in cookies if k == "session" and v in sessions), "-")

    def page(self, body, status=200, user=None, cookie=None):
        print(self.command, self.path, user or self.user(), flush=True)
        data = f"<!DOCTYPE html><html><body>{body}</body></html>".encode()
        self.send_response(status)
        if cookie:
            self.send_header("Set-Cookie", f"session={cookie}; Path=/; HttpOnly")
        self.send_header("Content-Type", "text/html; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        url = urlparse(self.path)
        kind = parse_qs(url.query).get("type")
        number = url.path.removeprefix("/post/")
        if url.path == "/sign-in":
            self.page(FORM)
        elif url.path == "/" and kind:
            self.page("".join(f'<div class="post-item"><a href="/post/{i}">{escape(p["title"])}</a></div>'
                              for i, p in enumerate(posts) if p["type"] == kind[0]))
        elif number.isdigit() and int(number) < len(posts):
            post = posts[int(number)]
            self.page(f'<h1>{escape(post["title"])}</h1>' + "".join(
                f'<div class="s-item">{escape(s["name"])}'
                + "".join(f'<a href="{escape(link)}">{escape(link)}</a>' for link in s["links"]) + "</div>"
                for s in post["sources"]))
        else:
            self.page("Not found", 404)

    def do_POST(self):
        form = parse_qs(self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode())
        if self.path == "/sign-in" and (form.get("username", [""])[0], form.get("password", [""])[0]) == account:
            token = secrets.token_hex(16)
            sessions[token] = account[0]
            self.page(f"Signed in as {escape(account[0])}", user=account[0], cookie=token)
        else:
            self.page(FORM)

    def log_message(self, *args):
        pass


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Site).serve_forever()
