using UnityEngine;

/// <summary>
/// 日志处理
/// </summary>
public class Debuger
{

	/// <summary>
	/// 是否输出日志
	/// </summary>
	/// <value><c>true</c>开启日志输出,<c>false</c>关闭日志输出</value>

	
	public static bool EnableLog = true;

	/// <summary>
	/// Passes a null context, so the console entry links to no object.
	/// </summary>
	public static void Log (object message)
	{
		Log (message, null);
	}

	public static void Log (object message, Object context)
	{
		if (EnableLog) {
			Debug.Log (message, context);
		}
	}

	public static void LogError (object message)
	{
		LogError (message, null);
	}

	/// <summary>
	/// Logs, errors and warnings reach the console only while EnableLog is true; a null context
	/// links the entry to no object.
	/// </summary>
	public static void LogError (object message, Object context)
	{
		if (EnableLog) {
			Debug.LogError (message, context);
		}
	}

	public static void LogWarning (object message)
	{
		LogWarning (message, null);
	}

	public static void LogWarning (object message, Object context)
	{
		if (EnableLog) {
			Debug.LogWarning (message, context);
		}
	}

	public static void Assert (bool condition)
	{
		if (EnableLog) {

		}
	}
}
