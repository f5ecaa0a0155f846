/*
 * Runs a caller's AsyncHandler on a thread-pool thread through a fresh BackgroundWorker and
 * returns at once, with no result and no completion callback.
 */
using System.ComponentModel;

using System.Windows;

namespace GalriVia.Async
{
    /// <summary>
    /// 异步任务:注意允许跨线程的控件到意子线程中直接调用某个方法
    /// </summary>
    public class AsyncTask
    {

        /// <summary>
        /// 通过BackgroundWorker进行异步操作
        /// </summary>
        /// <param name="callback"></param>
        public static void StartAsyncByBackgroundWorker(AsyncHandler callback)
        {
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (sender, e) =>
            {
                callback();
            };
            // Each call creates its own worker, so concurrent calls run side by side instead of
            // queueing.
            backgroundWorker.RunWorkerAsync();


        }



    }
}
