namespace Galaxy
{
    /// <summary>
    /// Callbacks handed to the native plugin by the Bind* listeners; the plugin calls them from ProcessData.
    /// </summary>
    public delegate void GalaxyCallback();
    public delegate void GalaxyAuthFailureCallback(User.FailureReason reason);
    public delegate void GalaxyLobbyListCallback(int lobbyCount);
    public delegate void GalaxyLobbyCallback(long lobbyId);
    public delegate void GalaxyMemberCallback(long lobbyId, long memberId);
    public delegate void GalaxyMessageCallback(long lobbyId, long senderId, int messageId, int messageLength);
    public delegate void GalaxyP2PPacketCallback(int msgSize, byte channel);
}
