using System.Threading.Tasks;

namespace GaugeBuilder
{
    /// <summary>
    /// Already canceled tasks, so that continuations meant only for a completed run are skipped.
    /// </summary>
    internal static class TaskHelpers
    {
        public static Task<T> Canceled<T>()
        {
            var source = new TaskCompletionSource<T>();
            source.SetCanceled();
            return source.Task;
        }

        public static Task Canceled()
        {
            return Canceled<object>();
        }
    }
}
