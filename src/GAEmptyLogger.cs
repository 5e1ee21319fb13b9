/// <summary>
/// Implements IGALogger with methods that discard every message and request report.
/// </summary>
public class GAEmptyLogger : IGALogger 
{
	public GAEmptyLogger() {}
	
	public void log(string data) {}
	public void logStartRequest(string url) {}
	public void logSuccessfulRequest(string url) {}
	public void logFailedRequest(string url, string error) {}
}
