namespace GalriVia.Async
{
    /// <summary>
    /// 异步任务回调
    /// </summary>
    public delegate void AsyncHandler();
}
