#!/bin/sh
# Stand-in for the Oracle detector or_details_verify_sysdba.sh of Unix.zip (Oracle): see or_details.sh.
. "${0%/*}/or_details.sh"
