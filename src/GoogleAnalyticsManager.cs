using VelraVel.Common.Runtime.Utils;

/// <summary>
/// Hands each hit to the Google Analytics plugin.
/// </summary>
public class GoogleAnalyticsManager : SingletonMonoBehaviour<GoogleAnalyticsManager>
{
	public void LogEvent(EventHitBuilder builder)
	{
		GoogleAnalyticsV4.instance.LogEvent(builder);
	}
}
