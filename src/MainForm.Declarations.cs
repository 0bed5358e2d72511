/*
 * Holds the main form's process-wide static state, its message kinds and its delegate signatures.
 * MediaInfoDlg reads mainFormInstance to fetch localized captions, so this field must be set
 * before such a dialog is built with a non-null job, or that lookup throws a
 * NullReferenceException.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography;
using DirectShowLib;
using System.Management;
using System.Runtime.CompilerServices;

using Newtonsoft.Json;

namespace QuasaRix
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        public static string producerVersion = "16.1.0.1";
        public static MainForm mainFormInstance = null;
        /// <summary>
        /// The array is sized to exactly six names, so adding a profile means changing the size as
        /// well, or the initializer won't compile.
        /// </summary>
        public static string[] defaultProfiles = new string[6] {"Default", "480p", "576p", "720p", "1080p", "4k"};

        /// <summary>
        /// The codes run from 0 to 10, with msg_Max last and one above the highest real kind
        /// (msg_PreviewFile = 9).
        /// </summary>
        public enum MsgType
        {
            msg_None        = 0,
            msg_JobDone     = 1,
            msg_Percent     = 2,
            msg_Log         = 3,
            msg_FileSize    = 4,
            msg_RemainingTime = 5,
            msg_Pause       = 6,
            msg_Resume      = 7,
            msg_Stop        = 8,
            msg_PreviewFile = 9,
            msg_Max         = 10
        }

        private delegate JobFile getSelectedJobDelegate();
        public delegate void sendTranscodingMsgDelegate(string msg);
        public delegate void updateUIDelegate(List<string> infoList);
        public delegate void finishDownloadDelegate(bool downloadResult);
        public delegate void showNewVersionInfoDlgDelegate(string newVersion, string installerURL, string infoArg);
        private delegate void moveJobToFinishedPageDelegate(JobFile job);
        private delegate JobFile getCandidateJobDelegate();
        private delegate bool isUISelectedJobDelegate(JobFile job);
        public delegate void InvokeDelegate();
        public delegate void MsgDelegate(string msg);
        public delegate void changeOutputSettingsStatusDelegate(bool status);
        /// <summary>
        /// These counters are static, so every MainForm instance shares them rather than keeping
        /// its own.
        /// </summary>
        private static long transcodingNumCounter = 0;
        private static long transcodingPercentage = 0;
    }
}
