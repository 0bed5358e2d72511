// Stand-in for the DirectShowLib interop library and for DirectShow behind it, a Windows
// renderer that is not rebuilt here. It holds only the members the program calls. FilterGraph
// keeps its play state and position; it decodes and draws nothing.
using System;
using System.Diagnostics;

namespace DirectShowLib
{
    public enum EventCode
    {
        None = 0,
        Complete = 0x01,
    }

    public enum OABool
    {
        False = 0,
        True = -1,
    }

    [Flags]
    public enum WindowStyle
    {
        ClipChildren = 0x02000000,
        ClipSiblings = 0x04000000,
        Child = 0x40000000,
    }

    [Flags]
    public enum AMSeekingSeekingFlags
    {
        NoPositioning = 0,
        AbsolutePositioning = 1,
    }

    /// <summary>
    /// A nullable 64-bit value, as DirectShow passes optional positions.
    /// </summary>
    public class DsLong
    {
        private readonly long value;

        public DsLong(long value)
        {
            this.value = value;
        }

        public static implicit operator long(DsLong l)
        {
            return l.value;
        }

        public static implicit operator DsLong(long l)
        {
            return new DsLong(l);
        }
    }

    public interface IPin
    {
    }

    public interface IEnumPins
    {
        int Next(int cPins, IPin[] ppPins, IntPtr pcFetched);
    }

    public interface IBaseFilter
    {
        int EnumPins(out IEnumPins ppEnum);
    }

    public interface IFileSourceFilter
    {
        int Load(string pszFileName, object pmt);
    }

    public interface IGraphBuilder
    {
        int AddFilter(IBaseFilter pFilter, string pName);
        int Render(IPin ppinOut);
    }

    public interface IMediaControl
    {
        int Run();
        int Pause();
        int Stop();
        int StopWhenReady();
    }

    public interface IMediaEventEx
    {
        int GetEvent(out EventCode lEventCode, out IntPtr lParam1, out IntPtr lParam2, int msTimeout);
        int FreeEventParams(EventCode lEvCode, IntPtr lParam1, IntPtr lParam2);
        int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData);
    }

    public interface IVideoWindow
    {
        int put_Owner(IntPtr owner);
        int put_WindowStyle(WindowStyle windowStyle);
        int SetWindowPosition(int left, int top, int width, int height);
        int put_Visible(OABool visible);
    }

    public interface IBasicAudio
    {
    }

    public interface IBasicVideo
    {
    }

    public interface IMediaPosition
    {
        int get_Duration(out double pLength);
        int get_CurrentPosition(out double pllTime);
    }

    public interface IMediaSeeking
    {
        int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags);
    }

    public class FilterGraph : IGraphBuilder, IMediaControl, IMediaEventEx, IVideoWindow, IBasicAudio, IBasicVideo, IMediaPosition, IMediaSeeking
    {
        private const int S_OK = 0;
        private const int E_POINTER = unchecked((int)0x80004003);
        private const int E_ABORT = unchecked((int)0x80004004);

        private enum State { Stopped, Paused, Running }

        private readonly Stopwatch clock = new Stopwatch();
        private State state = State.Stopped;
        private double startPosition;

        public int AddFilter(IBaseFilter pFilter, string pName)
        {
            return pFilter == null ? E_POINTER : S_OK;
        }

        public int Render(IPin ppinOut)
        {
            // Only a null pin fails. DirectShow would build the downstream filter chain or fail,
            // but nothing is built here.
            return ppinOut == null ? E_POINTER : S_OK;
        }

        public int Run()
        {
            state = State.Running;
            clock.Start();
            return S_OK;
        }

        public int Pause()
        {
            state = State.Paused;
            clock.Stop();
            return S_OK;
        }

        public int Stop()
        {
            state = State.Stopped;
            clock.Stop();
            return S_OK;
        }

        public int StopWhenReady()
        {
            return Stop();
        }

        /// <summary>
        /// Nothing is rendered, so no event is ever queued.
        /// </summary>
        public int GetEvent(out EventCode lEventCode, out IntPtr lParam1, out IntPtr lParam2, int msTimeout)
        {
            lEventCode = EventCode.None;
            lParam1 = IntPtr.Zero;
            lParam2 = IntPtr.Zero;
            return E_ABORT;
        }

        public int FreeEventParams(EventCode lEvCode, IntPtr lParam1, IntPtr lParam2)
        {
            return S_OK;
        }

        public int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData)
        {
            // Never posts lMsg to hwnd; DirectShow posts it whenever an event is queued.
            return S_OK;
        }

        public int put_Owner(IntPtr owner)
        {
            // Ignored, as no video window exists; DirectShow reparents its renderer window.
            return S_OK;
        }

        public int put_WindowStyle(WindowStyle windowStyle)
        {
            return S_OK;
        }

        public int SetWindowPosition(int left, int top, int width, int height)
        {
            return S_OK;
        }

        public int put_Visible(OABool visible)
        {
            return S_OK;
        }

        /// <summary>
        /// No source is decoded, so the length is unknown (0).
        /// </summary>
        public int get_Duration(out double pLength)
        {
            pLength = 0;
            return S_OK;
        }

        public int get_CurrentPosition(out double pllTime)
        {
            pllTime = startPosition + clock.Elapsed.TotalSeconds;
            return S_OK;
        }

        /// <summary>
        /// Positions are in 100-nanosecond units; a null or NoPositioning current position is left
        /// as it is.
        /// </summary>
        public int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags)
        {
            // pStop and dwStopFlags are ignored here; DirectShow ends playback at the stop
            // position.
            if (pCurrent != null && (dwCurrentFlags & AMSeekingSeekingFlags.AbsolutePositioning) != 0)
            {
                startPosition = (long)pCurrent / 10000000.0;
                clock.Reset();
                if (state == State.Running)
                {
                    clock.Start();
                }
            }
            return S_OK;
        }
    }
}
