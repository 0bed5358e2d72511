namespace QuasaRix
{
    /// <summary>
    /// What ffprobe reports about an input file (filled by MainForm.getMediaInfo).
    /// </summary>
    public class MediaInfo
    {
        public string duration;
        public string size;
        public string vidoeCodec;
        public int videoFrameRate;
        public int videoBitrate;
        public int videoWidth;
        public int videoHeight;
        public string audioCodec;
        public string audioSampleRate;
        public int audioChannels;
        public string audioBitrate;
    }

    public class WatermarkInfo
    {
        public string watermarkFile = "";
        public int horizontalPosition;
        public int verticalPosition;
        public int transparency;
        public int watermarkWidth;
        public int watermarkHeight;
    }

    /// <summary>
    /// Start and end of the part of the input to encode, in seconds.
    /// </summary>
    public class CutDurationInfo
    {
        public int startTime;
        public int endTime;
    }

    /// <summary>
    /// The crop rectangle in source pixels.
    /// </summary>
    public class ClipVideoInfo
    {
        public int left;
        public int top;
        public int width;
        public int height;
    }

    public class MetadataInfo
    {
        public string title = "";
        public string author = "";
        public string keyWords = "";
        public string copyright = "";
        public bool isTitleSameAsOutputFileName;
    }
}
