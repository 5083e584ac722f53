/*
 * Opens the URL of the first Link whose identifierName equals the requested name; no match opens
 * nothing.
 */
using UnityEngine;

[System.Serializable]
public class Link {

    public string identifierName;
    public string url;
}

public class OpenLinks : MonoBehaviour {

    public Link[] links;

    public void Open(string linkName)
    {

        foreach(Link l in links)
        {
            if(l.identifierName == linkName)
            {
                Application.OpenURL(l.url);
                break;
            }
        }
    }
}
