/*
 * Pauses or stops file playback in the engine, and returns the channel of the open TS file, or
 * null when the engine has none.
 */
using BaseEngine;
using BaseTypes;
using ChListFormat;

namespace ProgDvbEngine
{
    public struct Playback
    {
        public static void Pause()
        {
            NativeMethods.Playback_Pause();
        }
        public static void Stop()
        {
            NativeMethods.Playback_Stop();
        }
        public static unsafe Channel GetTsFileChannel()
        {
            TChannel* c = NativeMethods.Playback_GetChannelFromTsFile();
            if (c == null)
            {
                return null;
            }
            return BaseTypes2Engine.Channel_FromEngine((TChannelInfoStruct*)c);
        }
    }
}
