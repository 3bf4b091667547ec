// Device stand-in: the console program that runs LanlaTix like a phone would; commands on standard input, the screen on standard output.
using System;
using System.IO;
using System.Text;

namespace LanlaTix
{
    public static class DeviceProgram
    {
        public static int Main()
        {
            var screen = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            Console.SetOut(TextWriter.Null);
            using var device = new Device();
            screen.Write(device.Start());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length > 0)
                {
                    screen.Write(device.Run(line));
                }
            }
            return 0;
        }
    }
}
