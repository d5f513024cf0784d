/*
 * Fetches a URL when the scene starts and logs the raw response. Start launches the PerformSearch
 * coroutine, which checks the WWW request once per frame until it is done and then hands its text
 * to ParseData. The three plain classes describe a nested mailing-list result shape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestSearchResults {
    public SiteMailingListSubscriber[] SubscriberMailingList;
}
public class SubscribedMailingLists {
    public int MailingListID;
}
public class SiteMailingListSubscriber
{
    public string[] EmailAddress;
    public string MailingList;
}
public class JSONQueryTest : MonoBehaviour {
    
    public string url = "http://stg-services.example/SiteMailingList";
    public string UserID = "YOUR_USER_ID";
    
    // Use this for initialization
    void Start() {
        StartCoroutine(PerformSearch());
    }
    
    // Update is called once per frame
    void Update() {
        
    }
    IEnumerator PerformSearch()
    {
        Hashtable headers = new Hashtable();
        headers.Add("Content-Type", "application/json");
        
         using(WWW www = new WWW(url))
        {
             
              // Wait for download to complete
            while (!www.isDone)
            {
                // Yielding null resumes on the next frame, so waiting never blocks the frame loop.
                yield return null;
            }
        
            ParseData(www.text);
        }
    }
    
    private void ParseData(string rawJson)
    {
        Debug.Log("******** raw string ********");
        Debug.Log(rawJson);
        
    }
}
