#!/bin/sh
# Stand-in for the basic agent's Linux installer, the CD's I3/distribution/psin_ba_Linux: these lines with the GUI server
# stand-in (GuiServer.exe) appended by the build. Run in the folder that holds the setup.xml the framework installer put
# beside it, it unpacks the stand-in there as psin_ba.exe and runs it as the agent's installer (/c): the agent that
# setup.xml names then listens in the background, its output in agent.log.
tail -n +8 "$0" > psin_ba.exe && exec mono ./psin_ba.exe /c
exit 1
