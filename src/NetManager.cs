/*
 * Sends HTTP GET and POST requests as coroutines on the singleton instance and reports each
 * outcome through a success or error callback. The static Post, PostForm and Get each start the
 * matching private coroutine. The UnityWebRequest-based requests classify replies by status code,
 * while the JSON Post uses WWW with a manual time limit. Every request reads TimeOut when it
 * starts, so Initialize affects only later requests. StopAll cancels this instance's running
 * requests without calling any callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NetManager : BaseMonoSingleton<NetManager>
{
    /// <summary>
    /// In seconds; both UnityWebRequest.timeout and the polling loop in _PostAsync read it.
    /// </summary>
    private int TimeOut = 5;//超时

    public static bool netWorkReachable
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Called without an argument, this sets 3 and replaces the field's initial 5.
    /// </summary>
    public void Initialize(int timeOut = 3)
    {
        this.TimeOut = timeOut;
    }

    public static void Post(string url, string bodyString, Action<string, byte[]> onSuccess, Action<string, string> onError)
    {
        MonoSingleton<NetManager>.Instance.StartCoroutine(MonoSingleton<NetManager>.Instance._PostAsync(url, bodyString, onSuccess, onError));
    }

    public static void PostForm(string url, Dictionary<string, string> formFields, Action<string, byte[]> onSuccess, Action<string, string> onError)
    {
        MonoSingleton<NetManager>.Instance.StartCoroutine(MonoSingleton<NetManager>.Instance._PostForm(url, formFields, onSuccess, onError));
    }

    /// <summary>
    /// Returns at once; the callbacks run on the main thread in a later frame, after the request
    /// finishes.
    /// </summary>
    public static void Get(string url, Action<string, byte[]> onSuccess, Action<string, string> onError)
    {
        MonoSingleton<NetManager>.Instance.StartCoroutine(MonoSingleton<NetManager>.Instance._GetAsync(url, onSuccess, onError));
    }

    private IEnumerator _GetAsync(string url, Action<string, byte[]> onSuccess, Action<string, string> onError)
    {
        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            // For UnityWebRequest a value of 0 would mean no time limit.
            uwr.timeout = TimeOut;
            uwr.SetRequestHeader("Content-Type", " application/json");
            yield return uwr.Send();//开始请求
            // isError covers transport failures such as an unreachable host or a timeout; HTTP
            // error statuses reach the else branch.
            if (uwr.isError)
            {
                if (onError != null)
                {
                    onError(url, uwr.error);
                }
            }
            else
            {
                long responseCode = uwr.responseCode;
                // Only 200 counts as success: 404 or 500 goes to onError with "[1]", and anything
                // else, such as 201 or 204, with "[2]". The callbacks run inside the using block,
                // before the request is disposed.
                switch (responseCode)
                {
                    case 200:// Ok!
                        if (onSuccess != null)
                        {
                            onSuccess(url, uwr.downloadHandler.data);
                        }
                        break;

                    case 404://Not found!
                    case 500:
                        if (onError != null)
                        {
                            onError(url, "[1]response code:" + uwr.responseCode);
                        }
                        break;

                    default:
                        if (onError != null)
                        {
                            onError(url, "[2]response code:" + uwr.responseCode);
                        }
                        break;
                }
            }
        }
    }

    private IEnumerator _PostAsync(string url, string bodyString, Action<string, byte[]> onSuccess, Action<string, string> onError)
    {
        var req = url;
        // The body is encoded as GB2312, not UTF-8, before sending.
        byte[] data = System.Text.Encoding.GetEncoding("GB2312").GetBytes(bodyString);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        using (WWW www = new WWW(req, data, headers))
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                if (onError != null)
                {
                    onError(url, www.error);
                }
            }
            // The loop uses real time, so a paused or scaled game clock does not stretch the
            // limit; with TimeOut at 5 it gives up after about five seconds of frames.
            float startTime = Time.realtimeSinceStartup;
            while (!www.isDone && Time.realtimeSinceStartup - startTime < TimeOut)
            {
                yield return null;
            }
            if (!www.isDone)
            {
                if (onError != null)
                {
                    onError(url, "timeout");
                }
                yield break;
            }
            // A completed request reports either WWW's error text or the raw response bytes.
            if (!string.IsNullOrEmpty(www.error))
            {
                if (onError != null)
                {
                    onError(url, www.error);
                }
            }
            else
            {
                if (onSuccess != null)
                {
                    onSuccess(url, www.bytes);
                }
            }
        }
    }

    private IEnumerator _PostForm(string url, Dictionary<string, string> formFields, Action<string, byte[]> onSuccess, Action<string, string> onError)
    {
        // UnityWebRequest.Post with a dictionary builds a URL-encoded form body from the fields.
        using (UnityWebRequest uwr = UnityWebRequest.Post(url, formFields))
        {
            uwr.timeout = TimeOut;
            uwr.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            yield return uwr.Send();//开始请求

            if (uwr.isError)
            {
                if (onError != null)
                {
                    onError(url, uwr.error);
                }
            }
            else
            {
                long responseCode = uwr.responseCode;
                // Handles status codes the same way as _GetAsync: 200 succeeds, 404 and 500 give
                // "[1]", and anything else gives "[2]".
                switch (responseCode)
                {
                    case 200:// Ok!
                        if (onSuccess != null)
                        {
                            onSuccess(url, uwr.downloadHandler.data);
                        }
                        break;

                    case 404://Not found!
                    case 500:
                        if (onError != null)
                        {
                            onError(url, "[1]response code:" + uwr.responseCode);
                        }
                        break;

                    default:
                        if (onError != null)
                        {
                            onError(url, "[2]response code:" + uwr.responseCode);
                        }
                        break;
                }
            }
        }
    }

    private IEnumerator _PostAsync1(string url, string bodyString, Action<string, byte[]> onSuccess, Action<string, string> onError)
    {
        using (UnityWebRequest uwr = UnityWebRequest.Post(url, bodyString))
        {
            uwr.timeout = TimeOut;
            uwr.SetRequestHeader("Content-Type", " application/json");
            yield return uwr.Send();//开始请求

            if (uwr.isError)
            {
                if (onError != null)
                {
                    onError(url, uwr.error);
                }
            }
            else
            {
                long responseCode = uwr.responseCode;
                switch (responseCode)
                {
                    case 200:// Ok!
                        if (onSuccess != null)
                        {
                            onSuccess(url, uwr.downloadHandler.data);
                        }
                        break;

                    case 404://Not found!
                    case 500:
                        if (onError != null)
                        {
                            onError(url, "[1]response code:" + uwr.responseCode);
                        }
                        break;

                    default:
                        if (onError != null)
                        {
                            onError(url, "[2]response code:" + uwr.responseCode);
                        }
                        break;
                }
            }
        }
    }

    public void StopAll()
    {
        // Also stops any coroutine that callers started on this instance; stopped requests call
        // neither callback.
        StopAllCoroutines();
    }

    /// <summary>
    /// Callers must run this with their own StartCoroutine. finish must not be null; it receives
    /// null on any WWW error and the response decoded as text otherwise.
    /// </summary>
    public static IEnumerator loadUrl(string url, Action<string> finish)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (www.error != null)
            {
                UnityEngine.Debug.LogError("数据加载失败:url:" + url + "\n error:" + www.error);
                finish(null);
            }
            else
            {
                finish(www.text);
            }
        }
    }
}
