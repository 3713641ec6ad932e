/*
 * Runs a wait-and-report loop over three stages that the constructor builds from the same token: a
 * RenderCache download batch, an AsyncLoadResult pipeline and, when a device type is given, a
 * DistanceAdvisor. Collect keeps looping while CheckState reports pending work, waits on the first
 * unfinished stage and reports progress through onMissChanged. After the loop it throws any
 * failure from the batch and then from the pipeline. It returns the batch results plus the
 * pipeline's groups, sorted by Version and then by Level.
 */
using Desktop.RPC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

public sealed class ResultCollector
{
    public AsyncLoadResult Pipeline;
    public DownloadBatch Tracker;
    public DistanceAdvisor Session;
    readonly CancellationToken _token;

    public ResultCollector(List<Response3DContextModel> coll, List<string> filetype, string deviceType, ValueRule type, CancellationToken token)
    {
        Tracker = RenderCache.CreateBatch(coll, token, new RenderCache.CacheOptions());
        Pipeline = AsyncLoadResult.Start(type, filetype, token);
        Session = string.IsNullOrEmpty(deviceType) ? null : DistanceAdvisor.Create(deviceType);
        _token = token;
    }

    /// <summary>
    /// Returns true while Collect should keep waiting; cancellation ends waiting at once. limitMiss
    /// and clashTolerance are the fractions of work required: with limitMiss 0.5 and 10 tasks,
    /// ceil(5)=5 tasks must be complete, and Math.Min caps this at the task count.
    /// </summary>
    bool CheckState(float limitMiss, float clashTolerance)
    {

        if (_token.IsCancellationRequested)
        {
            return false;
        }

        // A Session that exists but cannot calculate yet keeps the loop waiting; a null Session
        // skips this check.
        if (Session?.CanCalculate == false)
        {
            return true;
        }

        int totalItemCount = Tracker.TaskCount();
        int currentCalcCount = Math.Min(totalItemCount, (int)Math.Ceiling(limitMiss * (totalItemCount)));

        if (Tracker.CountCompleted() < currentCalcCount)
        { 
            return true;
        }

        if (!Pipeline.IsDone())
        {
            return true;
        }

        // The clash stage is checked only after the pipeline is done; its primary sum must reach
        // the given fraction of its secondary sum.
        int totalClashCount = Pipeline.SumSecondary();
        int currentClashCheckCount = Math.Min(totalClashCount, (int)Math.Ceiling(clashTolerance * totalClashCount));

        return Pipeline.SumPrimary() < currentClashCheckCount;
    }

    void WaitReady()
    {
        // Waits only on the first stage still pending, in the order CheckState tests them, passing
        // 500 to each wait.
        if (!Tracker.IsComplete())
        {
            Tracker.WaitFor(500);
            return;
        }

        if (Session?.CanCalculate == false)
        {
            Session.ReadyEvent.WaitOne(500);
            return;
        }

        Pipeline.ApplyToFirstReady(500);
    }

    public List<TileRecord> Collect(float limitMiss, float clashTolerance, Action<bool, string> onMissChanged)
    {
        if (!_token.IsCancellationRequested)
        {
            onMissChanged(true, string.Empty);
        }
        while (CheckState(limitMiss, clashTolerance))
        {
            WaitReady();
            int currCount = 0;
            int currTotalCount = 0;
            string text = string.Empty;
            bool needDetail = true; 

            try
            {
                currCount = Tracker.CountCompleted();
                currTotalCount = Tracker.TaskCount();

                long currentData = Tracker.transferredBytes;
                long maxData = Tracker.totalSize;


                // Until the pipeline is done, only batch counts are read, and text stays empty
                // with needDetail true. Afterwards both sources are summed, and the text shows
                // whole megabytes while data is still arriving (3,145,728 bytes prints as 3M),
                // then switches to the component count.
                if (Pipeline.IsDone())
                {
                    currCount += Pipeline.SumPrimary();
                    currTotalCount += Pipeline.SumSecondary();

                    currentData += Pipeline.SumSizeA();
                    maxData += Pipeline.SumSizeB();


                    // 判断是否需要显示详细数据
                    needDetail = currentData < maxData;

                    if (needDetail)
                    {
                        // 格式化详细信息
                        text = $"{currentData / 1024 / 1024}M/{maxData / 1024 / 1024}M";
                    }
                    else
                    {
                        // 格式化计数信息
                        text = string.Format("检查{0:D}/共{1:D}个模型构件", currCount, currTotalCount);
                    }
                }

                // 回调通知
                if (!_token.IsCancellationRequested && onMissChanged != null)
                {
                    onMissChanged(needDetail, text);
                }
            }
            catch (Exception ex)
            {
                // 异常处理但不终止执行
                // 异常处理但不终止执行
            }
        }

        if (!_token.IsCancellationRequested)
        {
            onMissChanged.Invoke(false, string.Empty);
        }
        Tracker.ThrowIfFailedOrCancelled();

        Pipeline.ThrowIfFailed();

        List<TileRecord> list = Tracker.TakeResults();
        list.AddRange(Pipeline.CollectGroupsA());
        // Results are ordered by Version, with null ahead of any value as Nullable.Compare gives,
        // and by Level within the same Version.
        list.Sort((a, b) =>
        {
            if (a.Version == b.Version)
            {
                return a.Level.CompareTo(b.Level);
            }
            else
            {
                return Nullable.Compare(a.Version, b.Version);
            }
        });
        return list;
    }
}
