#!/usr/bin/env python3
"""Stand-in for the Hub do Desenvolvedor lookups (ws.hubdodesenvolvedor.com.br) that AddressService and UserService call:
GET /v2/cep/?cep=<8 digits>&token=..  and  GET /v2/cpf/?cpf=<11 digits>&token=..
Answers from data.json (a few real postal codes with their public street data, and made-up people); a CPF whose check
digits are wrong is refused. Port: HUBDEV_STUB_PORT (default 5310).
"""
import json, os
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs

PORT = int(os.environ.get("HUBDEV_STUB_PORT", "5310"))
with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "data.json"), encoding="utf-8") as f:
    DATA = json.load(f)


def cpf_valid(cpf):
    if len(cpf) != 11 or len(set(cpf)) == 1:
        return False
    digits = [int(c) for c in cpf]
    for n in (9, 10):
        if sum(d * w for d, w in zip(digits, range(n + 1, 1, -1))) * 10 % 11 % 10 != digits[n]:
            return False
    return True


def fail(message):
    return {"status": False, "return": "NOK", "message": message}


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        path = url.path.rstrip("/")
        if not query.get("token"):
            body = fail("Token inválido")
        elif path == "/v2/cep":
            cep = "".join(c for c in query.get("cep", "") if c.isdigit())
            found = DATA["cep"].get(cep)
            body = {"status": True, "return": "OK", "result": {"cep": cep, **found}} if found else fail("CEP não encontrado")
        elif path == "/v2/cpf":
            cpf = "".join(c for c in query.get("cpf", "") if c.isdigit())
            found = DATA["cpf"].get(cpf)
            if not cpf_valid(cpf):
                body = fail("CPF inválido")
            elif not found:
                body = fail("CPF não encontrado")
            else:
                body = {"status": True, "return": "OK",
                        "result": {"numero_de_cpf": f"{cpf[:3]}.{cpf[3:6]}.{cpf[6:9]}-{cpf[9:]}", **found}}
        else:
            self.send_error(404)
            return
        raw = json.dumps(body, ensure_ascii=False).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(raw)))
        self.end_headers()
        self.wfile.write(raw)

    def log_message(self, fmt, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
