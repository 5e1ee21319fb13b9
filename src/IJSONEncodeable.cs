/// <summary>
/// A type that can write itself out as a JSON string.
/// </summary>
public interface IJSONEncodeable {
	string ToJSON();
}
