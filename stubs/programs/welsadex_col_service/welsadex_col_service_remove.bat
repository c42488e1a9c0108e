#!/bin/sh
# Stand-in for welsadex_col_service_remove.bat, which removes the .NET collector service: it deletes the service
# file that welsadex_col_service_install.bat wrote for stubs/ServiceControl (the same service name).
name=${I3_INSTALLATION_NAME:-$(sed -n 's/^I3_INSTALLATION_NAME[[:space:]]\{1,\}\(.*[^[:space:]]\)[[:space:]]*$/\1/p' infra/etc/i3.settings 2>/dev/null | head -n 1)}
rm -f "$HOME/.mono/services/welsadex_sts_8.7${name:+_$name}" || exit 1
echo "Collector service removed"
