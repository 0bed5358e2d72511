// Stand-in for the product's encoder ffmpeg\RealEncoder.exe, which writes RealMedia HD and cannot
// be had here. It hands the work to Debian's ffmpeg and writes Matroska (H.264 and AAC) under the
// output name it is given.
//   Thumbnail mode (no -msgport): runs ffmpeg on the same arguments.
//   Transcode mode (-ppid P -msgport N in front): turns the encoder's switches into ffmpeg's and
//   reports to the program over 127.0.0.1:N. Each message is a 16-byte little-endian header
//   (int32 type, int32 payload length, int64 value) and a UTF-8 payload; types as MainForm.MsgType.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace RealEncoder
{
    static class Program
    {
        const int msg_JobDone = 1, msg_Percent = 2, msg_Log = 3, msg_FileSize = 4, msg_RemainingTime = 5,
                  msg_Pause = 6, msg_Resume = 7, msg_Stop = 8, msg_PreviewFile = 9;
        const int SIGCONT = 18, SIGSTOP = 19;

        [DllImport("libc", SetLastError = true)]
        static extern int kill(int pid, int sig);

        [DllImport("libc", SetLastError = true)]
        static extern int rename(string oldPath, string newPath);

        static BinaryWriter toProgram;
        static Process ffmpeg;
        static volatile bool stopped;
        static readonly Stopwatch workingTime = new Stopwatch();

        static int Main(string[] args)
        {
            List<string> arguments = new List<string>(args);
            string parentId = takeOption(arguments, "-ppid");
            string msgPort = takeOption(arguments, "-msgport");
            if (msgPort == null)
            {
                return runFfmpeg("-hide_banner -nostdin -loglevel error " + join(translatePaths(arguments)), null, 0, 1);
            }

            TcpClient client = new TcpClient("127.0.0.1", int.Parse(msgPort));
            toProgram = new BinaryWriter(client.GetStream());
            new Thread(() => readProgramMessages(client.GetStream())) { IsBackground = true }.Start();
            new Thread(() => watchParent(int.Parse(parentId))) { IsBackground = true }.Start();

            Job job = new Job(arguments);
            int result = 0;
            workingTime.Start();
            for (int pass = 1; pass <= job.passCount && result == 0 && !stopped; pass++)
            {
                result = runFfmpeg(job.ffmpegArguments(pass), job, pass - 1, job.passCount);
            }
            foreach (string passLog in Directory.GetFiles(Path.GetDirectoryName(job.output), Path.GetFileName(job.output) + ".pass*"))
            {
                File.Delete(passLog);
            }
            send(msg_JobDone, stopped && result == 0 ? -1 : result, "");
            client.Close();
            return result;
        }

        /// <summary>
        /// The encoder's job, read from its switches.
        /// </summary>
        class Job
        {
            public List<string> inputOptions = new List<string>();
            public List<string> outputOptions = new List<string>();
            public string output;
            public string inputFile;
            public double seconds;
            public double frameRate = 25;
            public int previewInterval = 5;
            public int passCount = 1;

            public Job(List<string> args)
            {
                args = translatePaths(args);
                output = args.Last();
                double maxrate = 0, keyFrameSeconds = 0, startSeconds = 0;
                List<string> options = inputOptions;
                for (int i = 0; i < args.Count - 1; i++)
                {
                    string value = i + 1 < args.Count - 1 ? args[i + 1] : "";
                    switch (args[i])
                    {
                        case "-i":
                            inputFile = value;
                            options.Add("-i");
                            options.Add(value);
                            options = outputOptions;
                            i++;
                            break;
                        case "-ss": startSeconds = number(value); options.Add("-ss"); options.Add(value); i++; break;
                        case "-t": seconds = number(value); options.Add("-t"); options.Add(value); i++; break;
                        case "-r": frameRate = number(value); options.Add("-r"); options.Add(value); i++; break;
                        case "-prl": i++; break;
                        case "-s": options.Add("-s"); options.Add(value.Replace('*', 'x')); i++; break;
                        case "-avgrate": options.Add("-b:v"); options.Add(value); i++; break;
                        case "-maxrate": maxrate = number(value); i++; break;
                        case "-maxvideobuf":
                            if (maxrate > 0)
                            {
                                options.AddRange(new[] { "-maxrate", maxrate.ToString(CultureInfo.InvariantCulture), "-bufsize", (maxrate * number(value)).ToString(CultureInfo.InvariantCulture) });
                            }
                            i++;
                            break;
                        case "-keyint_max": keyFrameSeconds = number(value); i++; break;
                        case "-enc_complexity":
                            string[] levels = { "verylow", "low", "medium", "high" };
                            string[] presets = { "ultrafast", "veryfast", "medium", "slow" };
                            options.Add("-preset");
                            options.Add(presets[Math.Max(0, Array.IndexOf(levels, value))]);
                            i++;
                            break;
                        case "-enable2pass": passCount = 2; break;
                        case "-ab": case "-ac": case "-ar":
                            if (value != "0")
                            {
                                options.Add(args[i] == "-ab" ? "-b:a" : args[i]);
                                options.Add(value);
                            }
                            i++;
                            break;
                        case "-preview_interval": previewInterval = (int)number(value); i++; break;
                        default: options.Add(args[i]); break;
                    }
                }
                if (keyFrameSeconds > 0)
                {
                    outputOptions.Add("-g");
                    outputOptions.Add(((int)Math.Max(1, keyFrameSeconds * frameRate)).ToString());
                }
                if (seconds <= 0)
                {
                    seconds = probeDuration(inputFile) - startSeconds;
                }
            }

            public string ffmpegArguments(int pass)
            {
                string common = "-hide_banner -nostdin -loglevel warning -nostats -progress pipe:1 " + join(inputOptions) + " " + join(outputOptions)
                                + " -c:v libx264 -pix_fmt yuv420p -c:a aac -flush_packets 1 -cluster_time_limit 1000";
                if (passCount == 1)
                {
                    return common + " -f matroska " + quote(output);
                }
                string passLog = quote(output + ".pass");
                return pass == 1 ? common + " -pass 1 -passlogfile " + passLog + " -an -f null -"
                                 : common + " -pass 2 -passlogfile " + passLog + " -f matroska " + quote(output);
            }
        }

        /// <summary>
        /// Runs ffmpeg and, when it reports progress, passes percent (this pass's share of the
        /// whole), remaining seconds, bytes written and every job.previewInterval seconds a copy of the
        /// output so far on to the program. Returns ffmpeg's exit code.
        /// </summary>
        static int runFfmpeg(string arguments, Job job, int passesDone, int passCount)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("ffmpeg", arguments);
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = job != null;
            startInfo.RedirectStandardError = job != null;
            ffmpeg = Process.Start(startInfo);
            if (job == null)
            {
                ffmpeg.WaitForExit();
                return ffmpeg.ExitCode;
            }
            ffmpeg.ErrorDataReceived += (sender, e) => { if (!string.IsNullOrEmpty(e.Data)) send(msg_Log, 0, e.Data); };
            ffmpeg.BeginErrorReadLine();
            if (stopped)
            {
                ffmpeg.Kill();
            }

            double outSeconds = 0;
            long size = 0;
            double nextPreview = job.previewInterval;
            string line;
            while ((line = ffmpeg.StandardOutput.ReadLine()) != null)
            {
                // Encoded video frames tell the progress: the audio runs ahead of what is written.
                if (line.StartsWith("frame="))
                {
                    outSeconds = long.Parse(line.Substring(6)) / job.frameRate;
                }
                else if (line.StartsWith("total_size=") && line != "total_size=N/A")
                {
                    size = long.Parse(line.Substring(11));
                }
                else if (line.StartsWith("progress="))
                {
                    double done = job.seconds > 0 ? Math.Min(1, Math.Max(0, outSeconds / job.seconds)) : 0;
                    double percent = 100 * (passesDone + done) / passCount;
                    send(msg_Percent, (long)percent, "");
                    if (percent > 0)
                    {
                        send(msg_RemainingTime, (long)(workingTime.Elapsed.TotalSeconds * (100 - percent) / percent), "");
                    }
                    if (passesDone == passCount - 1)
                    {
                        send(msg_FileSize, size, "");
                        if (outSeconds >= nextPreview && File.Exists(job.output))
                        {
                            string previewFile = job.output + ".preview.mkv";
                            // Replaced in one step, so that a reader never sees half a copy.
                            File.Copy(job.output, previewFile + ".part", true);
                            rename(previewFile + ".part", previewFile);
                            send(msg_PreviewFile, (long)outSeconds, previewFile);
                            nextPreview = outSeconds + job.previewInterval;
                        }
                    }
                }
            }
            ffmpeg.WaitForExit();
            return ffmpeg.ExitCode;
        }

        static void readProgramMessages(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            try
            {
                while (true)
                {
                    int type = reader.ReadInt32();
                    int length = reader.ReadInt32();
                    reader.ReadInt64();
                    reader.ReadBytes(length);
                    if (type == msg_Pause)
                    {
                        workingTime.Stop();
                        signal(SIGSTOP);
                    }
                    else if (type == msg_Resume)
                    {
                        signal(SIGCONT);
                        workingTime.Start();
                    }
                    else if (type == msg_Stop)
                    {
                        stopEncoding();
                    }
                }
            }
            catch (Exception)
            {
                // The program closed the connection: nobody is left to take the result.
                stopEncoding();
            }
        }

        static void watchParent(int parentId)
        {
            while (true)
            {
                try
                {
                    Process.GetProcessById(parentId);
                }
                catch (ArgumentException)
                {
                    stopEncoding();
                    return;
                }
                Thread.Sleep(1000);
            }
        }

        static void signal(int sig)
        {
            Process running = ffmpeg;
            if (running != null)
            {
                kill(running.Id, sig);
            }
        }

        static void stopEncoding()
        {
            stopped = true;
            try
            {
                signal(SIGCONT);
                ffmpeg.Kill();
            }
            catch (Exception)
            {
                // ffmpeg has not started yet or has already ended.
            }
        }

        static void send(int type, long value, string payload)
        {
            byte[] text = Encoding.UTF8.GetBytes(payload);
            lock (toProgram)
            {
                try
                {
                    toProgram.Write(type);
                    toProgram.Write(text.Length);
                    toProgram.Write(value);
                    toProgram.Write(text);
                    toProgram.Flush();
                }
                catch (IOException)
                {
                    stopEncoding();
                }
            }
        }

        static string takeOption(List<string> args, string name)
        {
            int i = args.IndexOf(name);
            if (i < 0 || i + 1 >= args.Count)
            {
                return null;
            }
            string value = args[i + 1];
            args.RemoveRange(i, 2);
            return value;
        }

        /// <summary>
        /// The program writes Windows paths: backslashes become slashes, and the filters'
        /// movie=>path> and subtitles=>path> become ffmpeg's quoted movie='path'.
        /// </summary>
        static List<string> translatePaths(List<string> args)
        {
            List<string> result = new List<string>();
            for (int i = 0; i < args.Count; i++)
            {
                string arg = args[i];
                if (i > 0 && args[i - 1] == "-vf")
                {
                    arg = Regex.Replace(arg, "(movie|subtitles)=>([^>]*)>",
                        m => m.Groups[1].Value + "='" + m.Groups[2].Value.Replace('\\', '/') + "'");
                }
                else if (i == args.Count - 1 || (i > 0 && args[i - 1] == "-i"))
                {
                    arg = arg.Replace('\\', '/');
                }
                result.Add(arg);
            }
            return result;
        }

        static double probeDuration(string file)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("ffprobe", "-v error -show_entries format=duration -of csv=p=0 " + quote(file));
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            Process probe = Process.Start(startInfo);
            string output = probe.StandardOutput.ReadToEnd();
            probe.WaitForExit();
            return number(output.Trim());
        }

        static double number(string text)
        {
            double value;
            double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        static string join(IEnumerable<string> args)
        {
            return string.Join(" ", args.Select(quote));
        }

        /// <summary>
        /// Quotes an argument for the command line Mono hands to ffmpeg.
        /// </summary>
        static string quote(string arg)
        {
            return "\"" + arg.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("$", "\\$").Replace("`", "\\`") + "\"";
        }
    }
}
