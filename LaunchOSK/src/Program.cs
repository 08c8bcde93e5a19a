/*
 * Launches the program named osk through the shell, without waiting for it.
 */
using System.Diagnostics;

namespace LaunchOSK
{
    class Program
    {
        static void Main(string[] args)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("osk");
            // Shell execution finds the bare name osk without a full path.
            startInfo.UseShellExecute = true;
            Process.Start(startInfo);
        }
    }
}
