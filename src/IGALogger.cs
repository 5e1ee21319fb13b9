/// <summary>
/// A logger contract for plain messages and for request start, success and failure.
/// </summary>
interface IGALogger {
	void log(string data);
	void logStartRequest(string url);
	void logSuccessfulRequest(string url);
	void logFailedRequest(string url, string error);
}
