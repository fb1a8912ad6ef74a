using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Galaxy
{
	/// <summary>
	/// Static entry point to the native GalaxyPlugin library. Init or InitLocal extends PATH before
	/// any other native call is made.
	/// </summary>
	public class Api
	{
		private static bool setPluginPath = true;
		/// <summary>
		/// Runs only once per process; the flag is cleared before the work, so later calls return
		/// at once.
		/// </summary>
		private static void UpdatePathForLibs()
		{
			if (!setPluginPath)
				return;
			
			setPluginPath = false;
			String path = System.Environment.GetEnvironmentVariable("PATH", System.EnvironmentVariableTarget.Process);
			// Converts the data path to the platform separator and appends Plugins. For example,
			// "C:/Game/Game_Data" on Windows becomes "C:\Game\Game_Data\Plugins".
			String libPath = Application.dataPath.Replace('/', System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar + "Plugins";
			// Appends the folder only if it is not already present, so repeated initialisation
			// does not grow PATH.
			if (!path.Contains(libPath))
				System.Environment.SetEnvironmentVariable("PATH", path + System.IO.Path.PathSeparator + libPath, System.EnvironmentVariableTarget.Process);
			Debug.Log("PATH: " + System.Environment.GetEnvironmentVariable("PATH", System.EnvironmentVariableTarget.Process));
		}

		public static string GetDebugMsg()
		{
			return Marshal.PtrToStringAnsi(GetDebugMessage());
		}

		/**
	 * Initialize communication with Galaxy Client
	 */
		public static bool Init()
		{
			// PATH is updated before the first call into the plugin.
			UpdatePathForLibs();
			return TWAGInit();
		}
	

		/**
	 * Initialize communication with Galaxy Client
	 * Other peers will use that peer path to communicate with the peer
	 */
		public static bool InitLocal(string galaxyPeerPath)
		{
			UpdatePathForLibs();
			// The path is passed as an unmanaged ANSI copy, freed as soon as the native call returns.
			IntPtr pPath = Marshal.StringToHGlobalAnsi(galaxyPeerPath);
			try
			{
				return TWAGInitLocal(pPath);
			}
			finally
			{
				Marshal.FreeHGlobal(pPath);
			}
		}
	

		/**
	 * Returns the internal debug message :
	 *  - When calling Init, it gives some elements about clients paths
	 *  - When a lobby is requested, it gives the number of lobbies found and the results of the filters
	 */
		[DllImport("GalaxyPlugin")]
		private static extern IntPtr GetDebugMessage();

		/**
	 * Clear the debug message
	 */
		[DllImport("GalaxyPlugin")]
		public static extern void ClearDebugMessage();

		/**
	 * Returns true if there is a debug message
	 */
		[DllImport("GalaxyPlugin")]
		public static extern bool IsDebugMessage();

		[DllImport("GalaxyPlugin")]
		private static extern bool TWAGInit();

		[DllImport("GalaxyPlugin")]
		private static extern bool TWAGInitLocal(IntPtr galaxyPeerPath);

		/**
	 * Dispatch all system callbacks
	 */
		[DllImport("GalaxyPlugin")]
		public static extern void ProcessData();
		

		/**
	 * Shut down Galaxy
	 */
		[DllImport("GalaxyPlugin")]
		public static extern void Shutdown();
	}
	
	/// <summary>
	/// Static wrappers for sign-in and per-user data. The sign-in calls are asynchronous, and their
	/// results arrive through the listeners bound with BindAuthListener.
	/// </summary>
	public class User
	{
		/// Reason for login failure callback failure
		public enum FailureReason
		{
			FAILURE_REASON_UNDEFINED = 0,
			///< unexpected error
			FAILURE_REASON_GALAXY_CLIENT_NOT_AVAILABLE = 1,
			///< /flag GalaxyClient could not be reached or is not running
			FAILURE_REASON_GALAXY_CLIENT_NOT_SIGNED_IN = 2,
			///< GalaxyClient is not signed in
			FAILURE_REASON_CONNECTION_FAILURE = 3,
			///< No route to backend could be found
			FAILURE_REASON_NO_LICENSE = 4,
			///< User does not have a license to access this game
			FAILURE_REASON_INVALID_CREDENTIALS = 5,

		}
		/**
	 * This method allows attaching Auth Listeners
	 */

		[DllImport("GalaxyPlugin")]
		public static extern void BindAuthListener(GalaxyCallback onSucces, GalaxyAuthFailureCallback onFailure,
			GalaxyCallback onLost);

		/**
	 * Attempt to sign in with raw username and password
	 *
	 * This action is performed asynchronously.
	 * You may connect auth listener using @ref BindAuthListener to catch the completion or failure
	 * of this action.
	 *
	 * @param  username
	 * @param  password
	 */
		[DllImport("GalaxyPlugin")]
		private static extern void UserSignIn(IntPtr username, IntPtr password);

		/**
	 * Attempt to sign in to Galaxy using SteamAppTicket
	 *
	 * This action is performed asynchronously.
	 * You may connect auth listener using \c BindAuthListener to catch the completion or failure
	 * of this action.
	 *
	 * @remark Inform Galaxy that the game was started by Steam client
	 * @param steamAppTicket - pointer to memory block with ticket (see Steam API .::. Steam API Calls .::. User)
	 * @param steamAppTicketLength - length of ticket
	 * @param personaName - Current user's Steam user name (see Steam API .::. Steam API Calls .::. User)
	 */
		[DllImport("GalaxyPlugin")]
		private static extern void UserSignInSteam(IntPtr steamAppTicket, int steamAppTicketLength,
			IntPtr personaName);


		/**
	 * Attempt to sign in to Galaxy using logged-in user
	 *
	 * This action is performed asynchronously.
	 * You may connect auth listener using \c BindAuthListener to catch the completion or failure
	 * of this action.
	 *
	 * @remark Inform Galaxy that the game was started by GOG client
	 */
		[DllImport("GalaxyPlugin")]
		private static extern void UserSignInGog();

		/**
	 * Returns true if the user is currently signed in
	 *
	 * Even if Galaxy is unavailable this will return false (signed out)
	 *
	 * @return true if user is signed in
	 */

		[DllImport("GalaxyPlugin")]
		private static extern bool UserSignedIn();
		/**
	 * Retrieves the GalaxyID of the currently signed in user.
	 */
		[DllImport("GalaxyPlugin")]
		private static extern long UserGetGalaxyID();


		[DllImport("GalaxyPlugin")]
		private static extern void UserRequestUserData();
		
		/**
	 * Get a variable registered for the user
	 *
	 * @param  key : variable key
	 * @return     : value of the data
	 */
		
		[DllImport("GalaxyPlugin")]
		private static extern IntPtr UserGetUserData(IntPtr key);

		/**
	 * Set a variable registered for the user
	 *
	 * @param  key       : variable key
	 * @param  value     : value of the data
	 */

		[DllImport("GalaxyPlugin")]
		private static extern void UserSetUserData(IntPtr key, IntPtr value);

		/**
	 * Get the different user data available synchronously in a loop. First use
	 * \c GetUserDataCount to retrieve the number of different data available.
	 *
	 * @return     : number of user data available
	 */
		[DllImport("GalaxyPlugin")]
		private static extern int UserGetUserDataCount();

		/**
	 * Retrieves a specific value out of the user data based upon an index
	 *
	 * @param  index
	 * @param  key
	 * @param  value
	 */
		[DllImport("GalaxyPlugin")]
		private static extern bool UserGetUserDataByIndex(int index, System.Text.StringBuilder key, int keyLength, System.Text.StringBuilder value,
			int valueLength);


		[DllImport("GalaxyPlugin")]
		private static extern void UserDeleteUserData(IntPtr key);

		/// <summary>
		/// Both strings are passed as unmanaged ANSI copies, freed as soon as the native call returns.
		/// Completion is reported through the auth listener, not a return value.
		/// </summary>
		public static void SignIn(string username, string password)
		{
			
			IntPtr pUsername = Marshal.StringToHGlobalAnsi(username);
			IntPtr pPassword = Marshal.StringToHGlobalAnsi(password);
			try
			{
				UserSignIn(pUsername, pPassword);
			}
			finally
			{
				Marshal.FreeHGlobal(pUsername);
				Marshal.FreeHGlobal(pPassword);
			}
		}

		/// <summary>
		/// The ticket bytes are copied into unmanaged memory that is freed as soon as the native
		/// call returns, so the native side must not hold the pointer after that.
		/// </summary>
		public static void SignInSteam(byte[] steamAppTicket, string personaName)
		{
			IntPtr pTicket = Marshal.AllocHGlobal(steamAppTicket.Length);

			// The persona name is allocated outside the try block and freed with the ticket in the
			// finally block.
			IntPtr pPersonaName = Marshal.StringToHGlobalAnsi(personaName);

			try
			{
				Marshal.Copy(steamAppTicket, 0, pTicket, steamAppTicket.Length);

				UserSignInSteam(pTicket, steamAppTicket.Length, pPersonaName);
			}
			finally
			{
				Marshal.FreeHGlobal(pTicket);
				Marshal.FreeHGlobal(pPersonaName);
			}
		}

		/// <summary>
		/// Signs in as the user already logged in to the GOG client; this takes no credentials.
		/// </summary>
		public static void SignIn()
		{
			UserSignInGog();
		}

		public static bool SignedIn()
		{
			return UserSignedIn();
		}
		
		public static long GetGalaxyID()
		{
			return UserGetGalaxyID();
		}

		public static void RequestUserData()
		{
			UserRequestUserData();
		}

		/// <summary>
		/// Reads one stored value synchronously. It passes the key as an unmanaged ANSI copy and
		/// converts the returned native string.
		/// </summary>
		public static string GetUserData(string key)
		{
			IntPtr pKey = Marshal.StringToHGlobalAnsi(key);
			try
			{
				return Marshal.PtrToStringAnsi(UserGetUserData(pKey));
			}
			finally
			{
				Marshal.FreeHGlobal(pKey);
			}
		}

		public static void UserSetUserData(string key, string value)
		{
			IntPtr pKey = Marshal.StringToHGlobalAnsi(key);
			IntPtr pValue = Marshal.StringToHGlobalAnsi(value);
			try
			{
				UserSetUserData(pKey, pValue);
			}
			finally
			{
				Marshal.FreeHGlobal(pKey);
				Marshal.FreeHGlobal(pValue);
			}
		}

		public static int GetUserDataCount()
		{
			return UserGetUserDataCount();
		}

		/// <summary>
		/// Both the key and the value buffers hold 2048 characters, and that same size is passed as
		/// the length limit for each.
		/// </summary>
		public static bool GetUserDataByIndex(int index, ref string key, ref string value)
		{
			const int maxLength = 2048;
			System.Text.StringBuilder pKey = new System.Text.StringBuilder(maxLength);
			System.Text.StringBuilder pValue = new System.Text.StringBuilder(maxLength);
			bool ret = UserGetUserDataByIndex(index, pKey, maxLength, pValue, maxLength);
			// The strings are copied out whatever the native result was, so the caller should
			// check the return value before trusting them.
			key = pKey.ToString();
			value = pValue.ToString();
			return ret;
		}
		

		public static void DeleteUserData(string key)
		{
			IntPtr pKey = Marshal.StringToHGlobalAnsi(key);
			try
			{
				UserDeleteUserData(pKey);
			}
			finally
			{
				Marshal.FreeHGlobal(pKey);
			}
		}
	}
	
	/// <summary>
	/// Friends wrapper; this exposes only the current user's persona name.
	/// </summary>
	public class Friends
	{
		[DllImport("GalaxyPlugin")]
		private static extern IntPtr FriendsGetPersonaName();
		public static string GetPersonaName()
		{
			return Marshal.PtrToStringAnsi(FriendsGetPersonaName());
		}
	}

	/// <summary>
	/// Peer-to-peer packet wrappers. Packet arrival is signalled through the bound networking
	/// listeners, and the data is then read with PeekP2PPacket.
	/// </summary>
	public class Networking
	{

		/**
	 * P2P send types
	 */
		public enum P2PSendType
		{
			UNRELIABLE = 0,
			///< packet is sent unreliably
			RELIABLE = 1,
			///< packet is sent reliably
	
		}
		/**
	 * This method allows attaching P2P networking listener
	 */
		[DllImport("GalaxyPlugin")]
		public static extern void BindNetworkingListener(GalaxyP2PPacketCallback onPacketAvailable);
		[DllImport("GalaxyPlugin")]
		public static extern void BindServerNetworkingListener(GalaxyP2PPacketCallback onPacketAvailable);

		/**
	 *  Sends a P2P packet to the specified user
	 */

		[DllImport("GalaxyPlugin")]
		private static extern bool NetworkingSendP2PPacket(long galaxyId, IntPtr data, int dataLen,P2PSendType sendType, byte channel = 0);

		/**
	 * Check if there is any new P2P packet for this game
	 */
		[DllImport("GalaxyPlugin")]
		private static extern bool NetworkingPeekP2PPacket(IntPtr dest, int destSize, ref int outMsgSize, ref long senderId, byte channel = 0);

		/**
	 * Returns ping to the user in milliseconds
	 */
		[DllImport("GalaxyPlugin")]
		private static extern int NetworkingGetPingWith(long galaxyId);

		/// <summary>
		/// The payload is copied into unmanaged memory sized exactly to data.Length and freed in
		/// the finally block, even if the native send throws.
		/// </summary>
		public static bool SendP2PPacket(long galaxyId, byte[] data,P2PSendType sendType, byte channel = 0)
		{
			IntPtr pData = Marshal.AllocHGlobal(data.Length);
			bool success = false;
			try
			{
				Marshal.Copy(data, 0, pData, data.Length);

				success = NetworkingSendP2PPacket(galaxyId, pData, data.Length, sendType, channel);
			}
			finally
			{
				Marshal.FreeHGlobal(pData);
			}

			return success;
		}
		

		/// <summary>
		/// destSize sets the unmanaged buffer size, so it must be at least the size of the largest
		/// expected packet. The returned array is sized by the length the native side reports, not
		/// by destSize.
		/// </summary>
		public static byte[] PeekP2PPacket(int destSize, ref long senderId, byte channel = 0)

		{
			byte[] data;
			// packetSize starts at 0, so if the native side leaves it unwritten, the result is an
			// empty array.
			int packetSize = 0;
			 IntPtr pData = Marshal.AllocHGlobal(destSize);
			try
			{
				NetworkingPeekP2PPacket(pData, destSize, ref packetSize, ref senderId, channel);
				
				data = new byte[packetSize];
				// Copies only packetSize bytes. For example, with destSize 1024 and a 40-byte
				// packet, the result holds 40 bytes.
				Marshal.Copy(pData, data, 0, packetSize);
			}
			finally
			{
				Marshal.FreeHGlobal(pData);
			}
			return data;
		}
		 
		public static int GetPingWith(long galaxyId)
		{
			return NetworkingGetPingWith(galaxyId);
		}

	}
	
		/// <summary>
		/// Lobby wrappers covering listing, joining, creating, shared data, per-member data,
		/// ownership and messages. Most requests are asynchronous, and their results arrive through
		/// the bound listeners.
		/// </summary>
		public class Matchmaking
	{
		/**
	 * This method allows attaching Lobby List Listeners
	 */
		[DllImport("GalaxyPlugin")]
		public static extern void BindLobbyListListener(GalaxyLobbyListCallback onSucces,GalaxyCallback onNone, GalaxyCallback onFailure);

		/**
	 * This method allows attaching a Lobby State Listener
	 */

		[DllImport("GalaxyPlugin")]
		public static extern void BindLobbyMemberStateListener(GalaxyMemberCallback onJoin, GalaxyMemberCallback onLeft);
		/**
	 * This method allows attaching a Lobby Entered Listener
	 */
		[DllImport("GalaxyPlugin")]
		public static extern void BindLobbyEnteredListener(GalaxyLobbyCallback onSucces,GalaxyLobbyCallback onLobbyIsFull, GalaxyLobbyCallback onFailure);

		/**
	 * This method allows attaching a Lobby Left Listener
	 */
		[DllImport("GalaxyPlugin")]
		public static extern void BindLobbyLeftListener(GalaxyLobbyCallback onLeft);

		/**
	 * This method allows attaching a Lobby Created Listener
	 */
		[DllImport("GalaxyPlugin")]
		public static extern void BindLobbyCreatedListener(GalaxyLobbyCallback onSucces, GalaxyLobbyCallback onFailure);

		/**
	 * This method allows attaching a Lobby Message Listener
	 */
		[DllImport("GalaxyPlugin")]
		public static extern void BindLobbyMessageListener(GalaxyMessageCallback onLobbyMessageReceived);

		/**
	 * This method allows attaching a Lobby Data Listener
	 */
		[DllImport("GalaxyPlugin")]
		public static extern void BindLobbyDataListener(GalaxyMemberCallback onLobbyMemberDataChanged, GalaxyLobbyCallback onLobbDataChanged);
		[DllImport("GalaxyPlugin")]
		public static extern void BindLobbyOwnerChangeListener(GalaxyMemberCallback onLobbyOwnerChanged,GalaxyLobbyCallback onBecomeLobbyOwner);

		[DllImport("GalaxyPlugin")]
		private static extern void MatchmakingAddRequestLobbyListStringFilter(IntPtr keyToMatch, IntPtr valueToMatch);

		/**
	 * Retrieve the number of best existing lobby.
	 *
	 * When the lobbies are retrieved, the listener will be called and the data is ready to use in callback methods
	 */
		[DllImport("GalaxyPlugin")]
		private static extern void MatchmakingRequestLobbyList();

		/**
		 * Retrieve a galaxy id for a lobby based on its index
		 * @param  index : Index of the list
		 *
		 * @return : the galaxy ID of the lobby
		 */
		[DllImport("GalaxyPlugin")]
		private static extern long MatchmakingGetLobbyByIndex(int index);

		/**
	 * Join a galaxy lobby
	 *
	 * @param  lobbyId : the galaxy ID of the lobby
	 */
		[DllImport("GalaxyPlugin")]
		private static extern void MatchmakingJoinLobby(long lobbyId);

		/**
	 * Create a galaxy lobby
	 *
	 * @param  maxMembers : max number of members in this lobby
	 */
		[DllImport("GalaxyPlugin")]
		private static extern void MatchmakingCreateLobby(int maxMembers);

		/**
	 * Leave a galaxy lobby
	 *
	 * @param  lobbyId : the galaxy ID of the lobby
	 */
		[DllImport("GalaxyPlugin")]
		private static extern void MatchmakingLeaveLobby(long lobbyId);

		/**
	 * Retrieves the total number of clients allowed in this lobby
	 *
	 * @param  lobbyId : the galaxy ID of the lobby
	 * @return         : the limit of members in this lobby
	 */
		[DllImport("GalaxyPlugin")]
		private static extern int MatchmakingGetMaxNumLobbyMembers(long lobbyId);

		/**
	 * Returns the number of clients that are currently users of this lobby
	 *
	 * @param  lobbyId : the galaxy ID of the lobby
	 * @return         : the number of users of this lobby
	 */
		[DllImport("GalaxyPlugin")]
		private static extern int MatchmakingGetNumLobbyMembers(long lobbyId);

		/**
	 * Retrieves a specific member galaxy ID using an index
	 *
	 * @param  lobbyId : the galaxy ID of the lobby
	 * @param  index
	 */
		[DllImport("GalaxyPlugin")]
		private static extern long MatchmakingGetLobbyMemberByIndex(long lobbyId, int index);

		/**
	 * Retrieves lobby data from the galaxy servers
	 *
	 * The user may be a member of any lobby or none at all
	 *
	 * @param  lobbyId : the galaxy ID of the lobby
	 */
		[DllImport("GalaxyPlugin")]
		private static extern bool MatchmakingRequestLobbyData(long lobbyId);

		//@name: Galaxy lobbies data (Shared by all members of a lobby)

		/**
	 * Get a lobby data synchronously
	 *
	 * @param  lobbyId : the galaxy ID of the lobby
	 * @param  key     : key of the data
	 * @return         : value of the data
	 */

		[DllImport("GalaxyPlugin")]
		private static extern IntPtr MatchmakingGetLobbyData(long lobbyId, IntPtr key);

		/**
	 * Set a lobby data
	 *
	 * @param  lobbyId : the galaxy ID of the lobby
	 * @param  key     : key of the data
	 * @param  value   : value of the data
	 * @return         : true if successful
	 */
		[DllImport("GalaxyPlugin")]
		private static extern bool MatchmakingSetLobbyData(long lobbyId, IntPtr key, IntPtr value);

		/**
	 * Get a lobby data synchronously in a loop. First use \c GetLobbyDataCount
	 * Tro retrieve the number of different data available in this lobby.
	 *
	 * @param  lobbyId : the galaxy ID of the lobby
	 * @return         : number of data available
	 */

		[DllImport("GalaxyPlugin")]
		private static extern int MatchmakingGetLobbyDataCount(long lobbyId);

		/**
	 * Retrieves a specific value out of a Galaxy lobby data based upon an index
	 *
	 * @param  lobbyId : the galaxy ID of the lobby
	 * @param  index
	 * @param  key
	 * @param  value
	 */

		[DllImport("GalaxyPlugin")]
		private static extern bool MatchmakingGetLobbyDataByIndex(long lobbyId, int index, System.Text.StringBuilder key, int keyLength,
			System.Text.StringBuilder value, int valueLength);

		/**
	 * Remove a lobby data. The user must be the owner of this lobby
	 *
	 * @param  lobbyId : the galaxy ID of the lobby
	 * @param  key     : key of the data
	 * @return         : true if the data was deleted successfully.
	 */

		[DllImport("GalaxyPlugin")]
		private static extern bool MatchmakingDeleteLobbyData(long lobbyId, IntPtr key);

		//@name: Galaxy lobbies member data (Specific to one member of lobby)

		/**
	 * Get a lobby member's data synchronously
	 *
	 * @param  lobbyId  : the galaxy ID of the lobby
	 * @param  memberId : the galaxy ID of the member of this lobby
	 * @param  key      : key of the data of the specific user of a lobby
	 * @return          : value of the data
	 */
		[DllImport("GalaxyPlugin")]
		private static extern IntPtr MatchmakingGetLobbyMemberData(long lobbyId, long memberId, IntPtr key);

		/**
	 * Set a lobby member's data
	 *
	 * @param  lobbyId  : the galaxy ID of the lobby
	 * @param  key      : key of the data of the specific user of a lobby
	 * @param  value    : value of the data
	 */
		[DllImport("GalaxyPlugin")]
		private static extern void MatchmakingSetLobbyMemberData(long lobbyId, IntPtr key, IntPtr value);

		/**
	 * Get a lobby member's data synchronously in a loop. First use @ref GetLobbyMemberDataCount
	 * Tro retrieve the number of different data available for a member of this lobby.
	 *
	 * @param  lobbyId  : the galaxy ID of the lobby
	 * @param  memberId : the galaxy ID of the member of this lobby
	 * @return          : number of user data available
	 */
		[DllImport("GalaxyPlugin")]
		private static extern int MatchmakingGetLobbyMemberDataCount(long lobbyId, long memberId);

		/**
	 * Retrieves a specific value out of a Galaxy lobby data based upon an index
	 *
	 * @param  lobbyId  : the galaxy ID of the lobby
	 * @param  memberId : the galaxy ID of the member of this lobby
	 * @param  index
	 * @param  key
	 * @param  value
	 */
		[DllImport("GalaxyPlugin")]
		private static extern bool MatchmakingGetLobbyMemberDataByIndex(long lobbyId, long memberId, int index,
			System.Text.StringBuilder key, int keyLength, System.Text.StringBuilder value, int valueLength);

		/**
	 * Remove a lobby member's data. This will work if you remove your own data, otherwise the user must be
	 * the owner of this lobby
	 *
	 * @param  lobbyId : the galaxy ID of the lobby
	 * @param  key     : key of the data
	 */
		[DllImport("GalaxyPlugin")]
		private static extern void MatchmakingDeleteLobbyMemberData(long lobbyId, IntPtr key);

		//@name: Galaxy lobbies messages

		/**
	 * Send a message to a Galaxy lobby
	 *
	 * @param  lobbyId   : the galaxy ID of the lobby
	 * @param  msg       : a pointer to binary data
	 * @param  msgLength : max data that can be retrieved
	 * @return           : true if the data was sent successfully.
	 */
		[DllImport("GalaxyPlugin")]
		private static extern bool MatchmakingSendLobbyMessage(long lobbyId, IntPtr msg, int msgLength);

		/**
	 * Retrieve a message sent by a user of this lobby
	 *
	 * @param  lobbyId   : the galaxy ID of the lobby
	 * @param  messageId : the ID of a message sent by a user of this lobby
	 * @param  senderId  : the galaxy ID of the user who sent this message
	 * @param  msg       : a pointer to binary data
	 * @param  msgLength : max data that can be retrieved
	 * @return           : the length of the message retrieved
	 */
		[DllImport("GalaxyPlugin")]
		private static extern int MatchmakingGetLobbyMessage(long lobbyId, int messageId, ref long senderId, IntPtr msg, int msgLength);


		/**
	 * Retrieves the galaxy ID of the current lobby owner
	 *
	 * @param  lobbyId : the galaxy ID of the lobby
	 * @return         : the galaxy ID of the lobby owner
	 */
		[DllImport("GalaxyPlugin")]
		private static extern long MatchmakingGetLobbyOwner(long lobbyId);


		/// <summary>
		/// Filters are added before RequestLobbyList. Both strings are passed as unmanaged ANSI
		/// copies, freed as soon as the native call returns.
		/// </summary>
		public static void AddRequestLobbyListStringFilter(string keyToMatch, string valueToMatch)
		{
			IntPtr pKeyToMatch = Marshal.StringToHGlobalAnsi(keyToMatch);
			IntPtr pValueToMatch = Marshal.StringToHGlobalAnsi(valueToMatch);
			try
			{
				MatchmakingAddRequestLobbyListStringFilter(pKeyToMatch, pValueToMatch);
			}
			finally
			{
				Marshal.FreeHGlobal(pKeyToMatch);
				Marshal.FreeHGlobal(pValueToMatch);
			}
		}

		public static void RequestLobbyList()
		{
			MatchmakingRequestLobbyList();
		}

		/// <summary>
		/// Valid only after the lobby list listener reports success; the index ranges over the
		/// lobbies returned by the last request.
		/// </summary>
		public static long GetLobbyByIndex(int index)
		{
			return MatchmakingGetLobbyByIndex(index);
		}


		public static void JoinLobby(long lobbyId)
		{
			MatchmakingJoinLobby(lobbyId);
		}


		/// <summary>
		/// maxMember becomes the lobby's member limit, which GetMaxNumLobbyMembers reads back
		/// later. The outcome arrives through the lobby-created listener.
		/// </summary>
		public static void CreateLobby(int maxMember)
		{
			
			MatchmakingCreateLobby(maxMember);
		}

		public static void LeaveLobby(long lobbyId)
		{
			// Each leave is logged as a warning, so it appears yellow in the overlay.
			Debug.LogWarning("Galaxy.Matchmaking.LeaveLobby: " + lobbyId);
			MatchmakingLeaveLobby(lobbyId);
		}

		public static int GetMaxNumLobbyMembers(long lobbyId)
		{
			return MatchmakingGetMaxNumLobbyMembers(lobbyId);
		}

		public static int GetNumLobbyMembers(long lobbyId)
		{
			return MatchmakingGetNumLobbyMembers(lobbyId);
		}

		/// <summary>
		/// The index ranges from 0 to GetNumLobbyMembers minus 1 for the same lobby.
		/// </summary>
		public static long GetLobbyMemberByIndex(long lobbyId, int index)
		{
			return MatchmakingGetLobbyMemberByIndex(lobbyId, index);
		}

		public static bool RequestLobbyData(long lobbyId)
		{
			return MatchmakingRequestLobbyData(lobbyId);
		}



		/// <summary>
		/// Reads shared lobby data synchronously; the key is passed as an unmanaged ANSI copy.
		/// </summary>
		public static string GetLobbyData(long lobbyId, string key)
		{
			IntPtr pkey = Marshal.StringToHGlobalAnsi(key);
			try
			{
				return Marshal.PtrToStringAnsi(MatchmakingGetLobbyData(lobbyId, pkey));
			}
			finally
			{
				Marshal.FreeHGlobal(pkey);
			}
		}

		public static bool SetLobbyData(long lobbyId, string key, string value)
		{
			// The key and value are logged to the overlay before every set.
			Util.Debug.Log("Galaxy.Matchmaking.SetLobbyData key: " + key + " value:" + value);
			IntPtr pKey = Marshal.StringToHGlobalAnsi(key);
			IntPtr pValue = Marshal.StringToHGlobalAnsi(value);
			try
			{
				return MatchmakingSetLobbyData(lobbyId, pKey, pValue);
			}
			finally
			{
				Marshal.FreeHGlobal(pKey);
				Marshal.FreeHGlobal(pValue);
			}
		}

		public static int GetLobbyDataCount(long lobbyId)
		{
			return MatchmakingGetLobbyDataCount(lobbyId);
		}

		/// <summary>
		/// Both the key and the value buffers hold 2048 characters, and that size is passed as the
		/// length limit for each. The strings are copied out whatever the native result was.
		/// </summary>
		public static bool GetLobbyDataByIndex(long lobbyId, int index, ref string key, ref string value)
		{
			const int maxLength = 2048;
			System.Text.StringBuilder pKey = new System.Text.StringBuilder(maxLength);
			System.Text.StringBuilder pValue = new System.Text.StringBuilder(maxLength);
			bool ret = MatchmakingGetLobbyDataByIndex(lobbyId, index, pKey, maxLength, pValue, maxLength);
			key = pKey.ToString();
			value = pValue.ToString();
			return ret;
		}

		public static bool DeleteLobbyData(long lobbyId, string key)
		{
			IntPtr pkey = Marshal.StringToHGlobalAnsi(key);
			try
			{
				return MatchmakingDeleteLobbyData(lobbyId, pkey);
			}
			finally
			{
				Marshal.FreeHGlobal(pkey);
			}
		}

		/// <summary>
		/// Reads one member's data without requiring that member to be the caller.
		/// </summary>
		public static string GetLobbyMemberData(long lobbyId, long memberId, string key)
		{
			IntPtr pkey = Marshal.StringToHGlobalAnsi(key);
			try
			{
				return Marshal.PtrToStringAnsi(MatchmakingGetLobbyMemberData(lobbyId, memberId, pkey));
			}
			finally
			{
				Marshal.FreeHGlobal(pkey);
			}
		}

		/// <summary>
		/// No member ID is taken, so this always sets the calling user's own data in the lobby.
		/// </summary>
		public static void SetLobbyMemberData(long lobbyId, string key, string value)
		{
			IntPtr pKey = Marshal.StringToHGlobalAnsi(key);
			IntPtr pValue = Marshal.StringToHGlobalAnsi(value);
			try
			{
				MatchmakingSetLobbyMemberData(lobbyId, pKey, pValue);
			}
			finally
			{
				Marshal.FreeHGlobal(pKey);
				Marshal.FreeHGlobal(pValue);
			}
		}

		public static int GetLobbyMemberDataCount(long lobbyId, long memberId)
		{
			return MatchmakingGetLobbyMemberDataCount(lobbyId, memberId);
		}

		/// <summary>
		/// Uses the same 2048-character limit for both the key and the value as the shared-data
		/// version.
		/// </summary>
		public static bool GetLobbyMemberDataByIndex(long lobbyId, long memberId, int index, ref string key, ref string value)
		{
			const int maxLength = 2048;
			System.Text.StringBuilder pKey = new System.Text.StringBuilder(maxLength);
			System.Text.StringBuilder pValue = new System.Text.StringBuilder(maxLength);
			bool ret = MatchmakingGetLobbyMemberDataByIndex(lobbyId, memberId, index, pKey, maxLength, pValue, maxLength);
			key = pKey.ToString();
			value = pValue.ToString();
			return ret;
		}

		/// <summary>
		/// No member ID is taken, so this removes the calling user's own member data.
		/// </summary>
		public static void DeleteLobbyMemberData(long lobbyId, string key)
		{
			IntPtr pkey = Marshal.StringToHGlobalAnsi(key);
			try
			{
				MatchmakingDeleteLobbyMemberData(lobbyId, pkey);
			}
			finally
			{
				Marshal.FreeHGlobal(pkey);
			}
		}

		public static long GetLobbyOwner(long lobbyId)
		{
			return MatchmakingGetLobbyOwner(lobbyId);
		}

		/// <summary>
		/// The message bytes are copied into unmanaged memory sized to data.Length and freed in the
		/// finally block.
		/// </summary>
		public static bool SendLobbyMessage(long lobbyId, byte[] data)
		{
			IntPtr pData = Marshal.AllocHGlobal(data.Length);
			bool success = false;
			try
			{
				Marshal.Copy(data, 0, pData, data.Length);

				success = MatchmakingSendLobbyMessage(lobbyId, pData, data.Length);
			}
			finally
			{
				Marshal.FreeHGlobal(pData);
			}

			return success;
		}

		/// <summary>
		/// msgLength sizes the unmanaged buffer and is the most that can be read. The result is
		/// trimmed to the length the native call returns. For example, with msgLength 512 and a
		/// 100-byte message, the result holds 100 bytes.
		/// </summary>
		public static byte[] GetLobbyMessage(long lobbyId, int messageId, ref long senderId, int msgLength)
		{
			byte[] data;
			IntPtr pData = Marshal.AllocHGlobal(msgLength);
			try
			{
				int sizeRead = MatchmakingGetLobbyMessage(lobbyId, messageId, ref senderId, pData, msgLength);

				data = new byte[sizeRead];
				Marshal.Copy(pData, data, 0, sizeRead);
			}
			finally
			{
				Marshal.FreeHGlobal(pData);
			}

			return data;
		}
	}
}
