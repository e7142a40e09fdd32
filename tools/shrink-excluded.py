#!/usr/bin/env python3
"""Brings into the build every file of src/ that compiles now.

src/Game.csproj lists the files not yet built as <Compile Remove=.../> lines between two marker comments.
This tries them all, drops from the list each file that compiles, and keeps the rest left out.
Files already built must still compile: if one fails, it stops and says so (the list only shrinks).
Usage: tools/shrink-excluded.py [--check] [--init]   (--check: print what would come in, write nothing)
"""
import os, re, subprocess, sys

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
PROJ = os.path.join(ROOT, "src", "Game.csproj")
BEGIN, END = "<!-- not yet built: begin -->", "<!-- not yet built: end -->"
env = dict(os.environ, BUILD_ROOT=os.environ.get("BUILD_ROOT", "/tmp/shrink-" + str(os.getuid())))

def read():
    text = open(PROJ).read()
    a, b = text.index(BEGIN), text.index(END)
    return text, a, b, re.findall(r'<Compile Remove="([^"]+)" />', text[a:b])

def write(text, a, b, files):
    lines = "".join(f'    <Compile Remove="{f}" />\n' for f in sorted(files))
    with open(PROJ, "w") as fh:
        fh.write(text[:a] + BEGIN + "\n" + lines + "    " + text[b:])

def failing(excluded):
    text, a, b, _ = read()
    write(text, a, b, excluded)
    out = subprocess.run(["dotnet", "build", PROJ, "-v", "q", "-clp:NoSummary", "-nologo"],
                         capture_output=True, text=True, env=env).stdout
    bad, other = set(), set()
    for m in re.finditer(r"^(.*?)\(\d+,\d+\): error (CS\d+: .*)$", out, re.M):
        path = os.path.relpath(m.group(1).strip(), os.path.join(ROOT, "src"))
        (bad if not path.startswith("..") else other).add(path)
    if "error" in out and not bad and not other:
        print(out); sys.exit(2)
    return bad, other, out

text, a, b, original = read()
if "--init" in sys.argv:  # first run: every file counts as not yet built
    src = os.path.join(ROOT, "src")
    original = [os.path.relpath(os.path.join(d, f), src) for d, _, fs in os.walk(src) for f in fs if f.endswith(".cs")]
    original = [f for f in original if not f.startswith(("obj", "bin"))]
# files that git does not track yet are tried too; those that fail are named, to be left out of a commit
def new_files():
    return set(subprocess.run(["git", "ls-files", "--others", "--exclude-standard", "--", "*.cs"],
                              cwd=os.path.join(ROOT, "src"), capture_output=True, text=True).stdout.split())
excluded = set()
while True:
    untracked = new_files()
    bad, other, out = failing(excluded)
    untracked |= new_files()
    if other:
        print("errors outside src/:", *sorted(other), sep="\n  "); write(*read()[:3], original); sys.exit(1)
    broken = bad - set(original) - untracked
    if broken:
        print("files already built fail now:", *sorted(broken), sep="\n  ")
        print("\n".join(l for l in out.splitlines() if any(f in l for f in broken))[:6000])
        write(*read()[:3], original); sys.exit(1)
    if not bad:
        break
    excluded |= bad
came_in = sorted(set(original) - excluded - untracked)
for f in sorted(untracked & excluded):
    print("  new, does not compile yet:", f)
print(f"{len(came_in)} files come in, {len(excluded)} stay out")
for f in came_in:
    print("  +", f)
if "--check" in sys.argv:
    write(*read()[:3], original)
