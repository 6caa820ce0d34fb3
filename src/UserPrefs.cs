using UnityEngine;
using System;


/// <summary>
/// class for saving user preferences in the shared preferences
/// </summary>
public class UserPrefs {
	// enum for all prefs keys
	public enum prefKey{
		events,
		salt,
		email,
		rate_req_num,
		bckg_music_enabled,
		sfx_sounds_enabled,
		num_runs,
		tute_step,
		def_lang,
		new_badge,
		new_badge_0,
		new_badge_1,
		new_badge_2,
		new_badge_3,
		new_badge_4,
		last_inbox_read_at,
		system_offers,
		narligaregisterphone,
		map_visit_name,
		excluded_messages,     
		last_seen_chat_message_id,
		account_switch_confirmation_shown_count, 
		todays_displayed_ads_count,
        last_date_with_a_reward_video_ad_impresssion
	}

	// overriden methods for saving according to the given type
	public static void SetString(prefKey key, string value){
		// Keys are scoped per connection. For example, num_runs on connection LIVE is stored as
		// "num_runs_LIVE", so connections never share values.
		PlayerPrefs.SetString (key.ToString() + "_" + AppController.instance.connection, value);
	}
	
	public static void SetInt(prefKey key, int value){
		PlayerPrefs.SetInt (key.ToString () + "_" + AppController.instance.connection, value);
	}
	
	
	public static string GetString(prefKey key, string defaultValue=""){
		// On LIVE, an empty or missing value falls back to the older key suffix. A value
		// deliberately saved as empty is therefore also replaced by the fallback.
		if (AppController.instance.connection == AppConfig.Connection.LIVE && string.IsNullOrEmpty (PlayerPrefs.GetString (key.ToString () + "_" + AppController.instance.connection, defaultValue)))
			return FindPreviousKeyType (key, defaultValue);
		return PlayerPrefs.GetString (key.ToString () + "_" + AppController.instance.connection, defaultValue);
	}
	
	
	public static int GetInt(prefKey key, int defaultValue=0){
		// On LIVE, a missing key falls back to the older key suffix. A stored 0 is returned as is.
		if (AppController.instance.connection == AppConfig.Connection.LIVE && !PlayerPrefs.HasKey (key.ToString () + "_" + AppController.instance.connection))
			return FindPreviousKeyType (key, defaultValue);
		return PlayerPrefs.GetInt (key.ToString () + "_" + AppController.instance.connection, defaultValue);
	}

	
	/// <summary>
	/// Temp Backup Method.
	/// </summary>
	/// <returns>The previous key type.</returns>
	/// <param name="key">prefKey Key.</param>
	/// <param name="defaultValue">string Default Value.</param>
	static string FindPreviousKeyType (prefKey key, string defaultValue=""){
		return PlayerPrefs.GetString (key.ToString () + "_" + Toolbox.Base64Decode("aXJhbg=="), defaultValue);
	}
	
	/// <summary>
	/// Temp Backup Method.
	/// </summary>
	/// <returns>The previous key type.</returns>
	/// <param name="key">prefKey Key.</param>
	/// <param name="defaultValue">Integer Default Value.</param>
	static int FindPreviousKeyType (prefKey key, int defaultValue=0){
		return PlayerPrefs.GetInt (key.ToString () + "_" + Toolbox.Base64Decode("aXJhbg=="), defaultValue);
	}

	
	public static bool HasKey(prefKey key){
		// Only the current connection's key is checked, not the fallback key. HasKey can be false
		// while GetString or GetInt still returns a fallback value.
		return PlayerPrefs.HasKey (key.ToString () + "_" + AppController.instance.connection);
	}

	public static void DeleteKey(prefKey key){
		PlayerPrefs.DeleteKey (key.ToString () + "_" + AppController.instance.connection);
	}
	/// <summary>
	/// Deletes all perfs keys.
	/// </summary>
	public static void DeleteAll(AppConfig.Connection connection){
		foreach (prefKey key in Enum.GetValues(typeof(prefKey)))
		{
			try{
				PlayerPrefs.DeleteKey (key.ToString () + "_" + connection);
				// Whether older-suffix keys are removed depends on the current connection, not on
				// the connection argument.
				if (AppController.instance.connection == AppConfig.Connection.LIVE){
					// also removes the keys of the previous key type
					PlayerPrefs.DeleteKey (key.ToString () + "_" + Toolbox.Base64Decode("aXJhbg=="));
				}
			}catch(Exception e){
				// A failure on one key is logged and the loop continues with the remaining keys.
				Debug.LogError (e.Message);
			}
		}
	}


}
