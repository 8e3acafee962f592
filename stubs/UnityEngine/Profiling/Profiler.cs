/*
 * Stand-in for Unity's UnityEngine.Profiling namespace, which the scripts import and don't use.
 */
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
    }
}
