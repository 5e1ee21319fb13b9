// Replacement for MiniJSON: only its namespace and class are named by the code; nothing of it is called.
namespace MiniJSON
{
	public static class Json
	{
	}
}
