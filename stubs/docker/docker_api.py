#!/usr/bin/env python3
"""Stand-in for the Docker Engine API (the routes the automation runner calls) and the Selenium browser container.

create, start, inspect and delete of a container. Start launches Debian's chromedriver (real WebDriver, real
Chromium) and publishes it as the container's 4444/tcp port on the requested host IP, through a small forwarder
that adds the headless flags and a fresh --user-data-dir to each new session.
"""
import json, os, re, secrets, shutil, socket, subprocess, sys, tempfile, threading, urllib.request, urllib.error
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

FLAGS = ["--headless", "--no-sandbox", "--disable-gpu", "--disable-quic", "--no-first-run", "--disable-background-networking",
         "--disable-component-update", "--disable-sync", "--window-size=1366,768"]
CHROMEDRIVER = os.environ.get("CHROMEDRIVER", shutil.which("chromedriver") or "/usr/bin/chromedriver")
containers, lock = {}, threading.Lock()


def free_port(host="127.0.0.1"):
    with socket.socket() as s:
        s.bind((host, 0))
        return s.getsockname()[1]


class Handler(BaseHTTPRequestHandler):
    def reply(self, status, body=None, content_type="application/json"):
        data = b"" if body is None else (body if isinstance(body, bytes) else json.dumps(body).encode())
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def body(self):
        return self.rfile.read(int(self.headers.get("Content-Length") or 0))

    def log_message(self, fmt, *args):
        sys.stderr.write("%s %s\n" % (self.__class__.__name__, fmt % args))


def session_forwarder(driver_port, user_data_dirs):
    class Forward(Handler):
        def forward(self):
            data = self.body()
            if self.command == "POST" and self.path.rstrip("/") == "/session":
                request = json.loads(data or b"{}")
                match = request.setdefault("capabilities", {}).setdefault("alwaysMatch", {})
                options = match.setdefault("goog:chromeOptions", {})
                profile = tempfile.mkdtemp(prefix="belnero-chrome-")
                user_data_dirs.append(profile)
                options["args"] = options.get("args", []) + FLAGS + ["--user-data-dir=" + profile]
                data = json.dumps(request).encode()
            req = urllib.request.Request(f"http://127.0.0.1:{driver_port}{self.path}", data=data or None, method=self.command,
                                         headers={"Content-Type": "application/json"})
            try:
                with urllib.request.urlopen(req, timeout=300) as r:
                    self.reply(r.status, r.read())
            except urllib.error.HTTPError as e:
                self.reply(e.code, e.read())
            except OSError as e:
                self.reply(503, {"value": {"error": "unknown error", "message": f"chromedriver indisponivel: {e}"}})

        do_GET = do_POST = do_DELETE = forward
    return Forward


class Docker(Handler):
    def route(self):
        path, _, query = self.path.partition("?")
        path = re.sub(r"^/v[\d.]+", "", path)
        if self.command == "POST" and path == "/containers/create":
            return self.create(dict(p.split("=", 1) for p in query.split("&") if "=" in p).get("name"))
        m = re.fullmatch(r"/containers/([^/]+)(/start|/json)?", path)
        with lock:
            c = m and next((c for c in containers.values() if m.group(1) in (c["Id"], c["Name"])), None)
        if c is None:
            return self.reply(404, {"message": f"No such container: {m.group(1) if m else path}"})
        if self.command == "POST" and m.group(2) == "/start":
            return self.start(c)
        if self.command == "GET" and m.group(2) == "/json":
            return self.reply(200, self.inspect(c))
        if self.command == "DELETE" and not m.group(2):
            self.stop(c)
            with lock:
                containers.pop(c["Id"], None)
            return self.reply(204)
        self.reply(404, {"message": "page not found"})

    def create(self, name):
        spec = json.loads(self.body() or b"{}")
        name = name or "container-" + secrets.token_hex(4)
        with lock:
            if any(c["Name"] == name for c in containers.values()):
                return self.reply(409, {"message": f'Conflict. The container name "/{name}" is already in use.'})
            cid = secrets.token_hex(32)
            containers[cid] = {"Id": cid, "Name": name, "Spec": spec, "Running": False, "Ports": {}, "Profiles": []}
        self.reply(201, {"Id": cid, "Warnings": []})

    def start(self, c):
        if c["Running"]:
            return self.reply(304)
        binding = (c["Spec"].get("HostConfig", {}).get("PortBindings", {}).get("4444/tcp") or [{}])[0]
        host = binding.get("HostIp") or "127.0.0.1"
        driver_port = free_port()
        c["Driver"] = subprocess.Popen([CHROMEDRIVER, f"--port={driver_port}"], stdout=subprocess.DEVNULL, stderr=subprocess.DEVNULL)
        server = ThreadingHTTPServer((host, int(binding.get("HostPort") or 0)), session_forwarder(driver_port, c["Profiles"]))
        threading.Thread(target=server.serve_forever, daemon=True).start()
        c.update(Running=True, Server=server, Ports={"4444/tcp": [{"HostIp": host, "HostPort": str(server.server_address[1])}]})
        self.reply(204)

    def inspect(self, c):
        return {"Id": c["Id"], "Name": "/" + c["Name"], "Config": {"Image": c["Spec"].get("Image")},
                "State": {"Status": "running" if c["Running"] else "created", "Running": c["Running"]},
                "NetworkSettings": {"Ports": c["Ports"]}}

    def stop(self, c):
        if c.get("Driver"):
            c["Driver"].terminate()
            c["Driver"].wait(10)
        if c.get("Server"):
            c["Server"].shutdown()
            c["Server"].server_close()
        for profile in c["Profiles"]:
            shutil.rmtree(profile, ignore_errors=True)
        c["Running"] = False

    do_GET = do_POST = do_DELETE = route


if __name__ == "__main__":
    port = int(os.environ.get("DOCKER_STUB_PORT", "5330"))
    print(f"docker stand-in on 127.0.0.1:{port}, chromedriver {CHROMEDRIVER}", flush=True)
    ThreadingHTTPServer(("127.0.0.1", port), Docker).serve_forever()
