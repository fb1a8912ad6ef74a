/// <summary>
/// A player of the matched lobby: the backend id as a decimal string, and the nick shown to others.
/// </summary>
public class OnlinePlayer {
	public string playerId;
	public string name;

	public OnlinePlayer(string playerId, string name) {
		this.playerId = playerId;
		this.name = name;
	}
}
