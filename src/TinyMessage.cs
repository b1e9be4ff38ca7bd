/*
 * Fetches a remote address at start and reads the final address it lands on after any redirects to
 * decide whether to show a popup. Marker substrings in that address choose between a text message
 * and an image, and a further marker splits off a link that OpenLink opens. The final address is
 * saved in PlayerPrefs so the same message is shown only once. If no marker is found, the fetch is
 * retried a single time with url2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Events;
using System.Linq;

public class TinyMessage : MonoBehaviour
{
    public string url = "http://redirect.example/message";
    public string url2 = "http://redirect.example/message";
    public GameObject PupUp;
    public RectTransform PupUpBG;
    public Text PupUpText;
    public RawImage AdsImg;
    string MessageUrl = string.Empty;
    bool isUrl2;
    public static bool instaold;

    IEnumerator DownloadImage(string imgurl)
    {
        using (WWW www = new WWW(imgurl))
        {
           
            yield return www;
            AdsImg.gameObject.SetActive(true);
            AdsImg.texture = www.texture;
            yield return new WaitForEndOfFrame();
            AdsImg.SetNativeSize();
         
            Vector2 size = AdsImg.GetComponent<RectTransform>().sizeDelta;
            // The image keeps its native size, but the background is at least 308 by 156 plus a 28
            // by 76 margin; for example, a 200x300 image gives a 336x376 background.
            if (size.x < 308)
            {
                size.x = 308; 
            }
            if (size.y < 156)
            {
                size.y = 156;
            }
            PupUpBG.sizeDelta = size + new Vector2(28, 76);


        }
    }

    IEnumerator Start()
    {
        using (WWW www = new WWW(url))
        {
            yield return www;
            string s = www.url;
            // Landing here sets the static instaold flag, and nothing in this class clears it.
            if (s.Contains("blank.org/index.html"))
            {
                instaold = true;
                Debug.LogError("Megvagy");
            }

            if (PlayerPrefs.GetString("tinyurl") != s)
            {
                // Either marker starts the message, and the first one wins when both are present.
                // A found second marker still routes the message to the image download.
                int i = s.IndexOf("uqx38");
                int j = s.IndexOf("xyq28");
                if (i == -1 && j != -1)
                {
                    i = j;
                }
                if (i != -1)
                {
                    PlayerPrefs.SetString("tinyurl", s);
                    PupUp.SetActive(true);

                    // Skips the five-character marker, then splits the rest at the next marker
                    // into the message before it and the link after it, both URL-unescaped.
                    // Without that marker the popup is shown empty.
                    string Message = s.Substring(i + 5);
                    i = Message.IndexOf("qxy23");
                    if (i != -1)
                    {
                        MessageUrl = WWW.UnEscapeURL(Message.Substring(i + 5));
                        Message = WWW.UnEscapeURL(Message.Substring(0, i));
                        if (j != -1)
                        {
                            StartCoroutine(DownloadImage(Message));
                        }
                        else
                        {
                            PupUpText.text = Message;
                        }
                    }
                }
                else if(!s.Contains("blank.org") && !s.Contains("pkr93") && !isUrl2)
                {
                    print("masodurl");
                    isUrl2 = true;
                    url = url2;
                    StartCoroutine(Start());
                }
            }
            else
            {
                print("mar volt");
            }
        }
    }
    /// <summary>
    /// Opens the parsed link if there is one, then closes the popup either way.
    /// </summary>
    public void OpenLink()
    {
        if (MessageUrl != string.Empty)
        {
            Application.OpenURL(MessageUrl);
        }
        PressOk();
    }
    public void PressOk()
    {
        PupUp.SetActive(false);
    }
}
