using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace QuasaRix.Tests
{
    public class JobFileTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, as xUnit makes one instance per test.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "quasarix-job-" + Guid.NewGuid().ToString("N"));
        readonly string previousDirectory = Environment.CurrentDirectory;

        public JobFileTests()
        {
            // Without a main window the output folder is empty and the temp folder is relative.
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
        }

        static JobFile ProbedJob(string media = "a.mp4")
        {
            JobFile job = new JobFile(Workplace.Media(media));
            Assert.NotNull(job.getInputFileInfo());
            // Output file and container are set because a saved job with an empty outputContainer
            // is refused on load.
            job.outputFile = "a.rmhd";
            job.outputContainer = "RMHD";
            job.audioChannels = "2";
            return job;
        }

        [Fact]
        public void SavedJobLoadsBackAndAFileMissingARequiredFieldIsRefused()
        {
            JobFile job = ProbedJob();
            job.status = JobStatus.STOP;
            job.videoEncodingComplexity = EncodingComplexity.high;
            job.isCutDuration = true;
            job.cutDurationInfo.startTime = 2;
            job.cutDurationInfo.endTime = 7;
            job.watermarkInfo.watermarkFile = "wm.png";
            job.watermarkInfo.transparency = 30;
            job.metadataInfo.title = "Title";
            job.metadataInfo.isTitleSameAsOutputFileName = true;
            job.clipVideoInfo.width = 100;
            string file = Path.Combine(folder, job.JobFileFileName);
            Assert.True(JobFile.serializeToFile(file, job));

            JobFile loaded = JobFile.DeSerializeFromFile(file);
            Assert.Equal(JobStatus.STOP, loaded.status);
            Assert.Equal(EncodingComplexity.high, loaded.videoEncodingComplexity);
            Assert.Equal(job.inputFile, loaded.inputFile);
            Assert.Equal(320, loaded.inputFileInfo.videoWidth);
            Assert.Equal(job.inputFileInfo.duration, loaded.inputFileInfo.duration);
            // Only the span is checked: 7 - 2 = 5.
            Assert.Equal(5, loaded.cutDurationInfo.endTime - loaded.cutDurationInfo.startTime);
            Assert.Equal(30, loaded.watermarkInfo.transparency);
            Assert.True(loaded.metadataInfo.isTitleSameAsOutputFileName);
            Assert.Equal(100, loaded.clipVideoInfo.width);
            Assert.Equal(job.JobFileFileName, loaded.JobFileFileName);

            // Emptying one required field makes loading give null instead of a job.
            File.WriteAllText(file, File.ReadAllText(file).Replace("\"outputContainer\": \"RMHD\"", "\"outputContainer\": \"\""));
            Assert.Null(JobFile.DeSerializeFromFile(file));
            File.WriteAllText(file, "{ \"producerVersion\": \"16.1.0.1\" }");
            Assert.Null(JobFile.DeSerializeFromFile(file));
        }

        [Fact]
        public void CommandLineFollowsTheEncoderRules()
        {
            JobFile job = ProbedJob();
            job.isCutDuration = true;
            job.cutDurationInfo.startTime = 10;
            job.cutDurationInfo.endTime = 70;
            job.isClipVideo = true;
            job.clipVideoInfo = new ClipVideoInfo { left = 1, top = 2, width = 300, height = 200 };
            job.isAddWatermark = true;
            job.watermarkInfo.watermarkFile = Workplace.Media("wm.png");
            job.watermarkInfo.transparency = 30;
            job.isAddSubtitle = true;
            job.subtitleFile = Workplace.Media("sub.srt");
            job.metadataInfo.title = "say \"hi\" C:\\";

            string command = job.toCommandString();

            // The cut becomes -ss start and -t length before the input: 70 - 10 = 60.
            Assert.StartsWith(" -ss 10 -t 60 -y -i \"", command);
            string filters = command.Substring(command.IndexOf(" -vf \"") + 6);
            // crop takes width:height:left:top, and transparency 30 gives lut alpha 1 - 0.3 = 0.7.
            // Paths stay in the movie=>path> form.
            Assert.StartsWith(" crop=300:200:1:2[cropOut];movie=>" + Workplace.Media("wm.png") + ">,scale=0:0,lut=a=val*0.7[watermark];[cropOut][watermark]overlay=0:0,subtitles=>", filters);
            // Quotes and backslashes inside metadata are escaped with a backslash.
            Assert.Contains(" -metadata title=\"say \\\"hi\\\" C:\\\\\"", command);
            // No sample rate chosen: a 48000 Hz input keeps its rate, any other gets 44100.
            Assert.Contains(" -ar 48000 ", command);
            Assert.EndsWith(" \"" + job.tempOutputFileName + "\"", command);
            Assert.Contains(job.tempOutputFilePrefix + "_a.rmhd", job.tempOutputFileName);

            JobFile other = ProbedJob("b.mp4");
            Assert.Contains(" -ar 44100 ", other.toCommandString());
            Assert.DoesNotContain(" -vf ", other.toCommandString());
            Assert.StartsWith(" -y -i ", other.toCommandString());
        }

        /// <summary>
        /// Above a tier the rate drops to a fixed value (1280x1024: 6000 gives 4000, 3000 gives
        /// 2000); a low source rate is kept.
        /// </summary>
        [Theory]
        [InlineData(2048, 1536, 9000, 8000)]
        [InlineData(2048, 1536, 7000, 7000)]
        [InlineData(1280, 1024, 6000, 4000)]
        [InlineData(1280, 1024, 3000, 2000)]
        [InlineData(1280, 1024, 1500, 1500)]
        [InlineData(1024, 768, 3500, 2000)]
        [InlineData(1024, 768, 2000, 1000)]
        [InlineData(1024, 768, 900, 900)]
        [InlineData(640, 480, 900, 700)]
        [InlineData(640, 480, 500, 500)]
        [InlineData(0, 0, 900, 900)]
        public void DefaultBitrateFollowsTheResolutionTiers(int width, int height, int sourceBitrate, int expected)
        {
            JobFile job = new JobFile("x.mp4");
            job.inputFileInfo = new MediaInfo { videoWidth = width, videoHeight = height, videoBitrate = sourceBitrate };
            Assert.Equal(expected, job.getDefaultOutputVideoAvgBitrae());
        }

        [Fact]
        public void EncoderMessagesAreTakenWholeFromPartialAndJoinedReads()
        {
            byte[] log = MainForm.packMessage(MainForm.MsgType.msg_Log, 0, "转码 started");
            byte[] percent = MainForm.packMessage(MainForm.MsgType.msg_Percent, 42, "");
            // 20 bytes hold the 16-byte header and part of the payload, so nothing can be taken
            // yet and the bytes must stay.
            List<byte> received = new List<byte>(log.Take(20));

            Assert.Empty(MainForm.takeMessages(received));
            Assert.Equal(20, received.Count);

            // The rest of the log message, a whole percent message and 3 bytes of the next: two
            // are taken, 3 left.
            received.AddRange(log.Skip(20).Concat(percent).Concat(percent.Take(3)));
            var messages = MainForm.takeMessages(received);
            Assert.Equal(2, messages.Count);
            Assert.Equal(Tuple.Create(MainForm.MsgType.msg_Log, 0L, "转码 started"), messages[0]);
            Assert.Equal(Tuple.Create(MainForm.MsgType.msg_Percent, 42L, ""), messages[1]);
            Assert.Equal(3, received.Count);
            // The length field counts UTF-8 bytes, not characters: 16 + 14 = 30 bytes in all.
            Assert.Equal(16 + Encoding.UTF8.GetByteCount("转码 started"), log.Length);
        }
    }
}
