/*
 * Shows an averaged frame rate, the watched Health's health and lure level, and fixed help lines
 * in this object's GUIText, refreshing every updateInterval seconds; without a GUIText it disables
 * itself.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class HUDFPS : MonoBehaviour 
{
	public Health TargetHealt;
	public List<string> helptxt;
    public float updateInterval = 0.5F; 
	
    private float accum = 0; 
    private int frames = 0; 
    private float timeleft; 
	private string HelpLines;
     
    void Start()
    {
        if( !guiText ) 
        {
            Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
            enabled = false; 
            return;
        }
        timeleft = updateInterval;

		int Count = helptxt.Count;
		
		

		HelpLines = string.Empty;

		if (helptxt.Count > 0)
		{
			for(int i = 0; i < Count; i++ )
			{
				HelpLines = HelpLines + helptxt[i] + "\n";
			}			
		}
     
    }
     
    void Update()
    {
        timeleft -= Time.deltaTime;
        // Each frame adds its own rate; 30 frames of 1/60 s at timeScale 1 sum to 1800, which
        // averages to 60 FPS.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;
     
        // Interval ended - update GUI text and start new interval
        if( timeleft <= 0.0 )
        {
            // display two fractional digits (f2 format)
            float fps = accum/frames;
			float healt = TargetHealt.GetHealt();
			float mental = TargetHealt.GetMental();
			float maxmental = TargetHealt.MaxMental;

			// Lure shows mental used up: MaxMental 100 with 70 left prints (30/100).
			string format = System.String.Format("{0:F2} FPS\nTarget Healt {1}\nCurrent lure ({2}/{3}) \n", fps,healt,maxmental-mental,maxmental);
			format = format + HelpLines;

	
			guiText.text = format;
            
			// Below 10 FPS red, below 30 yellow, otherwise green.
			if(fps < 10)
                guiText.material.color = Color.red;
            else 
            {
               if(fps < 30)
                 guiText.material.color = Color.yellow;
               else
                  guiText.material.color = Color.green;            
            }
        	
			
			timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        } 
    }	
}
