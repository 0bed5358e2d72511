using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using QuasaRix.Properties;

namespace QuasaRix
{
    /// <summary>
    /// The transcoding engine: a worker thread runs ffmpeg\RealEncoder.exe on one queued job after
    /// another and talks to it over a loopback socket.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Start is offered only while the queue has jobs; Stop is off.
        /// </summary>
        private void changeButtonsToStartStatus()
        {
            labelStartAndPause.Text = getLanguageString("labelStart");
            labelStartAndPause.Image = Resources.StartIcon;
            labelStartAndPause.Enabled = listViewInput.Items.Count > 0;
            labelStop.Image = Resources.Stop_disabled;
            labelStop.Enabled = false;
        }

        /// <summary>
        /// Starts the queue when no transcoding thread is alive, otherwise pauses or resumes it.
        /// </summary>
        private void labelStartAndPause_Click(object sender, EventArgs e)
        {
            if (transcodingThread == null || !transcodingThread.IsAlive)
            {
                startTranscoding();
            }
            else
            {
                pauseTranscoding = !pauseTranscoding;
                sendMsgToEncoder(pauseTranscoding ? MsgType.msg_Pause : MsgType.msg_Resume);
                updateUI(new List<string> { transcodingStatus + "=" + (pauseTranscoding ? JobStatus.Pause.ToString() : statusTranscoding) });
            }
            updateToolbarLanguage(new ResourceManager(typeof(MainForm)));
            labelStartAndPause.Image = pauseTranscoding ? Resources.StartIcon : Resources.PauseIcon;
            labelStop.Image = Resources.Stop_normal;
            labelStop.Enabled = true;
        }

        private void labelStop_Click(object sender, EventArgs e)
        {
            if (transcodingThread != null && transcodingThread.IsAlive)
            {
                onStop();
            }
        }

        /// <summary>
        /// Asks the worker and the encoder to stop. It does not wait: callers that need the worker
        /// gone join transcodingThread themselves.
        /// </summary>
        public void onStop()
        {
            stopTranscoding = true;
            pauseTranscoding = false;
            sendMsgToEncoder(MsgType.msg_Stop);
        }

        private void startTranscoding()
        {
            stopTranscoding = false;
            pauseTranscoding = false;
            foreach (ListViewItem item in listViewInput.Items)
            {
                ((JobFile)item.Tag).hasProcessed = false;
            }
            transcodingThread = new Thread(transcodingThreadEntry);
            transcodingThread.CurrentUICulture = cultureInfo;
            transcodingThread.Start();
        }

        /// <summary>
        /// The first job in list order that has not succeeded and has not been tried in this run;
        /// it is marked as tried and transcoding. Null when none is left.
        /// </summary>
        private JobFile getCandidateJob()
        {
            foreach (ListViewItem item in listViewInput.Items)
            {
                JobFile job = (JobFile)item.Tag;
                if (job.status != JobStatus.SUCCEED && !job.hasProcessed)
                {
                    job.hasProcessed = true;
                    job.status = JobStatus.Transcoding;
                    updateUI(new List<string> { transcodingStatus + "=" + statusTranscoding, transcodingPercent + "=0" });
                    return job;
                }
            }
            return null;
        }

        private void transcodingThreadEntry()
        {
            JobFile job;
            while (!stopTranscoding && null != (job = (JobFile)Invoke(new getCandidateJobDelegate(getCandidateJob))))
            {
                if ((bool)Invoke(new isUISelectedJobDelegate(isUISelectedJob), job))
                {
                    Invoke(new changeOutputSettingsStatusDelegate(changeOutputSettingsStatus), false);
                }
                long result = -1;
                try
                {
                    result = runEncoder(job);
                }
                catch (Exception ex)
                {
                    sendTranscodingMsg(ex.Message);
                }
                finishJob(job, result);
            }
            Invoke(new InvokeDelegate(finishTranscoding));
        }

        /// <summary>
        /// Runs the encoder on the job until it ends. Returns the result of its msg_JobDone (0 is
        /// success), or -1 when it ends without one.
        /// </summary>
        private long runEncoder(JobFile job)
        {
            string args = job.toCommandString();
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            Process encoder = new Process();
            try
            {
                listener.Start();
                encoder.StartInfo.UseShellExecute = false;
                encoder.StartInfo.CreateNoWindow = true;
                encoder.StartInfo.FileName = Application.StartupPath + @"\ffmpeg\RealEncoder.exe";
                encoder.StartInfo.WorkingDirectory = Application.StartupPath + @"\ffmpeg";
                encoder.StartInfo.Arguments = "-ppid " + currentProcessID + " -msgport " + ((IPEndPoint)listener.LocalEndpoint).Port + args;
                encoder.Start();
                // An encoder that ends before it connects is not waited for.
                while (!listener.Pending())
                {
                    if (encoder.HasExited)
                    {
                        return -1;
                    }
                    Thread.Sleep(50);
                }
                clientSocket = listener.AcceptSocket();
            }
            finally
            {
                listener.Stop();
            }
            // A stop or pause asked for while the encoder was starting is passed on now.
            if (stopTranscoding)
            {
                sendMsgToEncoder(MsgType.msg_Stop);
            }
            else if (pauseTranscoding)
            {
                sendMsgToEncoder(MsgType.msg_Pause);
            }

            long result = -1;
            byte[] buffer = new byte[socketDatalength];
            List<byte> received = new List<byte>();
            int length;
            try
            {
                while ((length = clientSocket.Receive(buffer)) > 0)
                {
                    received.AddRange(buffer.Take(length));
                    foreach (Tuple<MsgType, long, string> msg in takeMessages(received))
                    {
                        if (msg.Item1 == MsgType.msg_JobDone)
                        {
                            result = msg.Item2;
                        }
                        else
                        {
                            onEncoderMsg(job, msg.Item1, msg.Item2, msg.Item3);
                        }
                    }
                }
            }
            finally
            {
                clientSocket.Close();
                clientSocket = null;
            }
            encoder.WaitForExit();
            return result;
        }

        /// <summary>
        /// Takes every whole message off the front of received. A message is a 16-byte
        /// little-endian header (int32 MsgType, int32 payload length, int64 value) and then the
        /// UTF-8 payload; a message not yet complete stays in received for the next read.
        /// </summary>
        public static List<Tuple<MsgType, long, string>> takeMessages(List<byte> received)
        {
            List<Tuple<MsgType, long, string>> messages = new List<Tuple<MsgType, long, string>>();
            while (received.Count >= Min_Msg_Length)
            {
                byte[] header = received.GetRange(0, Min_Msg_Length).ToArray();
                int payloadLength = BitConverter.ToInt32(header, 4);
                if (received.Count < Min_Msg_Length + payloadLength)
                {
                    break;
                }
                string payload = Encoding.UTF8.GetString(received.GetRange(Min_Msg_Length, payloadLength).ToArray());
                messages.Add(Tuple.Create((MsgType)BitConverter.ToInt32(header, 0), BitConverter.ToInt64(header, 8), payload));
                received.RemoveRange(0, Min_Msg_Length + payloadLength);
            }
            return messages;
        }

        public static byte[] packMessage(MsgType type, long value, string payload)
        {
            byte[] text = Encoding.UTF8.GetBytes(payload);
            return BitConverter.GetBytes((int)type).Concat(BitConverter.GetBytes(text.Length))
                .Concat(BitConverter.GetBytes(value)).Concat(text).ToArray();
        }

        private void sendMsgToEncoder(MsgType type)
        {
            Socket socket = clientSocket;
            try
            {
                if (socket != null)
                {
                    socket.Send(packMessage(type, 0, ""));
                }
            }
            catch (Exception)
            {
                // The encoder has already gone.
            }
        }

        private void onEncoderMsg(JobFile job, MsgType type, long value, string payload)
        {
            switch (type)
            {
                case MsgType.msg_Percent:
                    Invoke(new updateUIDelegate(updateUI), new List<string> { transcodingPercent + "=" + value });
                    break;
                case MsgType.msg_RemainingTime:
                    Invoke(new updateUIDelegate(updateUI), new List<string> { transcodingRemainingTime + "=" + value });
                    break;
                case MsgType.msg_FileSize:
                    Invoke(new updateUIDelegate(updateUI), new List<string> { transcodingOutputSize + "=" + value });
                    break;
                case MsgType.msg_Log:
                    sendTranscodingMsg(payload);
                    break;
                case MsgType.msg_PreviewFile:
                    job.previewFileName = payload;
                    job.previewableDuration = (int)value;
                    Invoke(new InvokeDelegate(() => buttonOutputPreview.Enabled |= isUISelectedJob(job)));
                    break;
            }
        }

        /// <summary>
        /// Applies Key=value items to the row of the job being transcoded: Status (a JobStatus
        /// name), Percent, RemainingTime (seconds) and OutputSize (bytes written so far).
        /// </summary>
        private void updateUI(List<string> infoList)
        {
            foreach (ListViewItem item in listViewInput.Items)
            {
                JobFile job = (JobFile)item.Tag;
                if (job.status != JobStatus.Transcoding && job.status != JobStatus.Pause)
                {
                    continue;
                }
                foreach (string info in infoList)
                {
                    string key = info.Substring(0, info.IndexOf('='));
                    string value = info.Substring(key.Length + 1);
                    if (key == transcodingStatus)
                    {
                        job.status = (JobStatus)Enum.Parse(typeof(JobStatus), value);
                        string statusText = getJobStatusLanguageString(job.status);
                        item.Text = statusText != "" ? statusText : getLanguageString("transcodingStatusTranscoding");
                    }
                    else if (key == transcodingPercent)
                    {
                        job.percent = int.Parse(value);
                        item.SubItems[columnHeaderPercent.Index].Text = value + "%";
                    }
                    else if (key == transcodingRemainingTime)
                    {
                        item.SubItems[columnRemainingTime.Index].Text = DurationToPretty(int.Parse(value));
                    }
                    else if (key == transcodingOutputSize)
                    {
                        job.outputFileSize = (int)(long.Parse(value) / 1048576L);
                    }
                }
                return;
            }
        }

        /// <summary>
        /// A successful job's output moves from the temp file to its output name and the job to the
        /// finished page. A stopped or failed job keeps no temp file.
        /// </summary>
        private void finishJob(JobFile job, long result)
        {
            if (result == 0)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(job.outputFile));
                    File.Move(job.tempOutputFileName, job.outputFile);
                    job.outputFileSize = getFileSize(job.outputFile);
                    job.jobTranscodeCompleteTime = DateTime.Now.ToString();
                    job.percent = 100;
                    job.status = JobStatus.SUCCEED;
                    Invoke(new moveJobToFinishedPageDelegate(moveJobToFinishedPage), job);
                }
                catch (Exception ex)
                {
                    sendTranscodingMsg(ex.Message);
                }
            }
            if (job.status != JobStatus.SUCCEED)
            {
                JobStatus status = stopTranscoding ? JobStatus.STOP : JobStatus.FAIL;
                string msg = getLanguageString(stopTranscoding ? "transcodingStoppedMsg" : "transcodingFailedMsg");
                sendTranscodingMsg(string.Format(msg, job.inputFile));
                Invoke(new updateUIDelegate(updateUI), new List<string> { transcodingStatus + "=" + status });
                try
                {
                    File.Delete(job.tempOutputFileName);
                }
                catch (Exception)
                {
                }
            }
            saveJobToFile(job);
        }

        private void moveJobToFinishedPage(JobFile job)
        {
            removeJob(job, false);
            addJobToFinishedPage(job);
        }

        private void finishTranscoding()
        {
            changeButtonsToStartStatus();
            changeOutputSettingsStatus(getSelectedJob() != null);
            if (isShutDownAfterFinishJobs && !stopTranscoding)
            {
                try
                {
                    Process.Start("shutdown.exe", "-s");
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
