using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Logging by channel (MyGameMgr.LOG_DATA, LOG_COMBAT, ...). A message is printed when console
/// logging is on and its level is at least the channel's level (DEFAULT unless set).
/// </summary>
public class LogMgr {

	public enum LogLevel {
		DEBUG,
		DEFAULT,
		RELEASE,
		CRITICAL_ERROR
	}

	public static bool enableLogToConsole = false;

	protected static Dictionary<string, LogLevel> dictLogLevel = new Dictionary<string, LogLevel>();

	public static void setLogLevel(string channel, LogLevel level) {
		dictLogLevel[channel] = level;
	}

	public static void log(string channel, string msg) {
		log(LogLevel.DEFAULT, channel, msg);
	}

	public static void log(LogLevel level, string channel, string msg) {
		LogLevel channelLevel;
		if (!dictLogLevel.TryGetValue(channel, out channelLevel)) {
			channelLevel = LogLevel.DEFAULT;
		}
		if (level < channelLevel) {
			return;
		}
		// Critical errors are reported even with console logging off.
		if (level == LogLevel.CRITICAL_ERROR) {
			Debug.LogError("[" + channel + "] " + msg);
		}
		else if (enableLogToConsole) {
			Debug.Log("[" + channel + "] " + msg);
		}
	}
}
