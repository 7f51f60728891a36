// Stand-in for the NSIS setup of the Forex Copier Remote application, a host program this repo doesn't hold:
// file version 1.1.0.0; run as <Name>Setup.exe /S /D=<folder>, it installs by copying itself into <folder> as <Name>.exe.
using System;
using System.IO;
using System.Reflection;

namespace ForexCopierRemoteSetup
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            string setup = Assembly.GetExecutingAssembly().Location;
            string commandLine = string.Join(" ", args);
            string folder = commandLine.Substring(commandLine.IndexOf("/D=") + "/D=".Length);
            string name = Path.GetFileNameWithoutExtension(setup);
            string installed = Path.Combine(folder, name.Substring(0, name.Length - "Setup".Length) + ".exe");

            File.Copy(setup, installed, true);
            Console.WriteLine("Installed " + installed);
        }
    }
}
