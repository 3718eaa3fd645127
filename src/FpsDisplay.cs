/*
 * Shows the average frame rate in the GUIText every updateInterval seconds, colored red below 10,
 * yellow below 30 and green otherwise.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(GUIText))]


	public class FpsDisplay : MonoBehaviour {
	
		private int frameCount = 0;
        private float accumTime = 0f;
    	public float updateInterval = 0.5f; 
		private float timeLeft;
		// Use this for initialization
		void Start () {
			timeLeft = updateInterval;
		}
		// Update is called once per frame
		void Update () {

			timeLeft -= Time.deltaTime;
			// Multiplying by timeScale undoes the scaling in deltaTime, so each frame adds its
			// real frame rate; a 0.02 s frame adds 50.
			accumTime += Time.timeScale / Time.deltaTime;

			++frameCount;
		
			if( timeLeft <= 0.0 ){
	
				float accumRat = accumTime/frameCount;
				String fpsGUIText = String.Format("Current framerate: {0:F2}",accumRat);
				guiText.text=fpsGUIText;
				if(accumRat<10f){
					guiText.material.color=Color.red;
				}else if(accumRat<30f){
					guiText.material.color=Color.yellow;	
				}else{
					guiText.material.color=Color.green;
				}

				// Counters restart so each reading averages only the last interval.
				timeLeft = updateInterval;
				accumTime = 0.0F;
				frameCount = 0;
			}
		}
	}
