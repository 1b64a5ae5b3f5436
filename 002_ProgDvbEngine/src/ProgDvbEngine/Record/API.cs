/*
 * Reports whether the engine has any recording, passing -1 instead of a graph ID.
 */
namespace ProgDvbEngine.Record
{
	public partial class API
	{
        public static bool IsAnyRecording()
        {
            unsafe { return NativeMethods.Record_IsRecording(-1) != 0; }
        }
	}
}
