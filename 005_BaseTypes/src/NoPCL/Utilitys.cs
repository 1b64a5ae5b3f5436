/*
 * Timer and Thread carry only a Tag object, MyFileStream adds no members to Stream, and API holds
 * two static fields.
 */
using System.IO;

namespace NoPCL
{
    public class Timer
    {
        public object Tag;
    }

    public class Thread
    {
        public object Tag;
    }

    public abstract class MyFileStream : Stream
    {
    }

    public class API
    {
        public static char DirectorySeparatorChar;
        public static INoPCL Owner;
    }
}
