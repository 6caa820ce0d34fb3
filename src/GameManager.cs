/*
 * Runs the app-level lifecycle: Escape-key back navigation, exit confirmation, reload popups for
 * HTTP errors, full game restarts and local notifications on pause or quit. A restart goes through
 * VisitMap or Reload, which sets restartAttempt, destroys the app controller and subscribes to
 * OnDestroyEnd. Instance_OnDestroyEndHandler then calls RestartGameWithProperScene, which loads
 * "preload" or "loading" and clears the flag. ScheduleLocalNotifications walks the scene's
 * buildings and resets the three slot flags on every pass, so CheckTimeSlot allows at most one
 * construction notification per time band.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

public class GameManager : LoadingStateHandler
{
	/// <summary>
	/// Set by VisitMap and cleared by RestartGameWithProperScene, so a destroy-end event that
	/// arrives with no restart pending loads no scene.
	/// </summary>
	private bool restartAttempt = false;
	private static GameManager _instance;

	public delegate void RestartGameHandler();
	public event RestartGameHandler OnGameRestarted;

	public delegate void StartingRestartGameHandler();
	public event StartingRestartGameHandler OnStartingGameRestart;
	
	/// <summary>
	/// One flag per CheckTimeSlot band; true means the band is still free in the current scheduling
	/// pass.
	/// </summary>
	private bool farSlotTimeIsEmpty = true;
	private bool nearSlotTimeIsEmpty = true;
	private bool mediumSlotTimeIsEmpty = true;
	
	#region see @Loader
	/// <summary>
	/// HandleServerErrorCode compares against this; a match opens the default no-internet reload
	/// popup.
	/// </summary>
	private HttpStatusCode InternetConnectionErrorResponseCode;
	#endregion
	
	/// <summary>
	/// Hooks restart handling and Escape input once the loader is gone; nothing is awaited, so a
	/// completed task is returned.
	/// </summary>
	protected override Task OnLoaderKilled()
	{
		AppController.instance.OnDestroyEnd += Instance_OnDestroyEndHandler;

		_inputManager.KeyDown += InputManager_KeyDownHandler;

		return Task.CompletedTask;
	}

	/// <summary>
	/// Escape is ignored while training is locked, then closes the newest popup, else pops a
	/// screen, else asks to exit. With one popup over two screens, the first press closes the popup
	/// and the second pops a screen.
	/// </summary>
	private void InputManager_KeyDownHandler(object sender, InputEvent.KeyboardEventArgs args)
	{
		if (args.keyCode != KeyCode.Escape ||
		    _trainingManager.locked)
		{
			return;
		}

		if (_popupManager.openPopups.Count > 0)
		{
			_popupManager.RemoveLast();
		}
		else if (_navigator.screens.Count > 0)
		{
			_navigator.Pop();
		}
		else
		{
			Exit();
		}
	}
	
	/// <summary>
	/// forceExit quits at once; otherwise the confirm popup is shown, and accepting it also ends in
	/// ForceExit.
	/// </summary>
	public void Exit(bool forceExit = false, string errorTitle = "", string errorMessage = "exit_desc", bool localize = true)
	{
		if (forceExit)
		{
			ForceExit();
		}
		else
		{
			var exitConfirmPopup = (SimpleConfirmPopup)PopupManager.instance.Add(PopupManager.PopupType.simpleConfirm, new Dictionary<string, object>()
			{
				{"title", errorTitle},
				{"message", errorMessage},
			});

			exitConfirmPopup.OnAccept += ExitConfirmPopup_SelectHandler;
		}
	}
	
	/// <summary>
	/// handle button clicked on exitConfirmPopup
	/// </summary>
	private void ExitConfirmPopup_SelectHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args)
	{
		ForceExit();
	}
	
	private void ForceExit()
	{
		// Pending timers are registered before the app quits.
		ScheduleLocalNotifications();
		Application.Quit();
	}

	/// <summary>
	/// this function handle http server error code. if network error does not
	/// connected to the wifi,3g or 4g, please see @networkError in ServerResponse
	/// for more checks
	/// </summary>
	public void HandleServerErrorCode(HttpStatusCode httpStatusCode, bool networkError = false)
	{
		#region see @Loader
		// Connection failures and 408 both show the no-internet keys. The six codes below get an
		// empty title and a message key built from the number, e.g. 503 gives "response_503".
		// Logical codes and any other code fall through and show nothing here.
		if (httpStatusCode == InternetConnectionErrorResponseCode || networkError)
		{
			OpenReloadGamePopUp();
		}
		else if (httpStatusCode == HttpStatusCode.RequestTimeout) // 408
		{
			OpenReloadGamePopUp("no_internet_connection_title",
				"no_internet_connection_message", "retry_button");
		}
		else if (httpStatusCode == HttpStatusCode.Unauthorized || // 401
				 httpStatusCode == HttpStatusCode.MethodNotAllowed || // 405
				 httpStatusCode == HttpStatusCode.Gone || // 410
				 httpStatusCode == HttpStatusCode.PreconditionFailed || // 412
				 httpStatusCode == HttpStatusCode.InternalServerError || // 500
				 httpStatusCode == HttpStatusCode.ServiceUnavailable) // 503
		{
			OpenReloadGamePopUp(string.Empty, "response_" + (int)httpStatusCode, "retry_button");
		}
		else if (httpStatusCode == HttpStatusCode.BadRequest ||	// logical error, pop-up should be handled in place
				 httpStatusCode == HttpStatusCode.Forbidden ||
				 httpStatusCode == HttpStatusCode.NotFound ||
				 httpStatusCode == HttpStatusCode.Conflict ||
				 httpStatusCode == HttpStatusCode.NotAcceptable)
		{
		}
		#endregion
	}
	
	/// <summary>
	/// Same five codes as the empty branch above, so callers can tell which errors they must show
	/// in place.
	/// </summary>
	public bool IsLogicalErrors(HttpStatusCode httpStatusCode)
	{
		return httpStatusCode == HttpStatusCode.BadRequest ||	// logical error
			   httpStatusCode == HttpStatusCode.Forbidden ||
			   httpStatusCode == HttpStatusCode.NotFound ||
			   httpStatusCode == HttpStatusCode.NotAcceptable ||
			   httpStatusCode == HttpStatusCode.Conflict;
	}
	
	private void ForceUpdatePopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args = null)
	{
		// The handler detaches itself before opening the store page, so a second accept on the
		// same popup does nothing.
		sender.OnAccept -= ForceUpdatePopup_AcceptHandler;
		Application.OpenURL(_appController.appConfig.GetStoreURL());
	}

	public void OpenReloadGamePopUp(string errorTitle = "no_internet_connection_title",
		string errorMessage = "no_internet_connection_message",
		string buttonMessage = "retry_button")
	{
		var properties = new Dictionary<string, object>();
		properties["title"] = errorTitle;
		properties["message"] = errorMessage;
		// The popup gets a single button label.
		properties["buttons"] = new List<string> {buttonMessage};

		var noInternetError = (ConfirmListPopup) _popupManager.Add(PopupManager.PopupType.noInternetConnection, properties);
		// Accept and cancel share one handler, so any dismissal ends in a reload.
		noInternetError.OnAccept += ReloadPopup_SelectHandler;
		noInternetError.OnCancel += ReloadPopup_SelectHandler;
	}
	
	public void ReloadToInGameLoadedPlayer()
	{
		// The salt is read before all prefs are wiped and written back afterwards, so it is the
		// only pref that survives.
		var salt = UserPrefs.GetString(UserPrefs.prefKey.salt);
		UserPrefs.DeleteAll(_appController.connection);
		UserPrefs.SetString(UserPrefs.prefKey.salt, salt);
		Reload(); // to loading;
	}

	private void ReloadPopup_SelectHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args = null)
	{
		// Both events are detached so this popup cannot trigger a second reload.
		sender.OnAccept -= ReloadPopup_SelectHandler;
		sender.OnCancel -= ReloadPopup_SelectHandler;
		// to avoid unity crash
		Invoke(nameof(Reload), 0.5f);
	}

	public void Reload()
	{
		// Restarts with no map visit name and without flushing batched events.
		VisitMap(string.Empty, false);
	}

	/// <summary>
	/// async void, so failures are caught and logged here instead of reaching the caller.
	/// </summary>
	public async void VisitMap(string mapVisitName, bool flushEvents)
	{
		try
		{
			// Set first so the destroy-end handler will go on to load a scene.
			restartAttempt = true;

			if (_trainingManager.locked)
			{
				// During locked training, pending batch events are dropped rather than sent.
				_networkManager.ClearAndIgnoreBatchEventList();
			}

			if (flushEvents)
			{
				// Awaited so the events are sent before the app controller is destroyed.
				await _networkManager.FlushBatchList();
			}

			_userManager.SetMapVisitName(mapVisitName);

			DestroyAppController();

			AppController.instance.OnDestroyEnd += Instance_OnDestroyEndHandler;

			if (OnStartingGameRestart != null)
			{
				OnStartingGameRestart();
			}
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
		}
	}

	private void DestroyAppController()
	{
		Destroy(_appController.gameObject);
	}

	private void Instance_OnDestroyEndHandler(GameObject sender)
	{
		// Detaching here makes each subscription fire only once.
		AppController.instance.OnDestroyEnd -= Instance_OnDestroyEndHandler;

		// Just in case Game Manager doesn't get destroyed for whatever reason.
		if (_sceneManager == null)
		{
			return;
		}

		// Earth touch is switched off before the scene is replaced.
		_sceneManager.DispatchEarthTouch(false);

		RestartGameWithProperScene();
	}

	private void RestartGameWithProperScene()
	{
		if (!restartAttempt) return;
		
		if (OnGameRestarted != null)
		{
			OnGameRestarted();
		}

		// With no controller, or one still in its start state, the game starts over from
		// "preload"; otherwise it goes to "loading".
		if (_appController == null || _appController.loadingState == AppController.LoadingStates.start)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("preload");
		}
		else
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("loading");
		}

		restartAttempt = false;
	}

	/// <summary>
	/// Unity calls this with true on pause and false on resume. It is skipped in the Windows editor
	/// and before loading reaches loadSavedState, which relies on the enum order.
	/// </summary>
	private void OnApplicationPause(bool state)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor)
			return;
        
		if (_appController.loadingState < AppController.LoadingStates.loadSavedState) return;

		Debug.Log("APLICATION PAUSE " + state);
		try
		{
			if (state)
			{
				Pause();
			}
			else
			{
				// On resume, scheduled notifications are cancelled and cleared so they don't fire
				// while the game is open.
				LocalNotificationManager.CancelAllLocalNotifications();
				LocalNotificationManager.ClearLocalNotifications();
			}
		}
		catch (Exception e)
		{
			Debug.LogError("OnApplicationPause: " + e.Message);
		}
	}

	private void Pause()
	{
		if (!TrainingManager.instance.locked)
		{
			// Not awaited, and skipped during locked training.
			_networkManager.FlushBatchList();
		}

		ScheduleLocalNotifications();
		_sceneManager.DispatchEarthTouch(false);
	}

	private void ScheduleLocalNotifications()
	{
		int longestTimeNormal = -1;
		int longestTimeHarborShipComing = -1;
		int longestTimeHarborShipLeaving = -1;
		bool noNotification = true;

		// Slot flags are reset at the start of every pass.
		nearSlotTimeIsEmpty = true;
		mediumSlotTimeIsEmpty = true;
		farSlotTimeIsEmpty = true;

		var findBuilding = _sceneManager.mapElements.OfType<Building>();

		foreach (var building in findBuilding)
		{
			if (building.state == Building.State.underConstruction)
			{
				string typeString = string.Empty;

				// When reduced notifications are off, the text defaults to the factory message and
				// notifType can replace it. When they are on, only repair gets text, and other
				// buildings keep an empty string and are not scheduled.
				if (!_scriptEngine.EvaluateFormula("is_reduce_notifications").AsBool)
				{
					typeString = _localization.GetString("notification_factory", _localization.GetString(building.typeString));

					switch (building.assetRules.notifType)
					{
						case "repair":
							typeString = _localization.GetString("notification_repair", _localization.GetString(building.typeString));
							break;
						case "residency":
							typeString = _localization.GetString("notification_residency", _localization.GetString(building.typeString));
							break;
						case "land":
							typeString = _localization.GetString("notification_land", _localization.GetString(building.typeString));
							break;
						case "animal":
							typeString = _localization.GetString("notification_animal", _localization.GetString(building.typeString));
							break;
						case "character":
							typeString = _localization.GetString("notification_character", _localization.GetString(building.typeString));
							break;
					}
				}
				else if (building.assetRules.notifType == "repair")
				{
					typeString = _localization.GetString("notification_repair", _localization.GetString(building.typeString));
				}

				// The slot is claimed before the text is checked, so a building with empty text
				// still uses up its band. With buildings at 300 s and 500 s, only the first can
				// take the near slot.
				if (CheckTimeSlot(building.constructionRemainingTime))
				{
					if (typeString != string.Empty)
					{
						noNotification = false;
						LocalNotificationManager.ScheduleLocalNotification(typeString, building.constructionRemainingTime);
					}
				}
			}

			try
			{
				// Exact type match, so subclasses of Factory2 are skipped; the longest busy
				// production time is kept.
				if (building.GetType().Equals(typeof(Factory2)))
				{
					Factory2 factory2 = (Factory2) building;

					if (factory2.workingState == FactoryProduct.State.busy)
					{
						int factoryRemainingTime = factory2.producer.remainingTime;
				
						if (factoryRemainingTime > longestTimeNormal)
						{
							longestTimeNormal = factoryRemainingTime;
						}
					}
				}
			
				if (building.GetType().Equals(typeof(Harbor)))
				{
					var harbor = building as Harbor;
					if (harbor.harborShip.shipData != null)
					{
						if (harbor.harborShip.state == Ship.State.enrolledShipComing)
						{
							// Each harbor overwrites the value, so the last harbor seen wins.
							longestTimeHarborShipComing = harbor.harborShip.remainingTimeToArrival;	
						}

						if (harbor.harborShip.state == Ship.State.haveShipLoading)
						{
							// Fires 15 minutes before the deadline; a deadline of 3600 s gives
							// 2700 s, and a deadline under 900 s gives a negative value that is
							// never scheduled.
							longestTimeHarborShipLeaving = harbor.harborShip.remainingTimeToDeadLine - (int) TimeSpan.FromMinutes(15).TotalSeconds;
						}
					}
				}
			}
			catch(Exception e)
			{
				// A failure inspecting one building is logged and the loop moves on.
				Debug.Log(e);
				Debug.Log(e.StackTrace);
			}
		}
		
		string message = _localization.GetString("notification_products");
		string messageHarborComing = _localization.GetString("notification_harbor_arrived");
		string messageHarborLeaving = _localization.GetString("notification_harbor_leaving", 15);
		
		// The -1 start values never pass these checks. Factories need more than 60 s, arriving
		// ships more than 180 s and leaving ships more than 0 s.
		if (TimeSpan.FromSeconds(longestTimeNormal) > TimeSpan.FromMinutes(1))
		{
			LocalNotificationManager.ScheduleLocalNotification(message, longestTimeNormal);
			noNotification = false;
		}

		if (TimeSpan.FromSeconds(longestTimeHarborShipComing) > TimeSpan.FromMinutes(3))
		{
			LocalNotificationManager.ScheduleLocalNotification(messageHarborComing, longestTimeHarborShipComing);
			noNotification = false;
		}

		if (longestTimeHarborShipLeaving > 0)
		{
			LocalNotificationManager.ScheduleLocalNotification(_localization.GetNumbers(messageHarborLeaving),
				longestTimeHarborShipLeaving);
			noNotification = false;
		}

		if (noNotification && _localization.GetIndexedKeysEndIndex("notification_reminder_", 0, out var maxNotif))
		{
			// Random.Range(int, int) excludes its upper bound, so maxNotif + 1 lets index maxNotif
			// be picked; with maxNotif 4, indices 0 to 4 are possible.
			var notification = _localization.GetString("notification_reminder_" + UnityEngine.Random.Range(0, maxNotif + 1));
			// Reminders are set 1, 3 and 7 days out, and only when nothing else was scheduled.
			LocalNotificationManager.ScheduleLocalNotification(notification, (int) TimeSpan.FromDays(1).TotalSeconds);
			
			notification = _localization.GetString("notification_reminder_" + UnityEngine.Random.Range(0, maxNotif + 1));
			LocalNotificationManager.ScheduleLocalNotification(notification, (int) TimeSpan.FromDays(3).TotalSeconds);
			
			notification = _localization.GetString("notification_reminder_" + UnityEngine.Random.Range(0, maxNotif + 1));
			LocalNotificationManager.ScheduleLocalNotification(notification, (int) TimeSpan.FromDays(7).TotalSeconds);
		}
	}

	/// <summary>
	/// call this to allow notification. local notification service needs deadline time
	/// and all notifications should be separated. best way is to split notification times
	/// in intervals and there are only one notification per interval.
	/// </summary>
	private bool CheckTimeSlot(int notificationTime)
	{
		 // Bands: near is (0, 600] s, medium is (600, 10800) s and far is above 10800 s, each
		 // claimable once per pass. Exactly 10800 s matches no band and returns false, as does any
		 // time of 0 or less; 300 s takes near and 4000 s takes medium.
		 if(notificationTime > 0 &&
		    TimeSpan.FromSeconds(notificationTime) <= TimeSpan.FromMinutes(10) &&
             nearSlotTimeIsEmpty)
             {
				 nearSlotTimeIsEmpty = false;
				 return true;
             }
		 
		 if(TimeSpan.FromSeconds(notificationTime) > TimeSpan.FromMinutes(10) &&
            TimeSpan.FromSeconds(notificationTime) < TimeSpan.FromHours(3) &&
            mediumSlotTimeIsEmpty)
            {
				mediumSlotTimeIsEmpty = false;
				return true;
            }
		 
		 if(TimeSpan.FromSeconds(notificationTime) > TimeSpan.FromHours(3) &&
            farSlotTimeIsEmpty)
             {
				farSlotTimeIsEmpty = false;
				return true;
             }
		 
		return false;
	}

	public static GameManager instance
	{
		get
		{
			// Found once with FindObjectOfType and cached; it stays null while no GameManager
			// exists.
			if (_instance == null)
			{
				_instance = FindObjectOfType<GameManager>();
			}

			return _instance;
		}
	}
}
