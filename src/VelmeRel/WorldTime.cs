/*
 * Supplies the current date from a remote time-zone API and creates its own GameObject on first
 * use. A fetched date is cached along with the local clock time of the fetch. For 15 minutes after
 * a fetch, calls return the cached value plus the local time that has passed instead of calling
 * the network again. Failures go to the optional error callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace VelmeRel
{
public class WorldTime : MonoBehaviour
{
    private static WorldTime _instance;

    /// <summary>
    /// Creates a "_WorldTime" object when there is none; Awake on the new component also assigns
    /// _instance.
    /// </summary>
    public static WorldTime Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("_WorldTime");
                _instance = go.AddComponent<WorldTime>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// DateTime.MinValue until the first fetch, which makes the first difference huge and forces a
    /// network call.
    /// </summary>
    private DateTime localFetchingTime;

    private DateTime lastFetchedTime;

    void OnDestroy()
    {
        _instance = null;
    }

    public static void GetTime(Action<DateTime> onDone, Action<string> onError = null)
    {
        Instance.FetchUctTime(onDone, onError);
    }

    private void FetchUctTime(Action<DateTime> onDone, Action<string> onError=null)
    {
        // Example: after a fetch at 10:00 that cached date D at midnight, a call at 10:10 returns
        // D plus 10 minutes, and a call at 10:16 fetches again.
        var dif = DateTime.Now - localFetchingTime;
        if (dif.TotalMinutes > 15)
        {
            StartCoroutine(_FetchUctTime(onDone,onError));
        }
        else
        {
            var time = lastFetchedTime + dif;

            if (onDone != null)
                onDone(time);
        }
    }

    IEnumerator _FetchUctTime(Action<DateTime> onDone, Action<string> onError)
    {
        var lastTime = DateTime.MinValue;

        var www = new WWW("https://api.timezonedb.com/v2.1/get-time-zone?key=YOUR_TIMEZONEDB_KEY&format=json&by=zone&zone=Asia/Tehran");

        yield return www;

        if (string.IsNullOrEmpty(www.error) == false)
        {
            if (onError != null)
                onError(www.error);
            yield break;
        }

        var html = www.text;
        try
        {
            // Offsets from "formatted" skip the key, its closing quote, the colon and the opening
            // quote, so a value like "YYYY-MM-DD ..." gives year at +12, month at +17 and day at
            // +20. The time of day is dropped, so the date is at midnight.
            var year = html.Substring(html.IndexOf("formatted") + 12, 4);
            var month = html.Substring(html.IndexOf("formatted") + 17, 2);
            var day = html.Substring(html.IndexOf("formatted") + 20, 2);
            Debug.Log(year + month + day);
            lastTime = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
        }
        catch (Exception)
        {
            // An answer with no readable date, such as an error or quota message, is reported.
            if (onError != null)
                onError(html);
            yield break;
        }
        // The cache changes only after a successful parse, so an error keeps the earlier value.
        lastFetchedTime = lastTime;
        localFetchingTime = DateTime.Now;

        // Debug builds move both the cached and the returned date one day forward.
        if (Debug.isDebugBuild)
        {
            TimeSpan timeOffset = new TimeSpan(1, 00, 00, 00);
            lastFetchedTime = lastTime + timeOffset;

            if (onDone != null)
                onDone(lastTime + timeOffset);
        }
        else if (onDone != null)
            onDone(lastTime);
    }
}
}
