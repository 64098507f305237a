/*
 * Finds the COM port of a serial device through a native library: each port is opened at 38400
 * baud and sent a fixed status command with a one-byte checksum, and a port is accepted if the
 * reply's byte 5 is 0x06. The first accepting port number is returned, and -1 when none answers or
 * no ports exist.
 */
using log4net;
using System;
using System.Runtime.InteropServices;
using System.Windows.Media.Effects;

namespace PelnoZa.Util {
    public class NORVERIXUtil {
        #region Interop Methods

        [DllImport(@"ksnetcomm.dll")]
        private static extern int CATSerialPort(int portNum, int baudrate);

        [DllImport(@"ksnetcomm.dll")]
        private static extern int CATWriteRead(byte[] readData, byte[] writeData, int writeLength);

        [DllImport(@"ksnetcomm.dll")]
        private static extern int CATAsyncOpen(IntPtr window);

        [DllImport(@"ksnetcomm.dll")]
        private static extern int CATAsyncClose();

        [DllImport(@"ksnetcomm.dll")]
        private static extern int CATAsyncWrite(byte[] telegram, int telegramLength);

        [DllImport(@"ksnetcomm.dll")]
        private static extern int CATLogPath(byte[] path, int telegramLength);

        [DllImport(@"ksnetcomm.dll")]
        private static extern int CATLogDeletion(int days);

        // ----------------------------------------------------------------------------------------------------------
        public static int SearchCOMPort()
        {
            int portNum = -1;
            string[] ports = System.IO.Ports.SerialPort.GetPortNames();
            
            for (int i = 0; i < ports.Length; i++)
            {
                // Port names are expected as COM followed by digits, so COM3 gives 3; any other
                // name makes Convert.ToInt32 throw FormatException.
                int target = Convert.ToInt32(ports[i].Replace("COM", ""));
                CATSerialPort(target, 38400);

                byte[] commandGetStatus = new byte[] { 0x02, 0x30, 0x30, 0x30, 0x32, 0x05, 0x03, 0x00 };
                byte xor = 0x00;

                // The checksum is the XOR of bytes 1 through 6, leaving out the first byte and the
                // checksum slot itself; here it works out to 0x04.
                for (int j = 1; j < commandGetStatus.Length - 1; j++)
                {
                    xor = (byte)(xor ^ commandGetStatus[j]);
                }

                commandGetStatus[7] = xor;

                byte[] readData = new byte[8];

                if (CATWriteRead(readData, commandGetStatus, commandGetStatus.Length) > 0)
                {
                    if (readData[5] == 0x06)
                    {
                        portNum = target;
                        break;
                    }
                }
            }

            return portNum;
        }
        #endregion
    }
}
