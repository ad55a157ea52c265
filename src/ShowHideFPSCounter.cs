/*
 * Chat-style command handlers that show, hide or toggle an FPS counter. The counter is shown by
 * adding it to the main camera's GameObject. Handlers are registered in Awake and unregistered in
 * OnDestroy.
 */
using UnityEngine;
using Opencoding.CommandHandlerSystem;

public class ShowHideFPSCounter : MonoBehaviour 
{
    public bool IsShowingFPS()
    {
        FPSCounter fpsCounter = GetFPSCounter();
        // Shown means a counter component exists on the main camera.
        return fpsCounter != null;
    }
    
    [CommandHandler(Description = "Show Frames Per Second counter")]
    public void ShowFPS()
    {
        ShowFPS(true);
    }
    
    [CommandHandler(Description = "Hide Frames Per Second counter")]
    public void HideFPS()
    {
        ShowFPS(false);
    }

    [CommandHandler(Description = "Toggles showing and hiding the Frames Per Second counter")]
    public void ToggleFPS()
    {
        ShowFPS(!IsShowingFPS());
    }
    
    public void ShowFPS(bool shouldShow)
    {
        bool isShowingFPS = IsShowingFPS();
        
        // Does nothing if the state already matches, so the camera never gets a second counter.
        if (shouldShow == true && isShowingFPS == false) {
            GameObject cameraObj = GetCameraObj();
            cameraObj.AddComponent<FPSCounter>();
        } else if (shouldShow == false && isShowingFPS == true) {
            Destroy(GetFPSCounter());
        }
    }
    
    GameObject GetCameraObj()
    {
        // Camera.main is null when no camera is tagged MainCamera.
        return Camera.main.gameObject;
    }
    
    FPSCounter GetFPSCounter()
    {
        GameObject cameraObj = GetCameraObj();
        FPSCounter fpsCounter = cameraObj.GetComponent<FPSCounter>();
        return fpsCounter;
    }
    
    void Awake()
    {
        CommandHandlers.RegisterCommandHandlers(this);
    }
    
    void OnDestroy()
    {
        // Pairs with the registration in Awake.
        CommandHandlers.UnregisterCommandHandlers(this);
    }
}
