/*
 * Declares shared event-argument classes and delegate signatures, nested in Events, for loading
 * progress, time sync, social login, training steps, rankings and harbor countdowns. Each args
 * class derives from EventArgs and only stores its constructor values in public fields, so any
 * handler can read them and also overwrite them. Most delegates take a typed sender first,
 * followed by these args.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;

public class Events
{
    #region --- GameObject ---
    public delegate void DestroyEndHandler(GameObject sender);

    public delegate void GameObjectEnabledHandler(GameObject sender);

    public delegate void NetworkAgileFlushingRequirementEndHandler();
    #endregion

    #region --- Loader ---
    public class StateChangeEventArgs : EventArgs
    {
        public AppController.LoadingStates loadingState;
        public float progress;

        /// <summary>
        /// The parameter is named loadingStates but holds a single state, stored in loadingState;
        /// progress is stored as given, with no clamping to any range.
        /// </summary>
        public StateChangeEventArgs (AppController.LoadingStates loadingStates, float progress)
        {
            loadingState = loadingStates;
            this.progress = progress;
        }
    }

    public delegate void StateChangeHandler (AppController sender, StateChangeEventArgs args);

    public delegate void LoadStartHandler(NorletraObject sender);

    public delegate void LoadCompleteHandler(NorletraObject sender);
    #endregion

    #region --- Time ---

    public class TimeChangeEventArgs : EventArgs
    {
        public int utcNow;
        public int offset;

        /// <summary>
        /// Both values are plain ints stored as given; the constructor neither derives offset from
        /// utcNow nor checks either one.
        /// </summary>
        public TimeChangeEventArgs (int utcNow, int offset)
        { 
            this.utcNow = utcNow;
            this.offset = offset;
        }

    }

    public delegate void TimeChangeHandler (TimeManager sender, TimeChangeEventArgs args);

    #endregion

    #region --- Social ---

    public class SocialEventArgs : EventArgs
    {
        /// <summary>
        /// Four members name failures and two name the user's answer to loading an existing
        /// account; no member names a plain success.
        /// </summary>
        public enum ResultType
        {
            authenticationFailed,
            duplicatedAccount,
            sendDataFailed,
            userNotFound,
            loadExistUserAccepted,
            loadExistUserCanceled
        }

        public ResultType resultType;
        public string resultMessage;

        public SocialEventArgs(ResultType resultType, string resultMessage)
        {
            this.resultType = resultType;
            this.resultMessage = resultMessage;
        }

    }

    public delegate void SocialHandler (ILocalUser sender, SocialEventArgs args);

    #endregion

    #region --- Training ---

    public class TrainingEventArgs : EventArgs
    {
        public TrainingStep oldStep;
        public TrainingStep newStep;
        public TrainingEventArgs(TrainingStep oldStep, TrainingStep newStep)
        {
            this.oldStep = oldStep;
            this.newStep = newStep;
        }
    }

    /// <summary>
    /// Unlike the other handlers here, the sender is typed as object, so a subscriber must cast it
    /// before using it.
    /// </summary>
    public delegate void TrainingStepChanged(object sender, TrainingEventArgs args);

    #endregion

    #region --- Ranking ---
    
    public class RankingsEventArgs : EventArgs {
        public ArrayList data;
        /// <summary>
        /// ArrayList is untyped, so receivers must cast each element; the constructor keeps the
        /// caller's list reference rather than a copy.
        /// </summary>
        public RankingsEventArgs(ArrayList data){
            this.data = data;
        }
    }
    
    public delegate void DataUpdateHandler (RankingView sender, RankingsEventArgs args);

    #endregion

    #region -- Harbor & HarborScreen --

    public class HarborScreenArgs : EventArgs
    {
        public Ship.State state;
        public HarborScreenArgs(Ship.State state)
        {
            this.state = state;
        }
    }
    /// <summary>
    /// The sender is the HarborScreen itself, and the args carry the ship state at the moment the
    /// countdown ends.
    /// </summary>
    public delegate void HarborScreenTimeCountDownEnd(HarborScreen sender, HarborScreenArgs args);
    #endregion
}
