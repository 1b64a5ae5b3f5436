/*
 * Wraps two native audio-processor calls: one reports whether the processor is present, the other
 * switches spectrum output on or off, with each bool crossing as a single byte.
 */
using BaseEngine;
using System.Runtime.InteropServices;

namespace ProgDvbEngine
{
    public class AudioProcessor
    {

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsPressent()
        {
            return NativeMethods.AV_AudioProcessor_IsPressent();
        }
        public class Settings : IAudioProcessorParams
        {
        }
        public class Spectrum
        {
            [return: MarshalAs(UnmanagedType.U1)]
            public static bool Enable([MarshalAs(UnmanagedType.U1)] bool en)
            {
                return NativeMethods.AV_AudioProcessor_Spectrum_Enable(en);
            }
        }
    }
}
