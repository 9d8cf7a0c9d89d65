#!/usr/bin/env bash
# bash run.sh build | start | stop | test
#   start: PostgreSQL (each part's db/NAME.sql loaded anew into database NAME), the SQL Server stand-in,
#          the Mono FastCGI server and nginx at http://127.0.0.1:8080
#   test:  build, start, run tests/ (Xvfb for SplitPic), stop what it started
set -eu
cd "$(dirname "$0")"
here=$PWD
run=$here/run

build() {
	for p in stubs/*/*.csproj 0*/*.csproj; do dotnet build -nologo -v q "$p"; done
}

start() {
	mkdir -p "$run/tmp"
	service postgresql start
	until pg_isready -q; do sleep 1; done
	su postgres -c "createuser -s $(whoami)" 2>/dev/null || true
	for f in 0*/db/*.sql; do
		n=$(basename "$f" .sql)
		dropdb --if-exists "$n"
		createdb "$n"
		psql -q -v ON_ERROR_STOP=1 -d "$n" -f "$f"
	done
	nohup dotnet stubs/SqlServer/bin/SqlServer.dll >"$run/sqlserver.log" 2>&1 &
	echo $! >"$run/sqlserver.pid"
	until (: </dev/tcp/127.0.0.1/1433) 2>/dev/null; do sleep 1; done
	apps=/ch101:$here/001_ch101,/ch111:$here/002_ch111,/ch32:$here/003_ch32,/ch41:$here/004_ch41,/ch61:$here/005_ch61,/ch73:$here/006_ch73,/ch91:$here/007_ch91
	nohup fastcgi-mono-server4 --applications=$apps --socket=tcp:127.0.0.1:9000 >"$run/fastcgi.log" 2>&1 &
	echo $! >"$run/fastcgi.pid"
	nginx -p "$run/" -c "$here/nginx.conf"
	for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/ch32/src/Verify.aspx && break; sleep 1; done
	echo "serving http://127.0.0.1:8080"
}

stop() {
	[ -f "$run/nginx.pid" ] && nginx -p "$run/" -c "$here/nginx.conf" -s stop || true
	for f in "$run"/*.pid; do [ -f "$f" ] && kill "$(cat "$f")" 2>/dev/null; rm -f "$f"; done
	service postgresql stop >/dev/null || true
}

case "${1:-}" in
build) build ;;
start) build; start ;;
stop) stop ;;
test)
	build
	trap stop EXIT
	start
	Xvfb :99 >/dev/null 2>&1 & echo $! >"$run/xvfb.pid"
	DISPLAY=:99 dotnet test tests
	;;
*) echo "usage: bash run.sh build|start|stop|test"; exit 2 ;;
esac
