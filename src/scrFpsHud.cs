/*
 * Averages the frame rate over windows of updateInterval real seconds and shows it on the label,
 * colored by speed. Each Update adds real delta time and one frame until the window runs out, then
 * reports and resets.
 */
using UnityEngine;

/****************************************************/
/* class: scrFpsHud
 * 
 * This class updates Real Time FPS to a UILabel.
 *  
 */
/****************************************************/ 
public class scrFpsHud : MonoBehaviour
{

	protected int tester;
	public float updateInterval = 0.5f;
	private float accum = 0.0F;
	private int frames = 0;
	private float timeleft ;
	public UILabel label;

	void Start()
	{
		timeleft = updateInterval;
	}
	
	void Update()
	{
		timeleft -= scrTimeKeeper.Instance.f_realDeltaTime;
		accum += scrTimeKeeper.Instance.f_realDeltaTime;
		++frames;
		
		if (timeleft <= 0.0) {
			// Example: 30 frames over 0.5 s gives "60.00 FPS", shown in white.
			float fps = frames / accum;
			string format = System.String.Format ("{0:F2} FPS", fps);
			label.text = format;
			if (fps < 10)
				label.color = Color.magenta;
			else if (fps < 30)
				label.color = Color.grey;
			else
				label.color = Color.white;
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
