/*
 * Flashes firmware to a device on a serial port through a native library. Main takes the firmware
 * path from the first argument. It uses a WMI query to find the first serial port whose
 * description holds a fixed text, and turns that port's COM name into a number. It then connects
 * on that port, sets the controller type and downloads the file. Disconnect follows the download
 * whatever it returned, and download is only tried after a successful connect.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;



namespace Updater
{
    class Program
    {
        [DllImport("EDECommDLL_Drive.dll", EntryPoint = "connect")]
        private static extern int connect(int port, int baud);
        [DllImport("EDECommDLL_Drive.dll", EntryPoint = "disconnect")]
        private static extern short disconnect();
        [DllImport("EDECommDLL_Drive.dll", EntryPoint = "Download")]
        private static extern unsafe int Download(int port, int baud, byte* path);
        [DllImport("EDECommDLL_Drive.dll", EntryPoint = "WriteControllerType")]
        private static extern int WriteControllerType(short controllerType);

        /// <summary>
        /// The default baud is the same 115200 that ede_Download passes to the library for the
        /// download itself.
        /// </summary>
        public static int ede_Connect(int nPort, int nBaud = 115200)
        {
            return connect(nPort, nBaud);
        }



        public static short ede_Disconnect()
        {
            return disconnect();
        }



        public static unsafe int ede_Download(int port, string path, short ControllerType = 1,int baud = 115200)
        {

            // The controller type is written before the download starts, and its return code is
            // ignored.
            WriteControllerType(ControllerType);
            int result = -123;
            // The path is passed as a pinned UTF-8 byte pointer ending in a zero byte.
            byte[] bytes = Encoding.UTF8.GetBytes(path + "\0");fixed (byte* ptrCall = &(bytes[0]))
            {         
                result = Download(port, baud, ptrCall);
            }
            return result;
        }



        /// <summary>
        /// Returns the number of the first port whose description matches, or -1 when none does; a
        /// DeviceID of COM7, for example, yields 7.
        /// </summary>
        private static int search()
        {
            ManagementObjectCollection SPs;
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_SerialPort"))
            {
                SPs = searcher.Get();
            }

            foreach (ManagementBaseObject SP in SPs)
            {          
                String description = (String)SP.GetPropertyValue("Description");
                String deviceId = (String)SP.GetPropertyValue("DeviceID");
                if(description.Contains("Silicon Labs CP210x USB to UART Bridge"))
                {
                    return Convert.ToInt32(deviceId.Replace("COM", ""));
                }
            }
            return -1;
        }

        static void Main(string[] args)
        {
            // Only the first argument is used; any further ones are ignored.
            if(args.Length > 0 )
            {

                int port = search();
                if (port != -1)
                {
                    Console.WriteLine("Welbevio found on port {0}", port);
                    // A negative return code of connect or download is a failure; that of disconnect
                    // is ignored.
                    if (ede_Connect(port) < 0)
                    {
                        Console.WriteLine("Error: cannot connect to port {0}", port);
                        return;
                    }
                    Console.WriteLine("Downloading Welbevio Firmware {0}", args[0]);
                    int result = ede_Download(port, args[0]);
                    // Disconnect runs after every download attempt, but not after a failed
                    // connect, since Main returns first there.
                    ede_Disconnect();
                    Console.WriteLine(result < 0 ? "Error: update failed" : "Update successfull");
                }
                else
                {
                    Console.WriteLine("Error: no connected Welbevio control box found");
                }
            }
            else
            {
                Console.WriteLine("usage: updater.exe <firmware>");
            }
        }
    }
}
