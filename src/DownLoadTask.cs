/*
 * Holds one download's URL, callbacks and WWW request, and answers DownLoadManager's polling about
 * its state. Equality and hashing use the URL alone, so tasks for the same URL match in list and
 * dictionary lookups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DownLoadTask
{
    public string Url;
    private Action<string, WWW> SuccessCallBack;
    private Action<string, string> ErrorCallBack;
    private WWW www;

    public DownLoadTask(string url,
        Action<string, WWW> onSuccess, Action<string, string> onError)
    {
        this.Url = url;

        this.SuccessCallBack = onSuccess;
        this.ErrorCallBack = onError;
    }

    public bool HasError()
    {
        // A task with no request yet counts as failed.
        return www == null || !string.IsNullOrEmpty(www.error);
    }

    public string GetError()
    {
        // Without a request a fixed message is reported in place of the WWW error.
        return www == null ? "未知错误" : www.error;
    }

    public bool IsDone()
    {
        if (www == null)
        {
            // Polling before SetWWW throws, so the request must be set first.
            throw new Exception("下载对象为空!!");
        }
        return www.isDone;
    }

    public void SetWWW(WWW _www)
    {
        // On a retry the new request replaces the old one, and the old one's state is no longer
        // read.
        this.www = _www;
    }

    public void CallError(DownLoadTask dlt)
    {
        try
        {
            if (this.ErrorCallBack != null)
            {
                // The URL and error come from the task passed in, not from this instance.
                ErrorCallBack(dlt.Url, dlt.GetError());
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    public void CallSuccess()
    {
        try
        {
            if (this.SuccessCallBack != null)
            {
                SuccessCallBack(this.Url, this.www);
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    public override bool Equals(object obj)
    {
        var downloadTask = obj as DownLoadTask;
        return downloadTask != null &&
               Url == downloadTask.Url;
    }

    public override int GetHashCode()
    {
        // The hash is derived only from Url, so tasks that are equal under Equals share a hash
        // code.
        return -1915121810 + EqualityComparer<string>.Default.GetHashCode(Url);
    }

    public override string ToString()
    {
        return string.Format("[TaskDownlow]url:{0}", Url);
    }
}
