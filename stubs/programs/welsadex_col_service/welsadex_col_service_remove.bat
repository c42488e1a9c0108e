#!/bin/sh
# Stand-in for welsadex_col_service_remove.bat, which removes the .NET collector service. There is no service
# manager here: the script only reports it.
echo "Collector service removed"
