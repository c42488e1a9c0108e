#!/bin/sh
# Stand-in for welsadex_col_service_install.bat, which installs the .NET collector service from
# products\dotnet\bin\welsadex_sts_init.xml. There is no service manager here: the script checks that the
# init file is ready (its #PRECISE_ROOT# placeholders replaced) and reports the service as installed.
init=products/dotnet/bin/welsadex_sts_init.xml
if [ ! -f "$init" ]; then echo "Cannot install the collector service: $init is missing" >&2; exit 1; fi
if grep -q '#PRECISE_ROOT#' "$init"; then echo "Cannot install the collector service: $init is not set up" >&2; exit 1; fi
echo "Collector service installed"
