/*
 * Fetches compensation grants for this device from a server, drops the ones already claimed, and
 * shows the rest one at a time. onCompensation issues a GET whose reply reaches onSuccess, which
 * fills the compensations queue and calls showCompensation. Each shown context calls
 * onCompensationClaimed when the player claims it; that records the id and then either shows the
 * next grant or pops the shop view once the queue is empty. Claimed ids persist across sessions as
 * one '|'-joined string under the "compensation" PlayerPrefs key, which getCompensated reads and
 * addCompensated rewrites.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CompensationManager : MonoBehaviour
{
    [Serializable]
    public class ServerResponse
    {
        public int code;
        public List<Compensation> data;
    }

    [Serializable]
    public class Compensation
    {
        public int id;
        public int num;
        public string type;
    }

    /// <summary>
    /// Grants waiting to be shown, consumed from the front by showCompensation; null means no
    /// successful reply has been handled yet.
    /// </summary>
    private List<Compensation> compensations;

    public void onCompensation()
    {
        if (NetManager.netWorkReachable)
        {
            NetManager.Get(getCompensationUrl(), (url, result) => onSuccess(url, result), (url, errorMsg) => onError(url, errorMsg));
            // The loading view stays up until either onSuccess or onError hides it.
            ShopLoadingView.Show();
        }
    }

    private void onSuccess(string url, byte[] result)
    {
        ShopLoadingView.Hide();
        try
        {
            var jsonStr = Encoding.UTF8.GetString(result);
            var response = JsonUtility.FromJson<ServerResponse>(jsonStr);
            // Only a code of 200 with a non-empty list goes on; any other reply leaves the
            // previous queue untouched and shows nothing.
            if (response.code == 200 && response.data != null && response.data.Count > 0)
            {
                // Sends a follow-up GET to the feedback endpoint with no callbacks, so its outcome
                // is ignored.
                NetManager.Get(getFeedbackUrl(), null, null);
                compensations = new List<Compensation>();
                var compensatedList = getCompensated();
                for (int i = 0; i < response.data.Count; i++)
                {
                    // Ids are compared as strings, so id 7 becomes "7"; with "3|7" stored and ids
                    // 3, 5, 7 received, only 5 is queued.
                    if (!compensatedList.Contains(response.data[i].id + string.Empty))
                    {
                        compensations.Add(response.data[i]);
                    }
                }
                // If every id was already claimed the queue is empty and nothing is shown.
                showCompensation();
            }
        }
        catch (Exception e)
        {
            // Any failure while decoding, parsing or queuing is logged and swallowed, so no
            // context is pushed for this reply.
            Debug.LogException(e);
        }
    }

    public void showCompensation()
    {
        if (compensations != null && compensations.Count > 0)
        {
            // The item is removed before its context is pushed, so onCompensationClaimed sees a
            // count of zero when the last item is claimed. Types other than "coins" and "noads"
            // are dropped without a context, and since no claim callback follows, the chain stops
            // there.
            var item = compensations[0];
            compensations.RemoveAt(0);
            if (item.type == "coins")
            {
                Pelvavik.Singleton<Pelvavik.ContextManager>.Instance.Push(new CompensationCoinContext(item, onCompensationClaimed));
            }
            else if (item.type == "noads")
            {
                Pelvavik.Singleton<Pelvavik.ContextManager>.Instance.Push(new CompensationNoAdsContext(item, onCompensationClaimed));
            }
        }
    }

    private void onError(string url, string errorMsg)
    {
        ShopLoadingView.Hide();
    }

    private void onCompensationClaimed(Compensation item)
    {
        addCompensated(item.id + string.Empty);
        // Zero remaining means the claimed item was the last one shown, so the shop view is
        // closed; otherwise the next grant is shown.
        if (compensations != null && compensations.Count == 0)
        {
            Pelvavik.Singleton<Pelvavik.ContextManager>.Instance.Pop(Pelvavik.UIType.ShopView, true);
        }
        else
        {
            showCompensation();
        }
    }

    private string getCompensationUrl()
    {
        // Test clients and release builds use different hosts, and both send the device's unique
        // identifier as the did query value.
        if (ClientVersion.IsTestClient)
        {
            return "http://test.compensation-server.example/api/puzzlebox/compensation?did=" + SystemInfo.deviceUniqueIdentifier;
        }
        else
        {
            return "http://www.compensation-server.example/api/puzzlebox/compensation?did=" + SystemInfo.deviceUniqueIdentifier;
        }
    }

    private string getFeedbackUrl()
    {
        if (ClientVersion.IsTestClient)
        {
            return "http://test.compensation-server.example/api/puzzlebox/compensfeed?did=" + SystemInfo.deviceUniqueIdentifier;
        }
        else
        {
            return "http://www.compensation-server.example/api/puzzlebox/compensfeed?did=" + SystemInfo.deviceUniqueIdentifier;
        }
    }

    private List<string> getCompensated()
    {
        var idList = new List<string>();
        // A missing key yields the empty default, which returns an empty list rather than a list
        // holding one empty id.
        var idStr = PlayerPrefs.GetString("compensation", string.Empty);
        if (idStr == string.Empty)
            return idList;
        var ids = idStr.Split('|');
        for (int i = 0; i < ids.Length; i++)
        {
            idList.Add(ids[i]);
        }
        return idList;
    }

    private void addCompensated(string id)
    {
        var ids = getCompensated();
        // Re-reads the stored list, appends the id and rewrites the whole string; for example,
        // stored "3|7" plus 5 gives "3|7|5". Duplicates are not checked.
        ids.Add(id);
        var str = new StringBuilder();
        for (int i = 0; i < ids.Count; i++)
        {
            if (i != 0)
            {
                str.Append("|");
            }
            str.Append(ids[i]);
        }
        PlayerPrefs.SetString("compensation", str.ToString());
    }
}
