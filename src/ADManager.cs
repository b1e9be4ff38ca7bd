/*
 * Bridges game code to Java methods on the current Android activity. Instance lazily creates a
 * persistent ADManager object, and ShowAD looks up UnityPlayer.currentActivity and calls a Java
 * method by name, with no argument or with one string. ShowYS, ShowVideo and ExitGame are
 * fixed-name wrappers that log after the call. Nothing comes back from Java, so callers learn only
 * that the call was attempted.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine.UI;


public class ADManager : MonoBehaviour
{

    private static ADManager instance;
    public static ADManager Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed component as null, so a fresh
            // host object is built on first access and again after the old one is gone.
            if (instance == null)
            { instance = new GameObject("ADManager").AddComponent<ADManager>(); }
            return instance;
        }


    }


    // Use this for initialization
    void Start()
    {
        // Keeps the lazily created host alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
        Debug.Log("不可删除单例广告类生成完毕");
    }

    public void ShowAD(string str)
    {
        Debug.Log(str);
        // Any exception from the Java bridge is caught and dropped, so the caller and its
        // follow-up log line carry on either way.
        try
        {

            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    currentActivity.Call(str);
                }
            }

        }
        catch (Exception)
        {

        }
    }


    public void ShowAD(string str, string arg)
    {
        Debug.Log(str);
        try
        {

            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    currentActivity.Call(str, arg);
                }
            }

        }
        catch (Exception)
        {

        }
    }



    public void ShowYS()
    {
        ShowAD("ShowYS");
        Debug.Log("原生调用成功");
    }

    //点击按钮观看视频获取奖励
    public void ShowVideo(string name, string str, string str1)
    {
        ShowAD(name);
        Debug.Log(name + "激励调用成功");
    }


    //点击按钮观看视频获取奖励
    public void ShowVideo(string name, string str, string str1, string arg)
    {
        ShowAD(name, arg);
        Debug.Log(name + "激励调用成功");
    }


    public void ExitGame()
    {
        ShowAD("Exit");
        Debug.Log("退出游戏调用成功");
    }





}
