#!/bin/sh
# Stand-in for welsadex_ungac_all.bat, which removes the product's assemblies from the GAC (%windir%\assembly): the
# names that welsadex_cleanupInstall's CleanGAC lists, from each GAC folder.
if [ -z "$windir" ]; then echo "Cannot remove the assemblies from the GAC: windir is not set" >&2; exit 1; fi
for name in welsadex_protocol Tracker TrackerSQL I3ServiceHelperWrapper I3LoggerWrapper I3LmWrapper I3HttpRequestorWrapper \
    I3ClockWrapper I3CommonWrapper Tracker_x64 TrackerSQL_x64 I3LoggerWrapper_x64 I3HttpRequestorWrapper_x64 I3ClockWrapper_x64; do
  for gac in GAC GAC_32 GAC_64 GAC_MSIL; do
    if [ -d "$windir/assembly/$gac/$name" ]; then rm -rf "$windir/assembly/$gac/$name" && echo "$name removed from the GAC ($gac)"; fi
  done
done
