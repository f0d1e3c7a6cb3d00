/*
 * Debug tool that pages through a Redmine server's project list as XML until a page contains the
 * typed text. BeginSearch runs as a coroutine, fetching 100 projects per step with Get and
 * yielding one frame between pages. OnGUI shows a text field and a Begin or Cancel button,
 * depending on whether a search is running. It also shows the current offset.
 */
using Boo.Lang;
using UnityEngine;
using System.IO;
using System.Net;
using System;
using System.Collections;

public class SearchProjectIdFromHostedRedmine : MonoBehaviour
{
    const int limit = 100;
    string result = null;
    int offset = 0;
    string searchValue = "my-time-at-portia";

    Coroutine curCoroutine;
    int maxCount = 3200;
    /// <summary>
    /// Stops when a request fails, when the offset has passed maxCount, or on a match. Offsets go
    /// 0, 100, 200 and so on. Because the limit check comes before the match check, the page
    /// fetched at 3300 ends the search as not found.
    /// </summary>
    IEnumerator BeginSearch()
    {
        offset = 0;
        while (true)
        {
            //http://www.hostedredmine.com/projects.xml?offset=700&limit=200
            Debug.LogFormat("search offset: {0}, count:{1}", offset, limit);
            result = Get(offset, limit);
            yield return null;
            if (result == null || offset > maxCount)
            {
                result = "can not found";
                Debug.Log("<color=red>can not found</color>");
                break;
            }
            if (result.Contains(searchValue))
            {
                Debug.Log(result);
                Debug.Log("<color=aqua>find it</color>");
                break;
            }

            offset += limit;
        }
        curCoroutine = null;
    }

    /// <summary>
    /// Blocks the calling frame until the whole response is read. Any error is logged and null is
    /// returned, which BeginSearch treats as not found.
    /// </summary>
    string Get(int offset, int limit)
    {
        string url = string.Format(Config.RedmineHost + "/projects.xml?offset={0}&limit={1}", offset, limit);
        Debug.Log(url);
        Uri baseUri = new Uri(url);

        HttpWebRequest request = System.Net.WebRequest.Create(baseUri) as HttpWebRequest;
        try
        {
            using (HttpWebResponse responseForPost = request.GetResponse() as HttpWebResponse)
            {
                StreamReader stream = new StreamReader(responseForPost.GetResponseStream());
                return stream.ReadToEnd();
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
        }

        return null;
    }


    void OnGUI()
    {
        GUILayout.BeginVertical();
        searchValue = GUILayout.TextField(searchValue);

        GUILayout.BeginHorizontal();
        if (curCoroutine == null)
        {
            if (GUILayout.Button("Begin"))
            {
                curCoroutine = StartCoroutine(BeginSearch());
            }
        }
        else
        {
            if (GUILayout.Button("Cancel"))
            {
                // Stopping leaves offset at the last page reached, and that value stays on screen.
                StopCoroutine(curCoroutine);
                curCoroutine = null;
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.Box("Current Offset:" + offset);
        GUILayout.EndVertical();
    }
}
