#!/usr/bin/env python3
"""Stand-in for the Forgejo REST API (/api/v1), for the routes that ForgejoGitProvider calls.

Repositories are real bare git repositories on disk, read and written with the git CLI: contents, commits, branches,
tags and pull requests (merged with git merge-tree / commit-tree). The Actions part (workflows are the files of
.forgejo/workflows; runs, logs, runners, artifacts, dispatch, cancel) only keeps records: a dispatch makes a queued
run whose log lists the inputs it received, and nothing executes it.
Seed: organization belnero, repository belnero-erp-demo (branch master, .forgejo/workflows/ci-cd.yml), runner 1
belnero-production-runner-01, and one finished run with an artifact.
"""
import base64, io, json, os, re, secrets, subprocess, sys, threading, zipfile
from datetime import datetime, timezone
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs, unquote

PORT = int(os.environ.get("FORGEJO_STUB_PORT", "5320"))
DATA = os.environ.get("FORGEJO_STUB_DATA", "/tmp/belnero-forgejo-stub")
BASE = f"http://127.0.0.1:{PORT}"
USER = {"login": "belnero-admin", "email": "belnero-admin@noreply.localhost"}
WORKFLOW = """name: CI/CD
on:
  workflow_dispatch:
    inputs:
      environment: {description: Ambiente, required: false}
      source_commit_sha: {description: Commit, required: false}
      deployment_correlation_id: {description: Correlacao, required: false}
jobs:
  build:
    runs-on: ubuntu-latest
    steps:
      - uses: actions/checkout@v4
      - run: echo build
"""
lock = threading.Lock()
state = {}


class ApiError(Exception):
    def __init__(self, status, message):
        super().__init__(message)
        self.status = status


def now():
    return datetime.now(timezone.utc).isoformat(timespec="seconds")


def save():
    with open(os.path.join(DATA, "state.json.tmp"), "w") as f:
        json.dump(state, f)
    os.replace(os.path.join(DATA, "state.json.tmp"), os.path.join(DATA, "state.json"))


def next_id(kind):
    state["ids"][kind] = state["ids"].get(kind, 0) + 1
    return state["ids"][kind]


def git_dir(full):
    return os.path.join(DATA, "repos", full + ".git")


def git(full, *args, data=None, env=None, check=True):
    run_env = dict(os.environ, GIT_AUTHOR_NAME=USER["login"], GIT_AUTHOR_EMAIL=USER["email"],
                   GIT_COMMITTER_NAME=USER["login"], GIT_COMMITTER_EMAIL=USER["email"], **(env or {}))
    result = subprocess.run(["git", "-c", "core.quotePath=false", "--git-dir", git_dir(full), *args], input=data, capture_output=True, env=run_env, cwd=DATA)
    if check and result.returncode != 0:
        raise ApiError(500, result.stderr.decode(errors="replace").strip())
    return result


def out(full, *args, check=True):
    return git(full, *args, check=check).stdout.decode(errors="replace").strip()


def resolve(full, ref):
    sha = out(full, "rev-parse", "--verify", "-q", (ref or state["repos"][full]["default_branch"]) + "^{commit}", check=False)
    if not sha:
        raise ApiError(404, f"referencia nao encontrada: {ref}")
    return sha


def commit_files(full, branch, message, changes, create_branch=False):
    """changes: {path: bytes or None (delete)}; writes a commit on branch through a temporary index."""
    index = os.path.join(DATA, f"index-{secrets.token_hex(6)}")
    env = {"GIT_INDEX_FILE": index}
    try:
        parent = None if create_branch else resolve(full, branch)
        if parent:
            git(full, "read-tree", parent, env=env)
        for path, content in changes.items():
            if content is None:
                git(full, "update-index", "--index-info", data=f"0 {'0' * 40}\t{path}\n".encode(), env=env)
            else:
                blob = git(full, "hash-object", "-w", "--stdin", data=content).stdout.decode().strip()
                git(full, "update-index", "--add", "--cacheinfo", f"100644,{blob},{path}", env=env)
        tree = git(full, "write-tree", env=env).stdout.decode().strip()
        sha = git(full, "commit-tree", tree, *(["-p", parent] if parent else []), "-m", message).stdout.decode().strip()
        git(full, "update-ref", f"refs/heads/{branch}", sha, *([parent] if parent else []))
        return sha
    finally:
        if os.path.exists(index):
            os.remove(index)


def repo_json(full):
    r = state["repos"][full]
    return {"id": r["id"], "name": r["name"], "full_name": full, "owner": {"login": r["owner"]}, "description": r["description"],
            "default_branch": r["default_branch"], "private": r["private"], "html_url": f"{BASE}/{full}",
            "clone_url": f"{BASE}/{full}.git", "ssh_url": f"git@127.0.0.1:{full}.git"}


def create_repo(owner, name, description="", private=True, branch="master", init=True):
    full = f"{owner}/{name}"
    if full in state["repos"]:
        raise ApiError(409, "O repositorio ja existe.")
    os.makedirs(os.path.dirname(git_dir(full)), exist_ok=True)
    subprocess.run(["git", "init", "-q", "--bare", "-b", branch, git_dir(full)], check=True, cwd=DATA)
    state["repos"][full] = {"id": next_id("repo"), "owner": owner, "name": name, "description": description or "",
                            "default_branch": branch, "private": private, "pulls": []}
    if init:
        commit_files(full, branch, "Initial commit", {"README.md": f"# {name}\n\n{description or ''}\n".encode()}, create_branch=True)
    return full


def entry(full, ref, path, kind, sha, size):
    name = path.rsplit("/", 1)[-1]
    item = {"name": name, "path": path, "sha": sha, "type": "dir" if kind == "tree" else "file", "size": int(size) if size.isdigit() else 0,
            "html_url": f"{BASE}/{full}/src/branch/{ref}/{path}", "download_url": None}
    if kind == "blob":
        item["download_url"] = f"{BASE}/{full}/raw/branch/{ref}/{path}"
    return item


def contents(full, path, query):
    ref = query.get("ref") or state["repos"][full]["default_branch"]
    commit, path = resolve(full, ref), path.strip("/")
    kind = out(full, "cat-file", "-t", f"{commit}:{path}", check=False) if path else "tree"
    if not kind:
        raise ApiError(404, f"arquivo nao encontrado: {path}")
    if kind == "tree":
        lines = out(full, "ls-tree", "-l", f"{commit}:{path}" if path else commit).splitlines()
        items = []
        for line in lines:
            meta, name = line.split("\t", 1)
            _, kind, sha, size = meta.split()
            items.append(entry(full, ref, f"{path}/{name}" if path else name, kind, sha, size))
        return items
    sha = out(full, "rev-parse", f"{commit}:{path}")
    data = git(full, "cat-file", "blob", sha).stdout
    item = entry(full, ref, path, "blob", sha, str(len(data)))
    item.update(encoding="base64", content=base64.b64encode(data).decode())
    return item


def change_file(full, path, body, method):
    branch = body.get("branch") or state["repos"][full]["default_branch"]
    commit, path = resolve(full, branch), path.strip("/")
    current = out(full, "rev-parse", "-q", "--verify", f"{commit}:{path}", check=False)
    if method == "POST" and current:
        raise ApiError(422, "O arquivo ja existe.")
    if method in ("PUT", "DELETE"):
        if not current:
            raise ApiError(404, f"arquivo nao encontrado: {path}")
        if body.get("sha") != current:
            raise ApiError(409, "O sha informado nao corresponde a versao atual do arquivo.")
    content = None if method == "DELETE" else base64.b64decode(body.get("content") or "")
    sha = commit_files(full, branch, body.get("message") or f"Update {path}", {path: content})
    return {"commit": {"sha": sha}}


def commits(full, query):
    page, limit = int(query.get("page") or 1), int(query.get("limit") or 50)
    args = ["log", "--format=%H%x00%an%x00%ae%x00%aI%x00%B%x1e", f"--skip={(page - 1) * limit}", f"--max-count={limit}", resolve(full, query.get("sha"))]
    if query.get("path"):
        args += ["--", query["path"]]
    result = []
    for record in out(full, *args).split("\x1e"):
        if record.strip():
            sha, name, email, date, message = record.strip("\n").split("\x00", 4)
            result.append({"sha": sha, "html_url": f"{BASE}/{full}/commit/{sha}",
                           "commit": {"message": message.strip(), "author": {"name": name, "email": email, "date": date}}})
    return result


def branches(full):
    lines = out(full, "for-each-ref", "refs/heads", "--format=%(refname:short)%00%(objectname)%00%(committerdate:iso-strict)%00%(contents:subject)").splitlines()
    return [{"name": n, "protected": False, "commit": {"id": sha, "timestamp": date, "message": subject}}
            for n, sha, date, subject in (line.split("\x00") for line in lines)]


def tags(full):
    lines = out(full, "for-each-ref", "refs/tags", "--sort=-creatordate",
                "--format=%(refname:short)%00%(objectname)%00%(*objectname)%00%(contents:subject)").splitlines()
    return [{"name": n, "id": obj, "message": subject, "commit": {"sha": peeled or obj}}
            for n, obj, peeled, subject in (line.split("\x00") for line in lines)]


def merge_tree(full, base, head):
    result = git(full, "merge-tree", "--write-tree", base, head, check=False)
    return result.stdout.decode().split("\n", 1)[0].strip() if result.returncode == 0 else None


def pull_json(full, pr):
    merged = pr["merged"]
    mergeable = not merged and pr["state"] == "open" and merge_tree(full, resolve(full, pr["base"]), resolve(full, pr["head"])) is not None
    return {"number": pr["number"], "title": pr["title"], "body": pr["body"], "state": pr["state"], "merged": merged, "mergeable": mergeable,
            "head": {"ref": pr["head"]}, "base": {"ref": pr["base"]}, "user": {"login": USER["login"]},
            "html_url": f"{BASE}/{full}/pulls/{pr['number']}", "created_at": pr["created_at"], "updated_at": pr["updated_at"]}


def merge_pull(full, pr, body):
    if pr["state"] != "open":
        raise ApiError(405, "O pull request nao esta aberto.")
    base, head = resolve(full, pr["base"]), resolve(full, pr["head"])
    tree = merge_tree(full, base, head)
    if tree is None:
        raise ApiError(409, "O pull request possui conflitos.")
    style = body.get("Do") or "merge"
    title = body.get("MergeTitleField") or f"Merge pull request #{pr['number']} from {pr['head']}"
    message = title + ("\n\n" + body["MergeMessageField"] if body.get("MergeMessageField") else "")
    parents = ["-p", base] + ([] if style in ("squash", "rebase") else ["-p", head])
    sha = git(full, "commit-tree", tree, *parents, "-m", message).stdout.decode().strip()
    git(full, "update-ref", f"refs/heads/{pr['base']}", sha, base)
    pr.update(state="closed", merged=True, updated_at=now())
    if body.get("delete_branch_after_merge") and pr["head"] != state["repos"][full]["default_branch"]:
        git(full, "update-ref", "-d", f"refs/heads/{pr['head']}", check=False)


def zip_bytes(files):
    buffer = io.BytesIO()
    with zipfile.ZipFile(buffer, "w") as archive:
        for name, text in files.items():
            archive.writestr(name, text)
    return buffer.getvalue()


def add_run(full, workflow, ref, inputs, status="queued", event="workflow_dispatch"):
    run_id, stamp = next_id("run"), now()
    correlation = inputs.get("deployment_correlation_id", "")
    run = {"id": run_id, "repo": full, "title": f"{workflow} {correlation}".strip(), "status": status, "workflow_id": workflow,
           "commit_sha": inputs.get("source_commit_sha") or resolve(full, ref), "event": event, "ref": ref, "created": stamp,
           "updated": stamp, "html_url": f"{BASE}/{full}/actions/runs/{run_id}", "inputs": inputs,
           "log": f"Run #{run_id} {workflow} @ {ref} ({event})\ninputs: {json.dumps(inputs, sort_keys=True)}\n"}
    state["runs"].append(run)
    return run


def seed():
    os.makedirs(DATA, exist_ok=True)
    path = os.path.join(DATA, "state.json")
    if os.path.exists(path):
        state.update(json.load(open(path)))
        return
    state.update(ids={}, repos={}, runs=[], runners=[], artifacts=[])
    full = create_repo("belnero", "belnero-erp-demo", "Repositorio de demonstracao do ERP Belnero", True, "master", True)
    commit_files(full, "master", "Add CI/CD workflow", {".forgejo/workflows/ci-cd.yml": WORKFLOW.encode()})
    state["runners"].append({"id": next_id("runner"), "repo": full, "name": "belnero-production-runner-01", "description": "Runner de producao",
                             "status": "online", "version": "v6.3.1", "ephemeral": False, "labels": ["ubuntu-latest", "production"],
                             "uuid": "6f1d3c52-6f0e-4c59-9a53-2b8c1f0d9a01", "token": secrets.token_hex(20)})
    run = add_run(full, "ci-cd.yml", "master", {"environment": "development"}, status="success", event="push")
    run["log"] += "build: ok\n"
    state["artifacts"].append({"id": next_id("artifact"), "repo": full, "run": run["id"], "name": "belnero-erp-build",
                               "files": {"build/info.txt": f"Build do commit {run['commit_sha']}\n"}, "created_at": run["created"]})
    save()


def artifact_json(a):
    return {"id": a["id"], "name": a["name"], "size_in_bytes": len(zip_bytes(a["files"])), "expired": False, "created_at": a["created_at"],
            "expires_at": None, "workflow_run": {"id": a["run"]}}


def find(items, key, value, message):
    for item in items:
        if item[key] == value:
            return item
    raise ApiError(404, message)


def route(method, parts, query, body):
    if parts[:1] in (["orgs"], ["users"]) and len(parts) == 3 and parts[2] == "repos":
        if method == "GET":
            page, limit = int(query.get("page") or 1), int(query.get("limit") or 50)
            repos = [repo_json(f) for f, r in sorted(state["repos"].items(), key=lambda x: x[1]["id"]) if r["owner"] == parts[1]]
            return 200, repos[(page - 1) * limit: page * limit]
        if method == "POST" and parts[0] == "orgs":
            return 201, repo_json(create_repo(parts[1], body["name"], body.get("description"), bool(body.get("private")),
                                              body.get("default_branch") or "master", bool(body.get("auto_init"))))
    if parts == ["user", "repos"] and method == "POST":
        return 201, repo_json(create_repo(USER["login"], body["name"], body.get("description"), bool(body.get("private")),
                                          body.get("default_branch") or "master", bool(body.get("auto_init"))))
    if parts[:1] != ["repos"] or len(parts) < 4:
        raise ApiError(404, "rota nao encontrada")
    full, rest = f"{parts[1]}/{parts[2]}", parts[3:]
    if full not in state["repos"]:
        raise ApiError(404, "repositorio nao encontrado")
    repo = state["repos"][full]
    head = rest[0]
    if head == "contents":
        path = "/".join(rest[1:])
        if method == "GET":
            return 200, contents(full, path, query)
        return (201 if method == "POST" else 200), change_file(full, path, body, method)
    if head == "commits" and method == "GET":
        return 200, commits(full, query)
    if head == "branches":
        if method == "GET":
            page, limit = int(query.get("page") or 1), int(query.get("limit") or 50)
            return 200, branches(full)[(page - 1) * limit: page * limit]
        if method == "POST":
            name = body.get("new_branch_name", "")
            if out(full, "rev-parse", "-q", "--verify", f"refs/heads/{name}", check=False):
                raise ApiError(409, "A branch ja existe.")
            git(full, "update-ref", f"refs/heads/{name}", resolve(full, body.get("old_branch_name")))
            return 201, next(b for b in branches(full) if b["name"] == name)
        if method == "DELETE" and len(rest) > 1:
            name = "/".join(rest[1:])
            if name == repo["default_branch"]:
                raise ApiError(403, "A branch padrao nao pode ser removida.")
            if not out(full, "rev-parse", "-q", "--verify", f"refs/heads/{name}", check=False):
                raise ApiError(404, "branch nao encontrada")
            git(full, "update-ref", "-d", f"refs/heads/{name}")
            return 204, None
    if head == "pulls":
        if method == "GET" and len(rest) == 1:
            wanted, page, limit = query.get("state") or "open", int(query.get("page") or 1), int(query.get("limit") or 50)
            pulls = [p for p in reversed(repo["pulls"]) if wanted == "all" or p["state"] == wanted]
            return 200, [pull_json(full, p) for p in pulls[(page - 1) * limit: page * limit]]
        if method == "POST" and len(rest) == 1:
            resolve(full, body.get("head")), resolve(full, body.get("base"))
            stamp = now()
            pr = {"number": len(repo["pulls"]) + 1, "title": body.get("title", ""), "body": body.get("body") or "", "head": body["head"],
                  "base": body["base"], "state": "open", "merged": False, "created_at": stamp, "updated_at": stamp}
            repo["pulls"].append(pr)
            return 201, pull_json(full, pr)
        if method == "POST" and len(rest) == 3 and rest[2] == "merge":
            merge_pull(full, find(repo["pulls"], "number", int(rest[1]), "pull request nao encontrado"), body)
            return 200, None
    if head == "tags":
        if method == "GET":
            page, limit = int(query.get("page") or 1), int(query.get("limit") or 50)
            return 200, tags(full)[(page - 1) * limit: page * limit]
        if method == "POST":
            name = body.get("tag_name", "")
            if out(full, "rev-parse", "-q", "--verify", f"refs/tags/{name}", check=False):
                raise ApiError(409, "A tag ja existe.")
            target = resolve(full, body.get("target"))
            git(full, "tag", *(["-a", "-m", body["message"]] if body.get("message") else []), name, target)
            return 201, next(t for t in tags(full) if t["name"] == name)
        if method == "DELETE" and len(rest) > 1:
            name = "/".join(rest[1:])
            if git(full, "tag", "-d", name, check=False).returncode != 0:
                raise ApiError(404, "tag nao encontrada")
            return 204, None
    if head == "actions" and len(rest) > 1:
        return actions(full, repo, method, rest[1:], query, body)
    raise ApiError(404, "rota nao encontrada")


def actions(full, repo, method, rest, query, body):
    runs = [r for r in state["runs"] if r["repo"] == full]
    if rest[0] == "runs":
        if method == "GET" and len(rest) == 1:
            page, limit = int(query.get("page") or 1), int(query.get("limit") or 50)
            ordered = sorted(runs, key=lambda r: -r["id"])
            return 200, {"total_count": len(ordered), "workflow_runs": [{k: v for k, v in r.items() if k not in ("log", "repo", "inputs")}
                                                                        for r in ordered[(page - 1) * limit: page * limit]]}
        run = find(runs, "id", int(rest[1]), "execucao nao encontrada")
        if method == "GET" and rest[2:] == ["logs"]:
            return 200, run["log"].encode()
        if method == "POST" and rest[2:] == ["cancel"]:
            if run["status"] not in ("queued", "waiting", "running"):
                raise ApiError(409, "A execucao ja foi concluida.")
            run.update(status="cancelled", updated=now())
            run["log"] += "cancelled\n"
            return 204, None
    if rest[0] == "workflows" and len(rest) == 3 and rest[2] == "dispatches" and method == "POST":
        ref = body.get("ref") or repo["default_branch"]
        contents(full, f".forgejo/workflows/{rest[1]}", {"ref": ref})
        add_run(full, rest[1], ref, {str(k): str(v) for k, v in (body.get("inputs") or {}).items()})
        return 204, None
    if rest[0] == "runners":
        if method == "GET":
            return 200, [{k: r[k] for k in ("id", "name", "description", "status", "version", "ephemeral", "labels")}
                         for r in state["runners"] if r["repo"] == full]
        if method == "POST":
            runner = {"id": next_id("runner"), "repo": full, "name": body.get("name", ""), "description": body.get("description") or "",
                      "status": "offline", "version": None, "ephemeral": bool(body.get("ephemeral")), "labels": [],
                      "uuid": secrets.token_hex(16), "token": secrets.token_hex(20)}
            state["runners"].append(runner)
            return 201, {"id": runner["id"], "uuid": runner["uuid"], "token": runner["token"]}
    if rest[0] == "artifacts" and method == "GET":
        artifacts = [a for a in state["artifacts"] if a["repo"] == full]
        if len(rest) == 1:
            return 200, {"total_count": len(artifacts), "artifacts": [artifact_json(a) for a in artifacts]}
        artifact = find(artifacts, "id", int(rest[1]), "artefato nao encontrado")
        if len(rest) == 2:
            return 200, artifact_json(artifact)
        if rest[2:] == ["zip"]:
            return 200, zip_bytes(artifact["files"])
    raise ApiError(404, "rota nao encontrada")


class Handler(BaseHTTPRequestHandler):
    def reply(self, status, body):
        data = b"" if body is None else body if isinstance(body, bytes) else json.dumps(body).encode()
        kind = "application/zip" if data[:2] == b"PK" else "text/plain" if isinstance(body, bytes) else "application/json"
        self.send_response(status)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def read_body(self):
        if self.headers.get("Transfer-Encoding", "").lower() != "chunked":
            return self.rfile.read(int(self.headers.get("Content-Length") or 0))
        data = b""
        while (size := int(self.rfile.readline().split(b";")[0], 16)) > 0:
            data += self.rfile.read(size)
            self.rfile.readline()
        self.rfile.readline()
        return data

    def handle_any(self):
        url = urlsplit(self.path)
        raw = self.read_body()
        if not url.path.startswith("/api/v1/"):
            return self.reply(404, {"message": "rota nao encontrada"})
        if not (self.headers.get("Authorization") or "").startswith("token "):
            return self.reply(401, {"message": "token ausente"})
        parts = [unquote(p) for p in url.path[len("/api/v1/"):].strip("/").split("/")]
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        try:
            with lock:
                status, body = route(self.command, parts, query, json.loads(raw) if raw.strip() else {})
                if self.command != "GET":
                    save()
        except ApiError as error:
            status, body = error.status, {"message": str(error)}
        except (KeyError, ValueError) as error:
            status, body = 422, {"message": f"requisicao invalida: {error}"}
        self.reply(status, body)

    do_GET = do_POST = do_PUT = do_DELETE = do_PATCH = handle_any

    def log_message(self, fmt, *args):
        sys.stderr.write("forgejo-stub %s\n" % (fmt % args))


if __name__ == "__main__":
    seed()
    ThreadingHTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
