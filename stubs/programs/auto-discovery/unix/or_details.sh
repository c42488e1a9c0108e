#!/bin/sh
# Stand-in for the Oracle instance details detectors of the auto-discovery package Unix.zip (Oracle), run by the
# installer (036, DetectOracleInstanceDetailsCmd) on a Unix target as or_details.sh, or_details_verify.sh and
# or_details_verify_sysdba.sh (the last two read this file), each with the arguments
#   <home> <sid> <user> <password> <server> <port> [AS SYSDBA|AS SYSOPER]
# Oracle doesn't run here: the users and tablespaces of the instance are those of its <oracle sid="..."> entry in
# apm-databases.xml in the user's home folder; the format and the answers are those of the Win.exe stand-in (Detectors.cs).
f="$HOME/apm-databases.xml"
[ -f "$f" ] || f=/dev/null
awk -v detector="`basename "$0" .sh`" -v sid="$2" -v user="$3" -v password="$4" -v mode="`shift 6 2>/dev/null && echo $*`" '
function attr(tag, name) {
  if (!match(tag, " " name "=[\"\047][^\"\047]*[\"\047]")) return ""
  return substr(tag, RSTART + length(name) + 3, RLENGTH - length(name) - 4)
}
function handle(tag) {
  if (tag ~ /^<oracle /) { inside = toupper(attr(tag, "sid")) == toupper(sid); if (inside) found = 1 }
  else if (tag ~ /^<\/oracle/) inside = 0
  else if (inside && tag ~ /^<user /) users[++n] = tag
  else if (inside && tag ~ /^<tablespace /) spaces[++m] = tag
}
{ while (match($0, /<[^>]*>/)) { tag = substr($0, RSTART, RLENGTH); $0 = substr($0, RSTART + RLENGTH); handle(tag) } }
END {
  if (!found) { print "ERROR: ORA-12514: TNS:listener does not currently know of service requested in connect descriptor"; exit 1 }
  for (i = 1; i <= n; i++) if (toupper(attr(users[i], "name")) == toupper(user) && attr(users[i], "password") == password) u = users[i]
  privileges = " " toupper(attr(u, "privileges")) " "
  mode = toupper(mode); role = mode; sub(/^AS /, "", role)
  if (u == "") print "ERROR: ORA-01017: invalid username/password; logon denied"
  else if (mode == "" && toupper(attr(u, "name")) == "SYS") print "ERROR: ORA-28009: connection as SYS should be as SYSDBA or SYSOPER"
  else if (mode != "" && !index(privileges, " " role " ")) print "ERROR: ORA-01031: insufficient privileges"
  else if (detector == "or_details_verify_sysdba") { if (index(privileges, " SYSDBA ") || index(privileges, " SYSOPER ")) print toupper(attr(u, "name")); exit 0 }
  else if (detector == "or_details_verify") { print index(privileges, " DBA ") ? "DBA" : "no rows selected"; exit 0 }
  else {
    for (i = 1; i <= n; i++) print "USER;" toupper(attr(users[i], "name")) ";" attr(users[i], "default-tablespace") ";" attr(users[i], "temp-tablespace") "^^^"
    for (i = 1; i <= m; i++) {
      file = attr(spaces[i], "file"); folder = file; sub(/[\\\/][^\\\/]*$/, "", folder)
      if (attr(spaces[i], "contents") == "TEMPORARY") print "TABLESPACE;" attr(spaces[i], "name") ";TEMPORARY;" file "^^^"
      else print "FOLDER;" folder ";" attr(spaces[i], "name") ";" file "^^^"
    }
    exit 0
  }
  exit 1
}' "$f"
