#!/bin/bash
# Builds both programs and checks each job end to end, starting them as the README does.
cd "$(dirname "$0")/.."
dotnet build LaunchOSK && dotnet build Updater || exit 1
root=$PWD
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
cd "$tmp"
passed=0
failed=0

check()
{
    if [[ "$out" == $2 ]]
    then
        passed=$((passed + 1))
    else
        failed=$((failed + 1))
        printf 'FAILED: %s\n%s\n' "$1" "$out"
    fi
}

updater()
{
    out=$(SERIAL_PORTS=ports.txt dotnet run --no-build --project "$root/Updater" -- "$@" 2>&1 | tr '\n' '|')
}

out="$(PATH="$root/stubs:$PATH" dotnet run --no-build --project "$root/LaunchOSK" 2>&1) exit $?"
check "LaunchOSK opens the on-screen keyboard and returns" "*on-screen keyboard opened* exit 0"

updater
check "Updater without an argument prints its usage" "usage: updater.exe <firmware>|"

echo "COM3;Communications Port" > ports.txt
updater firmware.bin
check "Updater without the adapter prints its error" "Error: no connected * found|"

printf 'COM7;Silicon Labs CP210x USB to UART Bridge\nCOM9;Silicon Labs CP210x USB to UART Bridge\n' >> ports.txt
head -c 1234 /dev/zero > firmware.bin
updater firmware.bin
check "Updater sends the firmware to the first adapter" "* found on port 7|connect: COM7 at 115200 baud|*|controller type: 1|download: firmware.bin, 1234 bytes *|disconnect|Update successfull|"

updater missing.bin
check "Updater reports a failed download as an error" "*download: cannot read missing.bin|disconnect|Error: update failed|"

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
