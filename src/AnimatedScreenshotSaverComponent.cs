/*
 * Records a short animated GIF from one or more cameras and writes it as output1.gif on the
 * desktop. A key press or a call to Capture starts a frame timer, and each time the timer
 * completes it asks ScreenshotSaver for one screenshot. Each screenshot that comes back is added
 * to the encoder, until numFrames frames have been written. The capturing flag makes Update either
 * poll the keys or drive the timer. The screenshot callback is subscribed just before each request
 * and removed after each delivery.
 */
using GifEncoder;
using System.IO;
using UnityEngine;

public class AnimatedScreenshotSaverComponent : MonoBehaviour  
{
	//Fields
	public KeyCode[] keycodes = {KeyCode.F5};
	public Camera[] cameras;
	
	public ScreenshotResolution resolution = new ScreenshotResolution("GIF", 320, 240);
	
	public int framesPerSecond = 18;
	public int numFrames = 20;
	
	public bool capturing = false;
	
	public int currentNumFrames = 0; 
	AnimatedGifEncoder gifEncoder; 
	
	Timer frameTimer = new Timer(); 
	
	//Unity
	void Awake () 
	{
		frameTimer.OnComplete += HandleOnCompleteFrameTimer;
	}
	
	void HandleOnCompleteFrameTimer ()
	{
		ScreenshotSaver.OnCompleteScreenshotCapture += OnCaptureScreenshot;
		ScreenshotSaver.CaptureScreenshot(resolution.width, resolution.height, cameras);
	}
	
	void Update()
	{ 
		if(capturing)
		{
			frameTimer.Loop ();
		}
		else
		{
			GetInput ();
		}
	} 
	
	//Implementation
	void GetInput()
	{
		if (keycodes.IsNullOrEmpty ())
			return; 

		foreach (var keycode in keycodes)
		{
			if(Input.GetKeyDown(keycode))
				Capture ();
		}
	}
	
	//Public functions
	public void Capture()
	{
		capturing = true; 
		currentNumFrames = 0; 
		
		gifEncoder = new AnimatedGifEncoder(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), "output1.gif")); 
		// The delay is in whole milliseconds, so 18 fps gives 1000 / 18 = 55 ms, and
		// framesPerSecond must be positive for this integer division.
		gifEncoder.SetDelay(1000 / framesPerSecond);  
		
		frameTimer.Set (1f/framesPerSecond, 1);
		ResetFrameTimer ();
	}
	
	void ResetFrameTimer()
	{
		frameTimer.Reset (); 
		frameTimer.Start ();
	}
	
	void OnCaptureScreenshot(Texture2D screenshot)
	{
		gifEncoder.AddFrame (screenshot); 
		
		Destroy (screenshot); 
		
		currentNumFrames ++;
		
		if(currentNumFrames >= numFrames)		
		{
			gifEncoder.Finish ();
			capturing = false; 
		} 
		else
		{
			ResetFrameTimer (); 
		}
		// Because the handler is removed after every frame, HandleOnCompleteFrameTimer
		// re-subscribes it before each new request, so one request gets one callback.
		ScreenshotSaver.OnCompleteScreenshotCapture -= OnCaptureScreenshot;
	}
}
