/// <summary>
/// Pairs a Platform with a Node, both set by the constructor.
/// </summary>
public class OccupiedPlatform {
	public OccupiedPlatform(Platform p, Node n){
		platform=p;
		node=n;
	}
	
	public Platform platform;
	public Node node;
}
