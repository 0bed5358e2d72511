using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace QuasaRix
{
    /// <summary>
    /// Program主入口
    /// </summary>
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // A MainForm is created only when no other instance is found. Otherwise this process
            // exits after bringing the other one forward.
            Process myProcess = RunningInstance();

            if (myProcess == null)
            {
                Application.Run(new MainForm());
            }
            else
            {
                HandleRunningInstance(myProcess);
            }
        }

        /// <summary>
        /// 获取程序当前实例
        /// </summary>
        /// <returns></returns>
        private static Process RunningInstance()
        {
            Process current = Process.GetCurrentProcess();
            // Candidates are matched by process name, then by the executable they run from.
            Process[] processes = Process.GetProcessesByName(current.ProcessName);
           
            //Loop through the running processes in with the same name 
            foreach (Process process in processes)
            {
                //Ignore the current process 
                if ((process.Id != current.Id) && (System.Reflection.Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == process.MainModule.FileName))
                {
                    //Make sure that the process is running from the exe file.   
                    //Return the other process instance.   
                    return process;
                }
            }

            //No other instance was found, return null.   
            return null;
        }

        //Restores the window if it is minimized   
        //and brings it to the front   
        private static void HandleRunningInstance(Process instance)
        {
            // ShowWindowAsync does not wait for the other process to handle the request.
            ShowWindowAsync(instance.MainWindowHandle, 1);
            SetForegroundWindow(instance.MainWindowHandle);
        }

        //API declarations...
        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

    }
}
