/*
 * Holds the settings and progress of one transcoding job, and turns them into three things: an
 * encoder argument string, an output path that does not collide with an existing file, and a JSON
 * job file. The constructor stamps the job with one tick count, which names both its job file and
 * its temp output. getInputFileInfo probes the source once and caches the result;
 * getDefaultOutputVideoAvgBitrae and toCommandString both read that cached data, so the probe must
 * succeed before either runs. toCommandString rewrites outputFile and tempOutputFileName as it
 * goes, so the encoder writes to a hidden workspace file rather than the final path.
 * serializeToFile and DeSerializeFromFile store and restore the job, and a loaded job is rejected
 * unless its paths, container and probe data are present.
 */
using System.IO;
using System.Text.RegularExpressions;

using Newtonsoft.Json.Linq;

namespace QuasaRix
{
    using System;
    using System.Text;
    using System.Collections.Generic;


    /// <summary>
    /// Other code reads and writes these public fields directly. The nested info objects are
    /// created in the constructor, so toCommandString and serializeToFile can read them on a new
    /// job without a null check.
    /// </summary>
    public class JobFile
    {
        // info of QuasaRix when this job added
        public string producerVersion;

        // temp var, 
        public bool hasProcessed;

        // basic info
        public MediaInfo inputFileInfo;
        public JobStatus status;
        public string inputFile;
        public int inputFileSize;
        public int percent;
        public DateTime remainingTime;
        public string outputFile;
        /// <summary>
        /// Holds the same tick count as JobFileFileName. It is put in front of the output file name
        /// to form the temp file name, so two jobs with the same output name still get different
        /// temp files.
        /// </summary>
        public string tempOutputFilePrefix;
        /// <summary>
        /// Empty until toCommandString sets it. serializeToFile does not save it, and neither does
        /// it save remainingTime, msgList or the cached default bitrate.
        /// </summary>
        public string tempOutputFileName;
        public string previewFileName;
        public int previewableDuration;
        public int outputFileSize;
        public string outputContainer;

        // video info
        public string videoCodec;
        /// <summary>
        /// Multiplied by 1000 when written as -avgrate; 0 leaves that flag out of the command.
        /// </summary>
        public int videoAvgBitrate;
        public int videoFrameRate;
        /// <summary>
        /// The -s flag is written only when both videoWidth and videoHeight are non-zero.
        /// </summary>
        public int videoWidth;
        public int videoHeight;
        public bool videoResolutionKeepAspectRatio;
        // advanved
        public EncodingComplexity videoEncodingComplexity;
        public int videoMaxKeyFrameInterval;
        public int videoMaxBitrate;
        public int videoMaxVideoBuffer;
        public bool enableTwopass;

        // audio info
        public string audioCodec;
        public int audioBitrate;
        /// <summary>
        /// Compared with the string "2"; any other value, null included, gives -ac 0.
        /// </summary>
        public string audioChannels;
        /// <summary>
        /// 0 selects the input-based sample rate rule in toCommandString instead of a fixed rate.
        /// </summary>
        public int audioSampleRate;
        /// <summary>
        /// A gain in dB for the volume filter; it is ignored when isMuteAudio is set.
        /// </summary>
        public int audioVolume;
        public bool isMuteAudio;

        // profile info
        public string profileName;

        // extra info
        public string JobFileFileName;
        public string jobTranscodeCompleteTime;

        // add watermark info
        public bool isAddSubtitle;
        public bool isAddWatermark;
        public WatermarkInfo watermarkInfo;
        public string subtitleFile;

        // cutDurationInfo
        public bool isCutDuration;

        // clipVideoInfo
        public bool isClipVideo;
        /// <summary>
        /// toCommandString turns startTime and endTime into -ss start and -t (end - start), so 10
        /// and 40 give -ss 10 -t 30.
        /// </summary>
        public CutDurationInfo cutDurationInfo;
        public ClipVideoInfo clipVideoInfo;

        // metadataInfo
        public MetadataInfo metadataInfo;

        // msgList
        public List<string> msgList = new List<string>();

        /// <summary>
        /// Cache for getDefaultOutputVideoAvgBitrae, where 0 means not yet computed. A result that
        /// comes out as 0 is therefore recomputed on every call.
        /// </summary>
        public int defaultOutputVideoAvgBitrate;
        /// <summary>
        /// Starts from the probed source video bitrate and lowers it by resolution tier, caching
        /// the result. Tiers go by pixel count, not by width or height alone. Some tiers cap the
        /// rate and others snap a middle band down, and rates below a tier's lowest band are kept
        /// as they are.
        /// </summary>
        public int getDefaultOutputVideoAvgBitrae()
        {
            if (defaultOutputVideoAvgBitrate == 0)
            {
                // The result is dereferenced without a null check, so this relies on
                // getInputFileInfo returning probe data.
                MediaInfo mediaInfo = getInputFileInfo();
                defaultOutputVideoAvgBitrate = mediaInfo.videoBitrate;
                // If the probe reports a zero width or height, the source bitrate is returned
                // unchanged.
                if (mediaInfo.videoWidth != 0 && mediaInfo.videoHeight != 0)
                {
                    int resolutionVolume = mediaInfo.videoWidth * mediaInfo.videoHeight;
                    // Tier limits in pixels: 2048*1536 is 3,145,728, 1280*1024 is 1,310,720 and
                    // 1024*768 is 786,432. The top tier only caps the rate at 8000.
                    if (resolutionVolume >= 2048 * 1536)
                    {
                        if (defaultOutputVideoAvgBitrate > 8000)
                        {
                            defaultOutputVideoAvgBitrate = 8000;
                        }
                    }
                    else if (resolutionVolume < 2048 * 1536 && resolutionVolume >= 1280 * 1024)
                    {
                        // Example: 1920x1080 is 2,073,600 pixels, so it lands here. A rate of 6000
                        // drops to 4000, 3500 drops to 2000, and 1500 is kept.
                        if (defaultOutputVideoAvgBitrate > 5000)
                        {
                            defaultOutputVideoAvgBitrate = 4000;
                        }
                        else if (defaultOutputVideoAvgBitrate <= 5000 && defaultOutputVideoAvgBitrate >= 2000)
                        {
                            defaultOutputVideoAvgBitrate = 2000;
                        }
                    }
                    else if (resolutionVolume < 1280 * 1024 && resolutionVolume >= 1024 * 768)
                    {
                        // Example: 1280x800 is 1,024,000 pixels. A rate of 4000 becomes 2000, 1500
                        // becomes 1000, and 800 is kept.
                        if (defaultOutputVideoAvgBitrate > 3000)
                        {
                            defaultOutputVideoAvgBitrate = 2000;
                        }
                        else if (defaultOutputVideoAvgBitrate <= 3000 && defaultOutputVideoAvgBitrate >= 1000)
                        {
                            defaultOutputVideoAvgBitrate = 1000;
                        }
                    }
                    else if (resolutionVolume < 1024 * 768 && defaultOutputVideoAvgBitrate >= 700)
                    {
                        // Below 786,432 pixels, any rate of 700 or more is pinned to 700; lower
                        // rates stay.
                        defaultOutputVideoAvgBitrate = 700;
                    }
                }

            }
            return defaultOutputVideoAvgBitrate;
        }

        /// <summary>
        /// Only the input path is set here. All the other settings start at their defaults until a
        /// profile or the deserializer fills them in.
        /// </summary>
        public JobFile(string inputFileName)
        {
            inputFile = inputFileName;
            hasProcessed = false;
            inputFileInfo = null;
            previewFileName = string.Empty;
            previewableDuration = 0;
            tempOutputFileName = string.Empty;
            // Ticks elapsed since a fixed start date act as a time stamp. One value is reused for
            // both the job file name and the temp prefix, so the two stay paired.
            DateTime beginDate = new DateTime(1981, 10, 10);
            TimeSpan ts = DateTime.Now - beginDate;
            JobFileFileName = ts.Ticks + "_JobFile.ini";
            tempOutputFilePrefix = ts.Ticks.ToString();
            producerVersion = MainForm.producerVersion;

            isAddSubtitle = false;
            isAddWatermark = false;
            watermarkInfo = new WatermarkInfo();
            isCutDuration = false;
            isClipVideo = false;
            cutDurationInfo = new CutDurationInfo();
            clipVideoInfo = new ClipVideoInfo();
            metadataInfo = new MetadataInfo();
            isMuteAudio = false;
            subtitleFile = string.Empty;
        }

        /// <summary>
        /// Probes the input only on the first call and caches the MediaInfo. Later calls return the
        /// cached object without touching the file again.
        /// </summary>
        public MediaInfo getInputFileInfo()
        {
            if (inputFileInfo == null)
            {
                inputFileInfo = new MediaInfo();
                bool success = MainForm.getMediaInfo(inputFile, inputFileInfo);
                if (!success)
                {
                    // Dropping the object the failed probe worked on makes the next call probe
                    // again; until then, callers get null.
                    inputFileInfo = null;
                }
            }
            return inputFileInfo;
        }

        /// <summary>
        /// Places the output in the folder configured on the main form, keeping only the file-name
        /// part of outputFile. If that path already exists, it picks the first free numbered
        /// variant and tells the user about the rename. Nothing is created or reserved on disk
        /// here.
        /// </summary>
        public string getOutputFileFullName()
        {
            string outputFolder = MainForm.getOutputFolder();

            string outputFileFullName = "";
            if (outputFolder.EndsWith("\\"))
            {
                // Path.GetFileName drops any folder already in outputFile, so the configured
                // output folder always wins.
                outputFileFullName = outputFolder + Path.GetFileName(outputFile);
            }
            else
            {
                outputFileFullName = outputFolder + "\\" + Path.GetFileName(outputFile);
            }
            if (File.Exists(outputFileFullName))
            {
                string pathExt = Path.GetExtension(outputFileFullName);
                string outputFileNameWithoutExt = outputFileFullName.Substring(0, outputFileFullName.Length - pathExt.Length);
                int i = 0;
                string target;
                // Example: if C:\out\a.mp4 exists, C:\out\a_1.mp4 is tried next, then a_2.mp4, and
                // so on until one does not exist.
                do
                {
                    i++;
                    target = outputFileNameWithoutExt + "_" + i + pathExt;
                } while (File.Exists(target));

                // renameTips
                string renameTips = string.Format(MainForm.mainFormInstance.getLanguageString("renameOutputFileMsg"),
                    outputFileFullName, target);
                // The message is built from a localized format string, filled with the old path
                // and the new path.
                MainForm.mainFormInstance.sendTranscodingMsg(renameTips);
                return target;
            }
            return outputFileFullName;
        }

        /// <summary>
        /// Escapes a value that will sit inside double quotes on a Windows-style command line,
        /// using backslash rules. Null or empty input is returned unchanged.
        /// </summary>
        private static string escapeCommandValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            // Any run of backslashes before a quote is doubled and the quote gets its own
            // backslash, so the input a\"b becomes a\\\"b.
            string escaped = Regex.Replace(value, "(\\\\*)\"", "$1$1\\\"");
            // Trailing backslashes are doubled so they cannot escape the closing quote added by
            // the caller; dir\ becomes dir\\.
            return Regex.Replace(escaped, "(\\\\+)$", "$1$1");
        }

        /// <summary>
        /// Builds the encoder arguments in a fixed order: cut, input, video, audio, metadata, the
        /// -vf filter chain, preview interval and finally the quoted temp output path. It needs
        /// probed input data when audioSampleRate is 0. It also sets outputFile and
        /// tempOutputFileName, and it may send a rename message.
        /// </summary>
        public string toCommandString()
        {
            string cmdstr = string.Empty;

            if (isCutDuration)
            {
                // -ss and -t come before -i, so the cut applies to the input. -t takes a length,
                // not an end time.
                string cutStr = string.Format(" -ss {0} -t {1}", cutDurationInfo.startTime, cutDurationInfo.endTime - cutDurationInfo.startTime);
                cmdstr = cmdstr + cutStr;
            }

            cmdstr = cmdstr + " -y -i \"" + inputFile + "\"";

            cmdstr += " -prl -1";

            // -r is written even when videoFrameRate is 0.
            cmdstr = cmdstr + " -r " + videoFrameRate;
            if (videoWidth != 0 && videoHeight != 0)
            {
                cmdstr = cmdstr + " -s " + videoWidth + "*" + videoHeight;
            }

            if (videoAvgBitrate != 0)
            {
                // Example: 2000 is written as -avgrate 2000000.
                cmdstr = cmdstr + " -avgrate " + (videoAvgBitrate * 1000);
            }

            // Writes the enum member's name, not its number.
            cmdstr = cmdstr + " -enc_complexity " + videoEncodingComplexity.ToString();
            cmdstr = cmdstr + " -keyint_max " + videoMaxKeyFrameInterval;
            cmdstr = cmdstr + " -maxrate " + (videoMaxBitrate * 1000);
            cmdstr = cmdstr + " -maxvideobuf " + videoMaxVideoBuffer;
            if (enableTwopass)
            {
                // The trailing space only adds an extra separator between arguments.
                cmdstr += " -enable2pass ";
            }

            cmdstr = cmdstr + " -ab " + (audioBitrate * 1000);
            if (audioChannels == "2")
            {
                cmdstr = cmdstr + " -ac " + 2;
            }
            else
            {
                cmdstr = cmdstr + " -ac " + 0;
            }
            // A sample rate of 0 means no rate was chosen: a 44100 or 48000 Hz source keeps its
            // rate. This reads inputFileInfo directly, so the input must already have been
            // probed, or this throws.
            if (audioSampleRate == 0)
            {
                if (inputFileInfo.audioSampleRate == "44100" || inputFileInfo.audioSampleRate == "48000")
                {
                    cmdstr = cmdstr + " -ar " + inputFileInfo.audioSampleRate;
                }
                else
                {
                    cmdstr = cmdstr + " -ar " + 44100;
                }
            }
            else
            {
                cmdstr = cmdstr + " -ar " + audioSampleRate;
            }
            if (isMuteAudio)
            {
                cmdstr += " -af \"volume=0\"";
            }
            else
            {
                cmdstr = cmdstr + " -af \"volume=" + audioVolume + "dB\"";
            }

            //metaData
            if (metadataInfo.title.Length > 0)
            {
                // The metadata strings must be non-null for these Length checks. Their values are
                // escaped because they sit inside double quotes.
                cmdstr = cmdstr + " -metadata title=\"" + escapeCommandValue(metadataInfo.title) + "\"";
            }
            if (metadataInfo.author.Length > 0)
            {
                cmdstr = cmdstr + " -metadata author=\"" + escapeCommandValue(metadataInfo.author) + "\"";
            }
            if (metadataInfo.copyright.Length > 0)
            {
                cmdstr = cmdstr + " -metadata copyright=\"" + escapeCommandValue(metadataInfo.copyright) + "\"";
            }
            if (metadataInfo.keyWords.Length > 0)
            {
                // keyWords is written under the comment metadata key.
                cmdstr = cmdstr + " -metadata comment=\"" + escapeCommandValue(metadataInfo.keyWords) + "\"";
            }

            string filterVf = string.Empty;

            //clip video
            if (isClipVideo)
            {
                // Crop arguments go in the order width:height:left:top, each with a leading space.
                string clipStr = string.Format(" crop={0}:{1}:{2}:{3}", clipVideoInfo.width, clipVideoInfo.height, clipVideoInfo.left,clipVideoInfo.top);
                filterVf += clipStr;
            }

            // add watermark and subtitle to output file
            if (isAddWatermark && watermarkInfo.watermarkFile.Length > 0 && File.Exists(watermarkInfo.watermarkFile))
            {
                // Without a crop, the overlay takes the stream labeled [in]. With a crop, the crop
                // output is labeled [cropOut] and the overlay takes that instead, chaining the two
                // filters.
                string cropOutStr = "";
                string movieInStr = "[in]";
                if (isClipVideo)
                {
                    cropOutStr = "[cropOut];";
                    movieInStr = "[cropOut]";
                }
                // The watermark's alpha is scaled by its opacity: a transparency of 30 gives
                // lut=a=val*0.7, and 100 gives 0. The watermark is added only if its file exists
                // when the command is built.
                string watermarkStr = string.Format("{0}movie=>{1}>,scale={2}:{3},lut=a=val*{4}[watermark];{5}[watermark]overlay={6}:{7}",
                    cropOutStr, watermarkInfo.watermarkFile,watermarkInfo.watermarkWidth, watermarkInfo.watermarkHeight, (100 - watermarkInfo.transparency) / 100f, movieInStr, 
                    watermarkInfo.horizontalPosition, watermarkInfo.verticalPosition);

                filterVf += watermarkStr;
            }
            if (isAddSubtitle && subtitleFile.Length > 0 && File.Exists(subtitleFile))
            {
                if (filterVf.Length > 0)
                {
                    // The subtitle filter is joined to an earlier crop or watermark with a comma,
                    // and is added only if its file exists.
                    filterVf += ",";
                }
                filterVf = filterVf + "subtitles=>" + subtitleFile + ">";
            }
            if (filterVf.Length > 0)
            {
                cmdstr = cmdstr + " -vf \"" + filterVf + "\"";
            }

            // Fixed 5-second value for the -preview_interval argument.
            uint timeIntervalSecond = 5;

            cmdstr = cmdstr + " -preview_interval " + timeIntervalSecond;


            // The numbered path is written back to outputFile, so the job keeps the name that was
            // actually chosen. The temp name is then derived from that path.
            string outputFileFullName = getOutputFileFullName();
            outputFile = outputFileFullName;
            tempOutputFileName = getTranscodingTempFileName(outputFile, tempOutputFilePrefix);

            cmdstr = cmdstr + " \"" + tempOutputFileName + "\"";

            return cmdstr;
        }

        /// <summary>
        /// Returns &lt;root of the output
        /// drive&gt;\QuasaRixHDWorkspace\&lt;prefix&gt;_&lt;output file name&gt;, creating the
        /// folder as hidden the first time. An IO error is passed on to the caller, so the job
        /// fails with its message.
        /// </summary>
        public string getTranscodingTempFileName(string outputFileName, string tempFilePrefix)
        {
            string targetFileName = string.Empty;
            string tempWorkSpaceDir = "QuasaRixHDWorkspace";
            // Example: D:\videos\out.mp4 gives the root D:\, so the workspace is
            // D:\QuasaRixHDWorkspace. A relative path has an empty root, which puts the workspace
            // under the current directory.
            string pathRoot = Path.GetPathRoot(outputFileName);
            string workSpacePath = pathRoot + tempWorkSpaceDir;
            try
            {
                if (!Directory.Exists(workSpacePath))
                {
                    Directory.CreateDirectory(workSpacePath);
                    FileAttributes attributes = System.IO.File.GetAttributes(workSpacePath);
                    // The Hidden attribute is added only when the folder is created here; an
                    // existing folder keeps its attributes.
                    System.IO.File.SetAttributes(workSpacePath, attributes | FileAttributes.Hidden);
                }
                string tempFileName = Path.GetFileName(outputFileName);
                // Example: prefix 123 and D:\videos\out.mp4 give
                // D:\QuasaRixHDWorkspace\123_out.mp4.
                targetFileName = workSpacePath + "\\" + tempFilePrefix + "_" + tempFileName;
            }
            catch (Exception)
            {
                // A bare throw passes the original exception on with its stack trace intact.
                throw;
            }
            return targetFileName;
        }


        #region serialize and deserialize json file

        /// <summary>
        /// Writes the job as one JSON object to fileName, overwriting the file in UTF-8. Scalar
        /// fields sit at the top level, and the probe, watermark, metadata, cut and crop data are
        /// nested objects. Returns false on any exception instead of throwing.
        /// </summary>
        public static bool serializeToFile(string fileName, JobFile job)
        {
            try
            {
                JObject root = new JObject();
                root.Add("producerVersion", new JValue(job.producerVersion));
                root.Add("hasProcessed", new JValue(job.hasProcessed));
                root.Add("status", new JValue(job.status));
                root.Add("inputFile", new JValue(job.inputFile));
                root.Add("inputFileSize", new JValue(job.inputFileSize));
                root.Add("percent", new JValue(job.percent));
                root.Add("outputFile", new JValue(job.outputFile));
                root.Add("tempOutputFilePrefix", new JValue(job.tempOutputFilePrefix));
                root.Add("previewFileName", new JValue(job.previewFileName));
                root.Add("previewableDuration", new JValue(job.previewableDuration));
                root.Add("outputFileSize", new JValue(job.outputFileSize));
                root.Add("outputContainer", new JValue(job.outputContainer));
                root.Add("videoCodec", new JValue(job.videoCodec));
                root.Add("videoAvgBitrate", new JValue(job.videoAvgBitrate));
                root.Add("videoFrameRate", new JValue(job.videoFrameRate));
                root.Add("videoWidth", new JValue(job.videoWidth));
                root.Add("videoHeight", new JValue(job.videoHeight));
                root.Add("videoResolutionKeepAspectRatio", new JValue(job.videoResolutionKeepAspectRatio));
                root.Add("audioCodec", new JValue(job.audioCodec));
                root.Add("audioBitrate", new JValue(job.audioBitrate));
                root.Add("JobFileFileName", new JValue(job.JobFileFileName));
                root.Add("jobTranscodeCompleteTime", new JValue(job.jobTranscodeCompleteTime));
                root.Add("profileName", new JValue(job.profileName));
                root.Add("videoEncodingComplexity", new JValue(job.videoEncodingComplexity));
                root.Add("videoMaxKeyFrameInterval", new JValue(job.videoMaxKeyFrameInterval));
                root.Add("videoMaxBitrate", new JValue(job.videoMaxBitrate));
                root.Add("videoMaxVideoBuffer", new JValue(job.videoMaxVideoBuffer));
                root.Add("enableTwopass", new JValue(job.enableTwopass));
                root.Add("audioChannels", new JValue(job.audioChannels));
                root.Add("audioSampleRate", new JValue(job.audioSampleRate));
                root.Add("audioVolume", new JValue(job.audioVolume));
                root.Add("isMuteAudio", new JValue(job.isMuteAudio));
                root.Add("isAddSubtitle", new JValue(job.isAddSubtitle));
                root.Add("subtitleFile", new JValue(job.subtitleFile));
                root.Add("isAddWatermark", new JValue(job.isAddWatermark));
                root.Add("isCutDuration", new JValue(job.isCutDuration));
                root.Add("isClipVideo", new JValue(job.isClipVideo));

                JObject mediaInfo = new JObject();
                // inputFileInfo must already be set; if it is null, this line throws and the
                // method returns false.
                mediaInfo.Add("duration", new JValue(job.inputFileInfo.duration));
                mediaInfo.Add("size", new JValue(job.inputFileInfo.size));
                mediaInfo.Add("vidoeCodec", new JValue(job.inputFileInfo.vidoeCodec));
                mediaInfo.Add("videoFrameRate", new JValue(job.inputFileInfo.videoFrameRate));
                mediaInfo.Add("videoBitrate", new JValue(job.inputFileInfo.videoBitrate));
                mediaInfo.Add("videoWidth", new JValue(job.inputFileInfo.videoWidth));
                mediaInfo.Add("videoHeight", new JValue(job.inputFileInfo.videoHeight));
                mediaInfo.Add("audioCodec", new JValue(job.inputFileInfo.audioCodec));
                mediaInfo.Add("audioSampleRate", new JValue(job.inputFileInfo.audioSampleRate));
                mediaInfo.Add("audioChannels", new JValue(job.inputFileInfo.audioChannels));
                mediaInfo.Add("audioBitrate", new JValue(job.inputFileInfo.audioBitrate));

                root.Add("MediaInfo", mediaInfo);

                JObject waterMarkInfo = new JObject();
                waterMarkInfo.Add("watermarkFile", new JValue(job.watermarkInfo.watermarkFile));
                waterMarkInfo.Add("horizontalPosition", new JValue(job.watermarkInfo.horizontalPosition));
                waterMarkInfo.Add("verticalPosition", new JValue(job.watermarkInfo.verticalPosition));
                waterMarkInfo.Add("transparency", new JValue(job.watermarkInfo.transparency));
                waterMarkInfo.Add("watermarkWidth", new JValue(job.watermarkInfo.watermarkWidth));
                waterMarkInfo.Add("watermarkHeight", new JValue(job.watermarkInfo.watermarkHeight));

                root.Add("WatermarkInfo", waterMarkInfo);

                JObject metaDataInfo = new JObject();
                metaDataInfo.Add("title", new JValue(job.metadataInfo.title));
                metaDataInfo.Add("isTitleSameAsOutputFileName", new JValue(job.metadataInfo.isTitleSameAsOutputFileName));
                metaDataInfo.Add("author", new JValue(job.metadataInfo.author));
                metaDataInfo.Add("keyWords", new JValue(job.metadataInfo.keyWords));
                metaDataInfo.Add("copyright", new JValue(job.metadataInfo.copyright));
                root.Add("MetadataInfo", metaDataInfo);

                JObject cutDurationInfo = new JObject();
                cutDurationInfo.Add("startTime", new JValue(job.cutDurationInfo.startTime));
                cutDurationInfo.Add("endTime", new JValue(job.cutDurationInfo.endTime));
                root.Add("CutDurationInfo", cutDurationInfo);

                JObject clipVideoInfo = new JObject();
                clipVideoInfo.Add("left", new JValue(job.clipVideoInfo.left));
                clipVideoInfo.Add("top", new JValue(job.clipVideoInfo.top));
                clipVideoInfo.Add("width", new JValue(job.clipVideoInfo.width));
                clipVideoInfo.Add("height", new JValue(job.clipVideoInfo.height));
                root.Add("ClipVideoInfo", clipVideoInfo);


                // The writer is closed whether or not Write succeeds.
                using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
                {
                    // JToken.ToString writes the JSON indented.
                    sw.Write(root.ToString());
                }
            }
            catch (Exception e)
            {
                // The exception is discarded, so callers only learn that saving failed.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds a job from a file written by serializeToFile, or returns null. It returns null
        /// if reading or parsing fails, if a numeric or boolean key is missing, or if the job fails
        /// the path and probe checks at the end.
        /// </summary>
        public static JobFile DeSerializeFromFile(string fileName)
        {
            // A job made with an empty input path gets fresh nested info objects and a new time
            // stamp; the values read from the file overwrite them.
            JobFile result = new JobFile("");
            try
            {
                string jsonString = null;
                using (StreamReader sr = new StreamReader(fileName, Encoding.UTF8))
                {
                    jsonString = sr.ReadToEnd();
                }

                JObject root = JObject.Parse(jsonString);
                if (root != null)
                {
                    result.producerVersion = (string)root["producerVersion"];
                    result.hasProcessed = (bool)root["hasProcessed"];
                    // Enums are read back through an int cast, so their stored numbers must match
                    // the current enum values.
                    result.status = (JobStatus)(int)root["status"];
                    result.inputFile = (string)root["inputFile"];
                    result.inputFileSize = (int)root["inputFileSize"];
                    result.percent = (int)root["percent"];

                    result.outputFile = (string)root["outputFile"];
                    result.tempOutputFilePrefix = (string)root["tempOutputFilePrefix"];
                    result.previewFileName = (string)root["previewFileName"];
                    result.previewableDuration = (int)root["previewableDuration"];
                    result.outputFileSize = (int)root["outputFileSize"];
                    result.outputContainer = (string)root["outputContainer"];
                    result.videoCodec = (string)root["videoCodec"];
                    result.videoAvgBitrate = (int)root["videoAvgBitrate"];
                    result.videoFrameRate = (int)root["videoFrameRate"];
                    result.videoWidth = (int)root["videoWidth"];
                    result.videoHeight = (int)root["videoHeight"];
                    result.videoResolutionKeepAspectRatio = (bool)root["videoResolutionKeepAspectRatio"];
                    result.audioCodec = (string)root["audioCodec"];
                    result.audioBitrate = (int)root["audioBitrate"];
                    result.JobFileFileName = (string)root["JobFileFileName"];
                    result.jobTranscodeCompleteTime = (string)root["jobTranscodeCompleteTime"];

                    result.profileName = (string)root["profileName"];
                    result.videoEncodingComplexity = (EncodingComplexity)(int)root["videoEncodingComplexity"];
                    result.videoMaxKeyFrameInterval = (int)root["videoMaxKeyFrameInterval"];
                    result.videoMaxBitrate = (int)root["videoMaxBitrate"];
                    result.videoMaxVideoBuffer = (int)root["videoMaxVideoBuffer"];
                    result.enableTwopass = (bool)root["enableTwopass"];
                    result.audioChannels = (string)root["audioChannels"];
                    result.audioSampleRate = (int)root["audioSampleRate"];

                    result.audioVolume = (int)root["audioVolume"];
                    result.isMuteAudio = (bool)root["isMuteAudio"];
                    result.isAddSubtitle = (bool)root["isAddSubtitle"];
                    result.subtitleFile = (string)root["subtitleFile"];
                    result.isAddWatermark = (bool)root["isAddWatermark"];
                    result.isCutDuration = (bool)root["isCutDuration"];
                    result.isClipVideo = (bool)root["isClipVideo"];

                    // mediaInfo
                    JObject mediaInfo = (JObject)root["MediaInfo"];
                    // If MediaInfo is absent, inputFileInfo stays null, and the check below then
                    // throws and returns null. In practice the probe data is required.
                    if (mediaInfo != null)
                    {
                        result.inputFileInfo = new MediaInfo();
                        result.inputFileInfo.duration = (string)mediaInfo["duration"];
                        result.inputFileInfo.size = (string)mediaInfo["size"];
                        result.inputFileInfo.vidoeCodec = (string)mediaInfo["vidoeCodec"];
                        result.inputFileInfo.videoFrameRate = (int)mediaInfo["videoFrameRate"];
                        result.inputFileInfo.videoBitrate = (int)mediaInfo["videoBitrate"];
                        result.inputFileInfo.videoWidth = (int)mediaInfo["videoWidth"];
                        result.inputFileInfo.videoHeight = (int)mediaInfo["videoHeight"];
                        result.inputFileInfo.audioCodec = (string)mediaInfo["audioCodec"];
                        result.inputFileInfo.audioSampleRate = (string)mediaInfo["audioSampleRate"];
                        result.inputFileInfo.audioChannels = (int)mediaInfo["audioChannels"];
                        result.inputFileInfo.audioBitrate = (string)mediaInfo["audioBitrate"];
                    }

                    //waterMarkInfo
                    JObject waterMarkInfo = (JObject)root["WatermarkInfo"];
                    // The other nested objects are optional. When one is absent, the defaults made
                    // by the constructor stay in place.
                    if (waterMarkInfo != null)
                    {
                        result.watermarkInfo.watermarkFile = (string)waterMarkInfo["watermarkFile"];
                        result.watermarkInfo.horizontalPosition = (int)waterMarkInfo["horizontalPosition"];
                        result.watermarkInfo.verticalPosition = (int)waterMarkInfo["verticalPosition"];
                        result.watermarkInfo.transparency = (int)waterMarkInfo["transparency"];
                        result.watermarkInfo.watermarkWidth = (int)waterMarkInfo["watermarkWidth"];
                        result.watermarkInfo.watermarkHeight = (int)waterMarkInfo["watermarkHeight"];
                    }

                    // metaData info
                    JObject metaDataInfo = (JObject)root["MetadataInfo"];
                    if (metaDataInfo != null)
                    {
                        result.metadataInfo.title = (string)metaDataInfo["title"];
                        result.metadataInfo.isTitleSameAsOutputFileName = (bool)metaDataInfo["isTitleSameAsOutputFileName"];
                        result.metadataInfo.author = (string)metaDataInfo["author"];
                        result.metadataInfo.keyWords = (string)metaDataInfo["keyWords"];
                        result.metadataInfo.copyright = (string)metaDataInfo["copyright"];
                    }

                    //cut duration info
                    JObject cutduration = (JObject)root["CutDurationInfo"];
                    if (cutduration != null)
                    {
                        result.cutDurationInfo.startTime = (int)cutduration["startTime"];
                        result.cutDurationInfo.endTime = (int)cutduration["endTime"] ;
                    }

                    //clip video info
                    JObject clipVideo = (JObject)root["ClipVideoInfo"];
                    if (clipVideo != null)
                    {
                        result.clipVideoInfo.left = (int)clipVideo["left"];
                        result.clipVideoInfo.top = (int)clipVideo["top"];
                        result.clipVideoInfo.width = (int)clipVideo["width"];
                        result.clipVideoInfo.height = (int)clipVideo["height"];
                    }
                }
            }
            catch (Exception e)
            {
                // Read errors, bad JSON and failed casts all end here with null.
                return null;
            }

            try
            {
                // A job is usable only if its input, output, container, duration and size are
                // non-empty.
                if (result.inputFile.Length <= 0
                    || result.outputFile.Length <= 0
                    || result.outputContainer.Length <= 0
                    || result.inputFileInfo.duration.Length <= 0
                    || result.inputFileInfo.size.Length <= 0
                    )
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // A null string or a null inputFileInfo in the check above throws, and it ends
                // here as an invalid job.
                return null;
            }

            return result;
        }
        #endregion
    }
}
