/*
 * Declares the options pages enum, which has one member, Guide.
 */
namespace ProvidersEngine
{
    public enum EOptionsPages { Guide }
}
