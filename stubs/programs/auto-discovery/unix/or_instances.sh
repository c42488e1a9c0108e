#!/bin/sh
# Stand-in for the Oracle instance detector of the auto-discovery package Unix.zip (Oracle), run by the installer (036)
# on a Unix target. Oracle doesn't run here: the instances are the <oracle sid="..." home="..."/> entries of
# apm-databases.xml in the user's home folder (none without it). Output, as DetectOracleInstancesUnixCmd parses it:
#   ++<home>/<sid>/instance homeDir <home>+...SUCCESS
f="$HOME/apm-databases.xml"
printf '++'
if [ -f "$f" ]; then
  grep -o '<oracle [^>]*>' "$f" | while read -r line; do
    sid=`echo "$line" | sed -n "s/.* sid=[\"']\([^\"']*\)[\"'].*/\1/p"`
    home=`echo "$line" | sed -n "s/.* home=[\"']\([^\"']*\)[\"'].*/\1/p"`
    printf '%s/%s/instance homeDir %s+' "$home" "$sid" "$home"
  done
fi
echo SUCCESS
