using System;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// A component that takes part in loading: OnMapLoaded runs when the app reaches loaded, and
/// OnLoaderKilled when the loading page has gone.
/// </summary>
public class LoadingStateHandler : NorletraObject
{
    public Camera _mainCamera { get { return Camera.main; } }
    public TimeManager _timeManager { get { return TimeManager.instance; } }
    public UserManager _userManager { get { return UserManager.instance; } }

    /// <summary>
    /// A handler made after loading has passed a state gets that state's call at once.
    /// </summary>
    protected virtual async Task Awake()
    {
        AppController.instance.StateChanged += AppController_StateChangedHandler;
        if (AppController.instance.loadingState >= AppController.LoadingStates.loaded)
            await OnMapLoaded();
        if (AppController.instance.loadingState >= AppController.LoadingStates.loaderKilled)
            await OnLoaderKilled();
    }

    protected virtual Task OnMapLoaded()
    {
        return Task.CompletedTask;
    }

    protected virtual Task OnLoaderKilled()
    {
        return Task.CompletedTask;
    }

    private async void AppController_StateChangedHandler(AppController sender, Events.StateChangeEventArgs args)
    {
        // A destroyed handler stops listening instead of running.
        if (this == null)
        {
            sender.StateChanged -= AppController_StateChangedHandler;
            return;
        }
        try
        {
            if (args.loadingState == AppController.LoadingStates.loaded)
                await OnMapLoaded();
            else if (args.loadingState == AppController.LoadingStates.loaderKilled)
                await OnLoaderKilled();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}
