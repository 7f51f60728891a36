/*
 * Updates an installed copier application from a setup executable. Main takes its folder from its
 * own assembly location, picks the Provider or Receiver variant from args[1], and finds the
 * installed exe in that folder and the setup exe in a per-product folder under the user's
 * application data. Only when the setup's file version is newer does it kill the running app, run
 * the setup into the installed folder, wait for it, and delete the setup file. StartupPath and
 * ProductName are set at the start of Main and read by the helpers, so the helpers must run after
 * that.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UpdateForexCopierRemote
{
    internal class Program
    {
        /// <summary>
        /// Main adds a suffix once, so this names both the installed exe search pattern and the
        /// setup folder, e.g. ForexCopierRemoteReceiver.
        /// </summary>
        private static string ProductName = "ForexCopierRemote";

        private static string StartupPath = "";
        private const string ProviderProcessName = "ForexCopierRemoteProvider.exe";
        private const string ReceiverProcessName = "ForexCopierRemoteReceiver.exe";
        private static bool isSource = false;

        private static void Main(string[] args)
        {
            StartupPath = Assembly.GetExecutingAssembly().Location;
            // Cuts at the last separator to keep only the folder, e.g. C:\Apps\X\Update.exe gives
            // C:\Apps\X.
            StartupPath = StartupPath.Substring(0, StartupPath.LastIndexOf(Path.DirectorySeparatorChar));

            // args[0] is a process id and args[1] the role; fewer than two arguments or any other
            // second value selects Receiver.
            if (args.Length > 1 && args[1] == "Provider")
            {
                isSource = true;
                ProductName = ProductName + "Provider";
            }
            else
            {
                ProductName = ProductName + "Receiver";
            }

            // Get current executable file path
            string currentExe = CurrentExeFile();
            // Get setup path
            string pathToSetupFile = GetPathSetupFile();

            // Both helpers return null when their file is missing, so either miss ends the run
            // before anything is killed.
            if (string.IsNullOrWhiteSpace(currentExe) || string.IsNullOrWhiteSpace(pathToSetupFile))
            {
                WriteToConsole("one or more files not found. Application will close");
                return;
            }

            FileVersionInfo currentExeInfo = FileVersionInfo.GetVersionInfo(currentExe);
            FileVersionInfo newExeInfo = FileVersionInfo.GetVersionInfo(pathToSetupFile);

            // Equal versions return false here, so an update runs only for a strictly newer setup
            // file.
            if (!CompareProductVersions(currentExeInfo, newExeInfo))
            {
                WriteToConsole("update is not required");
                return;
            }

            WriteToConsole("Starting to install application");

            if (args.Length > 0)
            {
                // Only this one process is killed; a non-numeric id or an id with no running
                // process throws and stops the update.
                Process.GetProcessById(Convert.ToInt32(args[0])).Kill();
            }
            else
            {
                Process[] appProcesses;
                if (isSource)
                {
                    // GetProcessesByName expects a name without the extension, so ".exe" is
                    // stripped.
                    appProcesses = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(ProviderProcessName));
                }
                else
                {
                    appProcesses = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(ReceiverProcessName));
                }

                foreach (var proc in appProcesses)
                {
                    WriteToConsole("Process killed - " + proc.ProcessName);
                    proc.Kill();
                }
            }

            // The installed exe's folder becomes the install target for the setup.
            string currentAppPath = currentExe.Substring(0, currentExe.LastIndexOf(Path.DirectorySeparatorChar));

            // Setup install
            SetupUpdate(pathToSetupFile, currentAppPath);

            WriteToConsole("Delete install file");

            // SetupUpdate waits for the installer to exit, so the file is no longer in use when
            // deleted.
            File.Delete(pathToSetupFile);

            WriteToConsole("Update successfully");
        }

        /// <summary>
        /// Compare current and new .exe file version. 
        /// </summary>
        /// <param name="currentExeInfo">current .exe file info.</param>
        /// <param name="newExeInfo">new setup .exe file info.</param>
        /// <returns>Returns true if new setup .exe file version is higher.</returns>
        private static bool CompareProductVersions(FileVersionInfo currentExeInfo, FileVersionInfo newExeInfo)
        {
            if (newExeInfo.FileMajorPart != currentExeInfo.FileMajorPart)
            {
                return newExeInfo.FileMajorPart > currentExeInfo.FileMajorPart;
            }

            if (newExeInfo.FileMinorPart != currentExeInfo.FileMinorPart)
            {
                return newExeInfo.FileMinorPart > currentExeInfo.FileMinorPart;
            }

            if (newExeInfo.FileBuildPart != currentExeInfo.FileBuildPart)
            {
                return newExeInfo.FileBuildPart > currentExeInfo.FileBuildPart;
            }

            if (newExeInfo.FilePrivatePart > currentExeInfo.FilePrivatePart)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Launches the given file and returns without waiting for it.
        /// </summary>
        private static void StartProcess(string exepath)
        {
            Process pr = new Process();
            pr.StartInfo.FileName = exepath;
            pr.Start();
        }

        /// <summary>
        /// Start install setup from the path
        /// </summary>
        /// <param name="pathToSetupFile">Path setup .exe file</param>
        /// <param name="currentAppPath">Current path application</param>
        private static void SetupUpdate(string pathToSetupFile, string currentAppPath)
        {
            using (Process pr = new Process())
            {
                pr.StartInfo.FileName = pathToSetupFile;
                // Passes a silent flag and the target directory as the last argument.
                pr.StartInfo.Arguments = string.Format(" /S /D={0}", currentAppPath);
                pr.Start();

                // Blocks until the installer finishes, which keeps the delete in Main after
                // installation.
                pr.WaitForExit();
            }
        }

        /// <summary>
        /// Get the current setup file for installation
        /// </summary>
        /// <returns>Setup Path, if not found return null</returns>
        private static string GetPathSetupFile()
        {
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (!Directory.Exists(Path.Combine(appDataPath, ProductName)))
            {
                // Creating the folder keeps GetFiles from throwing on first run.
                Directory.CreateDirectory(Path.Combine(appDataPath, ProductName));
            }
            string appSetupPath = Path.Combine(appDataPath, ProductName);

            // get .exe files from Applicaton setup path 
            appSetupPath = Directory.GetFiles(appSetupPath, "*.exe").FirstOrDefault();

            if (!File.Exists(appSetupPath))
            {
                Console.WriteLine("Install file not found \n Path " + appDataPath + " | " + ProductName + "*.exe");
                return null;
            }

            WriteToConsole("Current setup .exe file path " + appSetupPath);
            return appSetupPath;
        }

        /// <summary>
        /// Get the Startup path of this application
        /// </summary>
        /// <returns>.exe file path.</returns>
        private static string CurrentExeFile()
        {
            string currentExe = "";
            try
            {
                // Indexing [0] throws when nothing matches; the catch logs it, currentExe stays
                // empty and null is returned below.
                currentExe = Directory.GetFiles(StartupPath, ProductName + "*.exe", SearchOption.TopDirectoryOnly)[0];
            }
            catch
            {
                WriteToConsole("Current exe file not found");
            }

            if (string.IsNullOrWhiteSpace(currentExe))
            {
                Console.WriteLine("Current EXE file not found");
                return null;
            }

            WriteToConsole("Current .exe file path " + currentExe);
            return currentExe;
        }

        /// <summary>
        /// Shared output point for status messages.
        /// </summary>
        private static void WriteToConsole(string message)
        {
            Console.WriteLine(message);
        }
    }
}
