/*
 * Outcome codes for a mosaic image, passed to Engine.OnMosaicImageReceive.
 */
namespace ProgDvbEngine
{
    public class Mosaic
    {
        public enum EResult
        {
            Impossible = 3,
            Crypted = 2,
            OK = 0,
            Error = 1,
        }
    }
}
