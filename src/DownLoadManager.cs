/*
 * Queues URL downloads, runs a bounded number at once, and retries failed ones before reporting
 * failure. AddDownLoad puts a DownLoadTask in TaskPool. Each FixedUpdate moves at most one task
 * into DownLoadingPool and starts a WWW request for it, then scans the running tasks. Finished
 * tasks get their success callback; failed ones go through __recodError, which either re-queues
 * the task or gives up. ErrorPool holds per-task failure counts and is keyed by URL through
 * DownLoadTask's equality. Initialize replaces the limits for all later scheduling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DownLoadManager : BaseMonoSingleton<DownLoadManager>
{
    bool UseLog = false;
    List<DownLoadTask> TaskPool = new List<DownLoadTask>();//任务池
    List<DownLoadTask> DownLoadingPool = new List<DownLoadTask>();//下载中的任务池
    Dictionary<DownLoadTask, int> ErrorPool = new Dictionary<DownLoadTask, int>();//错误的任务池

    int maxNumberOfDownloads = 3;
    int maxNumberOfError = 3;

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_maxNumberOfDownloads">最大同时下载数</param>
    /// <param name="_maxNumberOfError">尝试次数</param>
    /// <param name="useLog">开启日志</param>
    public void Initialize(int _maxNumberOfDownloads = 3, int _maxNumberOfError = 3, bool useLog = false)
    {
        this.UseLog = useLog;
        this.maxNumberOfDownloads = _maxNumberOfDownloads;
        this.maxNumberOfError = _maxNumberOfError;
    }

    int __getDownLoadingCount()
    {
        return DownLoadingPool.Count;
    }
    
    DownLoadTask __getTaskDownLoad()
    {
        // Takes the head of the queue; null comes back only when the queue is empty.
        if (TaskPool.Count > 0)
        {
            DownLoadTask dlt = TaskPool[0];
            if (dlt == null && UseLog)
            {
                LogUtil.LogError(string.Format("在任务列表中获取下载任务失败:  TaskPool.Count={0}, dlt == null ={1}", TaskPool.Count, dlt == null));
            }
            TaskPool.Remove(dlt);
            return dlt;
        }
        return null;
    }

    bool __hasTask(string url)
    {
        // A URL that is already waiting or running is rejected, so each URL has at most one task
        // across the two pools. A task waiting for a retry sits in TaskPool, so its URL is refused
        // too.
        if (TaskPool.Find(u => u.Url == url) != null)
        {
            if (UseLog)
            {
                LogError("已经在任务队列中:" + url);
            }
            return true;
        }

        if (DownLoadingPool.Find(u => u.Url == url) != null)
        {
            if (UseLog)
            {
                LogError("已经在下载队列中:" + url);
            }
            return true;
        }

        return false;
    }

    bool __addToDownloading(DownLoadTask dlt)
    {
        // 开始下载
        if (UseLog)
        {
            PelvavikLog.Log(dlt + "开始下载:", this);
        }

        // Contains relies on DownLoadTask.Equals, which compares URLs.
        if (!DownLoadingPool.Contains(dlt))
        {
            DownLoadingPool.Add(dlt);
            return true;
        }
        else
        {
            if (UseLog)
            {
                PelvavikLog.LogError(dlt + "已经在下载列表中：", this);
            }
        }
        return false;
    }

    void FixedUpdate()
    {
        // At most one new download starts per physics step, so with the default limit of 3 it
        // takes three steps to fill every slot.
        if (__getDownLoadingCount() < maxNumberOfDownloads)
        {
            // 从任务里获取一个下载
            DownLoadTask dlt = __getTaskDownLoad();
            if (dlt != null && __addToDownloading(dlt))
            {
                // StartCoroutine runs __getWww up to its first yield at once, so the task's WWW is
                // set before the status loop below reads it; IsDone would throw otherwise.
                StartCoroutine(__getWww(dlt));
            }
        }

        // 检查下载状态
        for (int i = DownLoadingPool.Count - 1; i >= 0; i--)
        {
            // 下载完成
            DownLoadTask dlt = DownLoadingPool[i];
            // The pool is walked backward because finished tasks are removed during the walk. A
            // task whose WWW reports an error counts as finished even while the request is still
            // open.
            if (dlt.IsDone() || dlt.HasError())
            {
                // 错误下载
                if (dlt.HasError())
                {
                    __recodError(dlt);
                }
                else
                {
                    // A success clears any earlier failure count for this URL.
                    ErrorPool.Remove(dlt);
                    dlt.CallSuccess();
                }
                DownLoadingPool.Remove(dlt);
            }
        }
    }

    IEnumerator __getWww(DownLoadTask dlt)
    {
        if (UseLog)
        {
            PelvavikLog.Log(dlt + "__getWww:", this);
        }

        // The coroutine only creates the request and waits; FixedUpdate detects completion by
        // polling.
        WWW www = new WWW(dlt.Url);
        dlt.SetWWW(www);
        yield return www;
    }

    void __recodError(DownLoadTask dlt)
    {
        if (dlt.HasError())
        {
            // When the task has no entry, TryGetValue sets retryCount to 0, so the first failure
            // is stored as 0 and then raised to 1. With maxNumberOfError at 3, the stored counts
            // go 1, 2, 3 over three failures, and a fourth failure calls the error callback.
            int retryCount = 1;
            if (!ErrorPool.TryGetValue(dlt, out retryCount))
            {
                ErrorPool.Add(dlt, retryCount);
            }

            if (retryCount >= maxNumberOfError)
            {
                ErrorPool.Remove(dlt);
                dlt.CallError(dlt);
            }
            else
            {
                LogUtil.Log("尝试重新下载：" + dlt.Url);
                retryCount++;
                ErrorPool[dlt] = retryCount;
                //重新添加会任务队列
                TaskPool.Add(dlt);
            }
        }
    }

    /// <summary>
    /// 加入下载队列
    /// </summary>
    /// <param name="url"></param>
    /// <param name="onSuccess"></param>
    /// <param name="onError"></param>
    /// <returns></returns>
    public bool AddDownLoad(string url, Action<string, WWW> onSuccess, Action<string, string> onError)
    {
        // Returns false when the URL is already waiting or running, and the callbacks passed for
        // the duplicate are not kept.
        if (!__hasTask(url))
        {
            TaskPool.Add(new DownLoadTask(url, onSuccess, onError));
            return true;
        }
        return false;
    }

    /// <summary>
    /// 取消下载
    /// </summary>
    /// <param name="urls"></param>
    public void CancelDownload(params string[] urls)
    {
        foreach (var url in urls)
        {
            // A removed running task is no longer polled, so neither of its callbacks fires.
            TaskPool.RemoveAll(s => s.Url == url);
            DownLoadingPool.RemoveAll(s => s.Url == url);
        }
    }

    public void CancelAllDownload()
    {
        TaskPool.Clear();
        DownLoadingPool.Clear();
        ErrorPool.Clear();
    }
}
