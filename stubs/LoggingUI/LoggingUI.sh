#!/bin/sh
# Stand-in launcher for the log viewer LoggingUI: runs the stand-in LoggingUI.exe in the copy of
# Mono at runtime/LoggingUI, so that its process is named LoggingUI. Built into the output folder
# as "LoggingUI", the name its starter sees too. Arguments go to the stand-in.
exec "$(dirname "$0")/runtime/LoggingUI" "$(dirname "$0")/LoggingUI.exe" "$@"
