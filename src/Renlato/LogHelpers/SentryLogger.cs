/*
 * Forwards log messages to Sentry once the app controller exists: messages at or above a
 * configurable level become Sentry events, lower ones become breadcrumbs. Whether logging is on
 * and the event threshold are read from script constants on the first successful call and cached,
 * and errors raised while logging go to the log file instead of propagating.
 */
using System;
using Sentry;
using UnityEngine;

namespace Renlato.LogHelpers
{
    public static class SentryLogger
    {
        internal static async void Log(Logger.LogLevel level, string message)
        {
            if (!AppController.isCreated) {
                return;
            }
            
            try {
                if (!InitFromScriptAndCheckLogEnabled()) {
                    return;
                }
                // Levels are compared by their enum values, so the member order in Logger.LogLevel
                // decides which messages become events.
                if (level >= minLogLevelForEvent) {
                    SentrySdk.CaptureEvent(new SentryEvent(message) {
                        level = level.ToString()
                    });   
                } else {
                    SentrySdk.AddBreadcrumb(message);
                }
            } catch (Exception ex) {
                LogFileWriter.WriteLog(FormattableString.Invariant($"Sentry logger error: {ex.ToString()}"));
            }
        }

        /// <summary>
        /// Null until the constant has been read; once set, later calls skip the script engine
        /// entirely.
        /// </summary>
        private static bool? sentryLogEnabled;
        private static Logger.LogLevel minLogLevelForEvent = Logger.LogLevel.Error;
        private static string deviceModel;
        private static string osVersion;
        private static long initializedUserId;

        private static bool InitFromScriptAndCheckLogEnabled()
        {
            bool sentryLogEnabledByDefault = true;
            try {
                if (sentryLogEnabled == null) {
                    string sentryLogEnabledScriptConstant = ScriptEngine.instance.GetConstant("CLIENT_SENTRY_LOG_ENABLED");
                    // An empty constant enables logging and leaves the threshold at Error.
                    if (sentryLogEnabledScriptConstant.Length == 0) {
                        UnityEngine.Debug.LogWarning("constant CLIENT_SENTRY_LOG_ENABLED is missing in script. Will enable sentry logging and use Error as minimum event log.");
                        sentryLogEnabled = true;
                    } else {
                        sentryLogEnabled = int.Parse(sentryLogEnabledScriptConstant) == 1;

                        string minEventLevel = ScriptEngine.instance.GetConstant("CLIENT_SENTRY_MIN_LOG_LEVEL_FOR_EVENT");
                        minLogLevelForEvent = ParseMinLogLevelString(minEventLevel);

                        if (sentryLogEnabled == true) {
                            UnityEngine.Debug.Log($"Sentry logging is enabled, and minimum log level for event is '{minLogLevelForEvent.ToString()}'");
                        } else {
                            UnityEngine.Debug.Log("Sentry logging is disabled.");
                        }
                    }
                }
            } catch (Exception) {
                // Any failure counts as enabled for this call; if it happens before
                // sentryLogEnabled is set the next call rereads the constants, otherwise the
                // cached flag stays and the threshold is left unchanged.
                return sentryLogEnabledByDefault;
            }

            return sentryLogEnabled.Value;
        }

        private static Logger.LogLevel ParseMinLogLevelString(string level)
        {
            // Matching ignores case, so "WARN" and "warn" both give Warn; any other text, such as
            // "info", falls back to Error.
            switch(level.ToLower()) {
                case "warn":
                    return Logger.LogLevel.Warn;
                case "error":
                    return Logger.LogLevel.Error;
                case "fatal":
                    return Logger.LogLevel.Fatal;
                default:
                    UnityEngine.Debug.LogWarning($"Invalid log level '{level}' for sentry. will assume Error as minimum level for events.");
                    return Logger.LogLevel.Error;
            }
        }
    }
}
