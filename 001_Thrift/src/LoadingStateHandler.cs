using System;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// A component that takes part in loading: OnMapLoaded runs when the app reaches loaded, and
/// OnLoaderKilled when the loading page has gone.
/// </summary>
public class LoadingStateHandler : NorletraObject
{
    protected Camera _mainCamera { get { return Camera.main; } }
    protected TimeManager _timeManager { get { return TimeManager.instance; } }
    protected UserManager _userManager { get { return UserManager.instance; } }

    protected virtual Task Awake()
    {
        AppController.instance.StateChanged += AppController_StateChangedHandler;
        return Task.CompletedTask;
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
