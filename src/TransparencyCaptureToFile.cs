using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

//taking a transparent screenshot of a 3d game and saving it as a png to file
public class TransparencyCaptureToFile : MonoBehaviour {
    public Image image;
    public bool isSkinCapture;
    public int skinID;
    public int skinIDLenght = 20;
	public bool capturem=true;
    [SerializeField] private ClothItems clothItems;
	//counter to control number of images saved
	private int n=0;
        

	//coroutine designed to wait until the graphics frame is finished rendering
	//before screenshotting the rendertextures
	public IEnumerator capture(){ 

		//wait for graphics frame to finish
		yield return new WaitForEndOfFrame(); 
        // Nothing is left to show once every child is captured.
        if (n >= transform.childCount) yield break;
        
        // Only child n stays active, so each file holds a single model.
        foreach (Transform item in transform)
        {
            item.gameObject.SetActive(false);
        }
        transform.GetChild(n).gameObject.SetActive(true);

        //run transparency capture to file
        if (capturem) {
            // File name is the child's name plus the current skinID, so every skin pass writes a
            // separate set of files.
            zzTransparencyCapture.captureScreenshot(transform.GetChild(n).name + " (" + skinID + ").png");
            n++;
            if (n < transform.childCount)
            {
                StartCoroutine(capture());
            }
            else if (isSkinCapture)
            {
                skinID++;
                if (skinID < skinIDLenght)
                {
                    foreach (Transform item in transform)
                    {
                        item.GetComponent<SkinManager>().ShowSkin(skinID);
                    }
                    n = 0;
                    StartCoroutine(capture());
                }
            }
        }
        else
        { 
		    //there is an attached image so use its name in the filename saved
		    if (image)
            { 
			    zzTransparencyCapture.captureScreenshot (image.sprite.name + ".png");
		    }
		    else
            { 
			    //no attached image so use a random number in the name to keep them different and
			    //prevent overwriting
			    zzTransparencyCapture.captureScreenshot (UnityEngine.Random.Range (1, 999).ToString()+ ".png");
		    }
        }
	}

    private void Start()
    {
        // Apply the starting skinID to every child before the first capture.
        if (isSkinCapture)
        {
            foreach (Transform item in transform)
            {
                item.GetComponent<SkinManager>().ShowSkin(skinID);
            }
        }
        if (transform.childCount>0)
        {
            StartCoroutine(capture());
        }

    }

    //run tasks here
    public void Update(){
		//if 'c' key is pressed run the capture coroutine to handle the graphics frame
		//being rendered then take a screenshot and save to file
		if (Input.GetKeyDown(KeyCode.C)){
			StartCoroutine(capture());	
		}
	}
    
}
