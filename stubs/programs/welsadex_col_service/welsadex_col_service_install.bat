#!/bin/sh
# Stand-in for welsadex_col_service_install.bat, which installs the .NET collector service from
# products\dotnet\bin\welsadex_sts_init.xml. The service manager here is stubs/ServiceControl: the script checks
# that the init file is ready (its #PRECISE_ROOT# placeholders replaced) and writes the service file that
# welsadex_dncol_control starts, ~/.mono/services/<service name>, whose line runs the collector
# (welsadex_dncol_act.exe) on this I3 root. The service name is the one welsadex_dncol_control computes:
# welsadex_sts_8.7, with _<installation name> where I3_INSTALLATION_NAME is set (environment, else infra/etc/i3.settings).
init=products/dotnet/bin/welsadex_sts_init.xml
if [ ! -f "$init" ]; then echo "Cannot install the collector service: $init is missing" >&2; exit 1; fi
if grep -q '#PRECISE_ROOT#' "$init"; then echo "Cannot install the collector service: $init is not set up" >&2; exit 1; fi
name=${I3_INSTALLATION_NAME:-$(sed -n 's/^I3_INSTALLATION_NAME[[:space:]]\{1,\}\(.*[^[:space:]]\)[[:space:]]*$/\1/p' infra/etc/i3.settings 2>/dev/null | head -n 1)}
mkdir -p "$HOME/.mono/services" || exit 1
echo "cd '$PWD/products/dotnet/bin' && I3_DOTNET_ROOT_FOLDER='$PWD' MONO_IOMAP=all exec mono welsadex_dncol_act.exe" > "$HOME/.mono/services/welsadex_sts_8.7${name:+_$name}" || exit 1
echo "Collector service installed"
