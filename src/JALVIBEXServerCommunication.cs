/*
 * Builds pipe-delimited text requests for a game server and sends each one over a new TCP
 * connection, either through a chain of Begin/End callbacks that post the outcome to
 * ServerResponseQueue, or through a blocking write-then-read that hands back a parsed result.
 * Every request builder starts from currUserHeader, so Initialise, UserCreateAsync, UserLoginAsync
 * or one of the blocking sign-in methods has to run first to fill the static user fields. Both
 * paths share the cached ipAddress, the usingEncryption flag and encryptionKey. Both paths treat a
 * response as finished only when a read returns zero bytes, which happens once the peer shuts down
 * the connection. Each response is then decrypted if encryption is on, and IsResultOk sorts it
 * into success or failure, storing error fields in static members that callers read afterwards.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;

using UnityEngine;
using JALVIBEXCoreLib;

/// <summary>
/// All state and members are static, so a process has one current user, one header and one cached
/// server address shared by every caller and every callback thread.
/// </summary>
public class JALVIBEXServerCommunication
{
    private static string currUser;
    private static string currPass;
    /// <summary>
    /// Built once by Initialise or the blocking sign-in methods and reused verbatim, so the session
    /// code embedded in it keeps the time from when it was built, not from when a request is sent.
    /// </summary>
    private static string currUserHeader;

    /// <summary>
    /// Max is the only member, so its integer value is 0, which makes it index the first entry of
    /// leaderboardIdStrings.
    /// </summary>
    public enum LeaderboardId
    {
		Max
    }

	/// <summary>
	/// Gates only the progress logs of the async path; error logs and the "Response received!" log
	/// are written whether or not this is set.
	/// </summary>
	public static bool debugLog = true;

    private static string myServerName = "game-server.example";
    /// <summary>
    /// Public and read each time a socket is opened, so a new value takes effect on the next
    /// request, unlike the server address, which is cached in ipAddress after its first lookup.
    /// </summary>
    public static int myPort = 54321;

    /// <summary>
    /// Inserted into every header right after "FB"; because it begins and ends with a pipe, it adds
    /// its own fields to the header instead of extending the neighbouring ones.
    /// </summary>
    private static string appStringId = "|0.1|SC|";

    /// <summary>
    /// Chooses both how the outgoing request is turned into bytes and whether the received bytes
    /// are decrypted, so it has to agree with what the server expects in both directions.
    /// </summary>
    public static bool usingEncryption = true;

    /// <summary>
    /// Passed to every RC2EncryptDecrypt constructed in this class, for both encryption and
    /// decryption.
    /// </summary>
    private static string encryptionKey
    {
        get
        {
            return "ENCRYPTION_KEY_PLACEHOLDER";
        }
    }

    /// <summary>
    /// Indexed by the integer value of LeaderboardId, so its order must follow the enum's order; an
    /// id with no entry at its index throws IndexOutOfRangeException in GetStringFromLeaderboardId.
    /// </summary>
    private static string[] leaderboardIdStrings = new string[] {
        "-"
    };


    /// <summary>
    /// Returns a new, empty array on each call, so a loop over it runs zero times.
    /// </summary>
    public static LeaderboardId[] AllLeaderboards
    {
		get
		{
			return new LeaderboardId[] {
				
			};
		}
    }

    /// <summary>
    /// Overwrites all three user fields together; UserCreateAsync and UserLoginAsync call this
    /// before building their messages so the header carries the new credentials.
    /// </summary>
    public static void Initialise( string a_UserID, string a_Password )
    {
        currUser = a_UserID;
        currPass = a_Password;
        currUserHeader = CreateHeader( a_UserID, a_Password );
    }

    /// <summary>
    /// For user "bob" and password "pw" the result is "H|bob|pw|" + device id + "|WEB|1.0|FB" +
    /// appStringId + "bob" + time + "|"; the trailing pipe lets callers append a command code
    /// directly.
    /// </summary>
    public static string CreateHeader( string a_UserID, string a_Password )
    {
        return "H|" + a_UserID + "|" + a_Password + "|" + SystemInfo.deviceUniqueIdentifier + "|WEB|1.0|FB" + appStringId + GetSessionCode( a_UserID ) + "|";
    }

    /// <summary>
    /// Sets the fields to empty strings, so requests built afterwards still send, but the command
    /// code comes right at the start with no header fields ahead of it.
    /// </summary>
    public static void Logout()
    {
        currUser = string.Empty;
        currPass = string.Empty;
        currUserHeader = string.Empty;
    }

    /// <summary>
    /// Appends the current local time as an OLE Automation date, a double counting days with the
    /// time as its fraction; the number is formatted with the current culture, so the decimal
    /// separator can vary by device locale.
    /// </summary>
    private static string GetSessionCode( string userId )
    {
        return userId + DateTime.Now.ToOADate();
    }

    /// <summary>
    /// Casts the enum to an array index; LeaderboardId.Max is 0 and so returns the first entry.
    /// </summary>
    public static string GetStringFromLeaderboardId( LeaderboardId id )
    {
        return leaderboardIdStrings[(int)id];
    }

    /// <summary>
    /// Linear scan where the first equal entry wins; when nothing matches it returns Max, which has
    /// the same value 0 as a match on the first entry.
    /// </summary>
    public static LeaderboardId GetLeaderboardIdFromString( string idString )
    {
        for( int i = 0; i < leaderboardIdStrings.Length; i++ )
        {
            if( idString == leaderboardIdStrings[i] )
            {
                return (LeaderboardId)i;
            }
        }

        return LeaderboardId.Max;
    }

    /// <summary>
    /// Clears eMessage first so a success never leaves an older error message behind; a null result
    /// throws NullReferenceException on the length check.
    /// </summary>
    private static bool IsResultOk( string result )
    {
        eMessage = string.Empty;
        // Anything shorter than four characters is rejected as malformed before any index is read.
        if( result.Length < 4 )
        {
            Debug.LogError("Invalid server result!!! Result = [" + result + "]");
            return false;
        }
        else if( result[2] == 'G' )
        {
            return true;
        }
        else
        {
            // Fields 2, 3 and 4 of a failure reply become the result code, error code and message;
            // with fewer than five fields eResultCode and eErrorCode keep the values from an
            // earlier call and eMessage stays empty.
            string[] split = result.Split( new char[] { '|' } );
            if( split.Length >= 5 )
            {
                eResultCode = split[2];
                eErrorCode = split[3];
                eMessage = split[4];
                Debug.Log(eResultCode + " - " + eErrorCode + ": " + eMessage);
            }

            return false;
        }
    }

    /// <summary>
    /// Written by IsResultOk and read by callers just after it returns false; as static fields they
    /// are overwritten by whichever response is checked next.
    /// </summary>
    private static string eResultCode;
    private static string eErrorCode;
    private static string eMessage;

    /// <summary>
    /// Holds the first address from the first DNS lookup that returned any; no member shown here
    /// resets it, so later requests skip DNS.
    /// </summary>
    private static IPAddress ipAddress;

    /// <summary>
    /// Resolves only when no address is cached; the socket is IPv4 TCP, and a DNS or connect
    /// failure throws from GetHostAddresses or Connect, and neither this method nor its caller
    /// catches it.
    /// </summary>
    private static Socket ConnectSocketBlocking( string server, int port )
    {
        if( ipAddress == null )
        {
            IPAddress[] IPs = Dns.GetHostAddresses(server);
            if( IPs != null && IPs.Length > 0 )
            {
                ipAddress = IPs[0];
            }
            else
            {
                Debug.LogError("No IPs retrieved.");
                return null;
            }
        }

        Socket s = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );
        s.Connect( new IPEndPoint( ipAddress, port ) );
        return s;
    }

    /// <summary>
    /// Performs one full exchange on the calling thread: encode, connect, write, read until end of
    /// stream, then decode. It returns "Connection failed" only when DNS gave no addresses; in that
    /// case IsResultOk sees 'n' at index 2, fails it, and finds a single field, so eMessage stays
    /// empty.
    /// </summary>
    private static string SocketSendReceiveBlocking( string request )
    {
        byte[] bytesToSend;
        // Each read fills at most these 1024 bytes; longer responses arrive over several loop
        // passes.
        byte[] buffer = new byte[1024];
        if( usingEncryption )
        {
            RC2EncryptDecrypt rc2EncryptDecrypt = new RC2EncryptDecrypt( encryptionKey );
            bytesToSend = rc2EncryptDecrypt.encrypt( request );
        }
        else
        { 
            bytesToSend = Encoding.ASCII.GetBytes( request );
        }

        Socket sck = ConnectSocketBlocking(myServerName, myPort);
        if( sck == null )
        {
            return "Connection failed";
        }

        // The true argument makes the stream own the socket, so closing the stream also closes the
        // socket.
        Stream stream = new NetworkStream(sck, true);
        // Five-second limits; a read that times out raises IOException, which the loop below turns
        // into the end of the response.
        stream.WriteTimeout = 5000;
        stream.ReadTimeout = 5000;
        try
        {
            stream.Write( bytesToSend, 0, bytesToSend.Length );
        }
        catch( IOException ioExcep )
        {
            Debug.Log(ioExcep.Message);
        }

        int dataReceived = 0;

        string allData = string.Empty;

        List<byte> allBytes = new List<byte>();

        // Loops until Read returns 0, which only happens at end of stream or after an IOException,
        // so the response ends when the server closes the connection.
        do
        {
            try
            {
                dataReceived = stream.Read( buffer, 0, buffer.Length );
            }
            catch( IOException ioExcep )
            {
                Debug.Log(ioExcep.Message);
                dataReceived = 0;
                buffer = new byte[1024];
            }

            // ASCII decoding turns bytes above 127 into '?', which is why the raw bytes are also
            // kept for decryption.
            allData += Encoding.ASCII.GetString(buffer, 0, dataReceived);

            for( int i = 0; i < dataReceived; i++ )
            {
                allBytes.Add(buffer[i]);
            }
            
        }while( dataReceived > 0 );

        stream.Close();

        // With encryption on, the result comes from the raw bytes and the ASCII string is
        // discarded.
        if( usingEncryption )
        {
            string allOutput = allData;
            RC2EncryptDecrypt rc2EncryptDecrypt = new RC2EncryptDecrypt(encryptionKey);
            byte[] decrypted = rc2EncryptDecrypt.decrypt(allBytes.ToArray());
            allOutput = rc2EncryptDecrypt.convertToString( decrypted );

            return allOutput;
        }

        return allData;
    }


    /// <summary>
    /// Packs the request string, its message type and the caller's data into a new
    /// ServerStateObject so the callbacks and the queue consumer can match the response to its
    /// request. The object is returned right away, before any network work finishes. The request is
    /// encrypted even when usingEncryption is off, though those bytes are only used when it is on.
    /// </summary>
    private static ServerStateObject SocketSendReceiveAsync(string request, ServerMessageType messageType, object requestData = null )
    {
        RC2EncryptDecrypt rc2EncryptDecrypt = new RC2EncryptDecrypt( encryptionKey );
        byte[] tempEncryptedBytes = rc2EncryptDecrypt.encrypt( request );

        if( debugLog )
        {
            Debug.Log("[" + messageType.ToString() + "] - Sending message to server.\n\n Using Encryption = [" + usingEncryption + "].");
        }

        ServerStateObject state = new ServerStateObject();
        if( usingEncryption )
        {
            state.m_BytesToSend = tempEncryptedBytes;
        }
        else
        {
            state.m_BytesToSend = Encoding.ASCII.GetBytes( request );
        }

        state.MessageType = messageType;
        state.RequestString = request;
        state.RequestData = requestData;
        
        return SocketSendReceiveAsync( state );
    }

	/// <summary>
	/// Starts the callback chain: a DNS lookup when no address is cached yet, otherwise a direct
	/// connect; either way it returns the same object it was given.
	/// </summary>
	private static ServerStateObject SocketSendReceiveAsync( ServerStateObject sso )
    {
        if( debugLog )
        {
            Debug.Log("[" + sso.MessageType + "] - Preparing IP Address to send to...");
        }

        if( ipAddress == null )
        {
            Dns.BeginGetHostAddresses( myServerName, new AsyncCallback( ServerIPReceived ), sso );
        }
        else
        {
            StartSocketConnection( sso, ipAddress );
        }

		return sso;
    }

    /// <summary>
    /// Runs on a callback thread. A lookup exception is logged and leaves IPs null, which then
    /// falls into the error branch, so the queue gets exactly one error entry with an empty
    /// response.
    /// </summary>
    private static void ServerIPReceived( IAsyncResult result )
    {
        ServerStateObject state = (ServerStateObject)result.AsyncState;
        IPAddress[] IPs = null;
        try
        {
            IPs = Dns.EndGetHostAddresses( result );
        }
        catch( Exception excep )
        {
            Debug.LogError( excep.Message );
        }

        if( IPs != null && IPs.Length > 0 )
        {
            // Caching here means later async and blocking requests skip DNS.
            ipAddress = IPs[0];
            StartSocketConnection( state, ipAddress );
        }
        else
        {
            ServerResponseQueue.AddNewServerResponseError( state, string.Empty, "No IPs retrieved." );
            Debug.LogError("No IPs retrieved.");
        }
    }

    /// <summary>
    /// Stores the socket on the state object so SocketConnected can finish the connect and, on
    /// failure, close it; the port is read at this moment.
    /// </summary>
    private static void StartSocketConnection( ServerStateObject sso, IPAddress address )
    {
        if( debugLog )
        {
            Debug.Log("[" + sso.MessageType + "] - IP Address [" + address + "] retrieved. Connecting socket to server...");
        }

        Socket clientSocket = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );
        sso.m_Socket = clientSocket;
        clientSocket.BeginConnect( new IPEndPoint( address, myPort ), new AsyncCallback( SocketConnected ), sso );
    }

    /// <summary>
    /// EndConnect rethrows any connect failure inside the try, so a refused or unreachable server
    /// ends the chain with one queued error and a closed socket.
    /// </summary>
    private static void SocketConnected( IAsyncResult result )
    {
        ServerStateObject sso = (ServerStateObject)result.AsyncState;
        if( debugLog )
        {
            Debug.Log("[" + sso.MessageType + "] - Socket connected! Sending message to server...");
        }

        try
        {
            sso.m_Socket.EndConnect( result );
            // The stream owns the socket, so every later close goes through m_NetworkStream.
            NetworkStream networkStream = new NetworkStream(sso.m_Socket, true);
            sso.m_NetworkStream = networkStream;
            sso.m_NetworkStream.BeginWrite( sso.m_BytesToSend, 0, sso.m_BytesToSend.Length, new AsyncCallback( SocketMessageSent ), sso);
        }
        catch( Exception excep )
        {
            sso.m_Socket.Close();
            string message = "Error sending data!\n" + excep.Message;
            ServerResponseQueue.AddNewServerResponseError( sso, string.Empty, message);
            Debug.LogError( message );
        }
    }

    /// <summary>
    /// After the write completes, starts the first read of up to 1024 bytes into m_Buffer; a write
    /// failure closes the stream and queues an error instead.
    /// </summary>
    private static void SocketMessageSent( IAsyncResult result )
    {
        ServerStateObject sso = (ServerStateObject)result.AsyncState;
        if( debugLog )
        {
            Debug.Log("[" + sso.MessageType + "] - Message sent! Receiving response from server...");
        }

        try
        {
            sso.m_NetworkStream.EndWrite( result );
            sso.m_NetworkStream.BeginRead( sso.m_Buffer, 0, 1024, new AsyncCallback( SocketMessageReceived ), sso );
        }
        catch( Exception excep )
        {
            sso.m_NetworkStream.Close();
            string message = "Error receiving data!\n" + excep.Message;
            ServerResponseQueue.AddNewServerResponseError( sso, string.Empty, message);
            Debug.LogError( message );
        }
    }

    /// <summary>
    /// Called once per read: each non-empty chunk is added to m_AllBytesReceived and
    /// m_StringBuilder, and another read is started. A zero-byte read means end of stream, and the
    /// whole response is then judged and queued exactly once.
    /// </summary>
    private static void SocketMessageReceived( IAsyncResult result )
    {
        ServerStateObject sso = (ServerStateObject)result.AsyncState;
        int dataReceived = 0;
        try
        {
            // A read failure ends the chain here with a queued error; no partial response is
            // delivered.
            dataReceived = sso.m_NetworkStream.EndRead(result);
        }
        catch( Exception excep )
        {
            sso.m_NetworkStream.Close();
            string message = "Error receiving data!\n" + excep.Message;
            ServerResponseQueue.AddNewServerResponseError( sso, string.Empty, message);
            Debug.LogError( message );
            return;
        }

        if( dataReceived > 0 )
        {
                string newLine = "Bytes received: ";
                for( int i = 0; i < dataReceived; i++ )
                {
                    newLine = newLine + sso.m_Buffer[i] + ", ";
                }

                for( int i = 0; i < dataReceived; i++ )
                {
                    sso.m_AllBytesReceived.Add( sso.m_Buffer[i] );
                }

            // The builder holds one ASCII character per byte, so its length equals the byte count
            // and can stand in for "anything received".
            sso.m_StringBuilder.Append( Encoding.ASCII.GetString(sso.m_Buffer, 0, dataReceived) );
            // Reusing m_Buffer is fine because its contents were copied out above before the next
            // read overwrites it.
            sso.m_NetworkStream.BeginRead(sso.m_Buffer, 0, 1024, new AsyncCallback( SocketMessageReceived ), sso );
        }
        else
        {
            if( sso.m_StringBuilder.Length > 0 )
            {
                Debug.Log("[" + sso.MessageType.ToString() + "] - Response received! Passing on result to game.");

                string responseString = sso.m_StringBuilder.ToString();

                // The decrypted text replaces the ASCII text, because the ASCII version of
                // encrypted bytes is not meaningful.
                if( usingEncryption )
                {
                    RC2EncryptDecrypt rc2EncryptDecrypt = new RC2EncryptDecrypt( encryptionKey );

                    byte[] decrypted = rc2EncryptDecrypt.decrypt( sso.m_AllBytesReceived.ToArray() );
                    responseString = rc2EncryptDecrypt.convertToString( decrypted );

                    string lineOne = string.Empty;
                    for( int i = 0; i < sso.m_AllBytesReceived.Count; i++ )
                    {
                        lineOne = lineOne + "[" + sso.m_AllBytesReceived[i] + "] ";
                    }
                    
                    string lineTwo = string.Empty;
                    for( int i = 0; i < decrypted.Length; i++ )
                    {
                        lineTwo = lineTwo + "[" + decrypted[i] + "] ";
                    }
                }

                if( IsResultOk( responseString ) )
                {
                    ServerResponseQueue.AddNewServerResponse(sso, responseString);
                }
                else
                {
                    // Hands over the full response together with the message IsResultOk pulled
                    // from field 4, which is empty when the reply had fewer than five fields.
                    ServerResponseQueue.AddNewServerResponseError(sso, responseString, eMessage);
                }
            }
            else
            {
                ServerResponseQueue.AddNewServerResponseError( sso, string.Empty, "No data received" );
            }
            
            // Closing the stream also closes the socket, since the stream owns it.
            sso.m_NetworkStream.Close();
        }
    }

    
    /// Creates a new user in the server.
    /// <summary>
    /// Creates a new user with the specified account information.
    /// <param name="a_UserID">User username. Ex = my_Username</param>
    /// <param name="a_Email">User email.</param>
    /// <param name="a_ScreenName">User game screename. Ex = My Username</param>
    /// <param name="a_Password">User chosen password. Ex = P@ss W0rD</param>
    /// </summary>
    public static ServerStateObject UserCreateAsync( string a_UserID, string a_Email, string a_ScreenName, string a_Password )
    {
        // Wraps the four values in a UserDetails, which then travels as the request data for the
        // response handler.
        return UserCreateAsync( new UserDetails()
        {
            m_UserID = a_UserID,
            m_Email = a_Email,
            m_ScreenName = a_ScreenName,
            m_Password = a_Password
        } );
    }

    /// <summary>
    /// Creates a new user with the specified user data.
    /// <param name="a_User">The user details.</param>
    /// </summary>
    public static ServerStateObject UserCreateAsync( UserDetails a_User )
    {
        // Has to run before the message is built so currUserHeader carries this new user's id,
        // password and session code.
        Initialise( a_User.m_UserID, a_User.m_Password );

        // Fields are joined with '|' and not escaped, so every value sent in this class must
        // itself be free of pipes or it would shift the fields after it; for example, email "a@b"
        // with screen name "A" gives header + "U1|a@b|A|".
        string message = currUserHeader + "U1|" + a_User.m_Email + "|" + a_User.m_ScreenName + "|";
        
        ServerStateObject sso = SocketSendReceiveAsync( message, ServerMessageType.UserCreate, a_User );
        return sso;
    }

    /// <summary>
    /// Login a user with the specified user details.
    /// <param name="a_UserID">User username. Ex = my_Username</param>
    /// <param name="a_Password">User chosen password. Ex = P@ss W0rD</param>
    /// </summary>
    public static ServerStateObject UserLoginAsync( string a_UserID, string a_Password, bool a_Realtime = false, bool a_FriendRequests = true, bool a_Gifts = true, bool a_GameUpdates = true, bool a_Messages = true, bool a_Teams = true, string a_Timestamp = "")
    {
        // The UserDetails built here holds only id and password; the remaining options are passed
        // through unchanged.
        return UserLoginAsync( new UserDetails()
        {
            m_UserID = a_UserID,
            m_Password = a_Password
        }, a_Realtime, a_FriendRequests, a_Gifts, a_GameUpdates, a_Messages, a_Teams, a_Timestamp);
    }

    /// <summary>
    /// Login a user with the specified user details.
    /// <param name="a_User">The user details.</param>
    /// </summary>
    public static ServerStateObject UserLoginAsync( UserDetails a_User, bool a_Realtime = false, bool a_FriendRequests = true, bool a_Gifts = true, bool a_GameUpdates = true, bool a_Messages = true, bool a_Teams = true, string a_Timestamp = "")
    {
        // Like UserCreateAsync, this replaces the current user and header before the login request
        // is built.
        Initialise( a_User.m_UserID, a_User.m_Password );

        // With default arguments the body reads "U2|O|Y|Y|Y|Y|Y||": O means not realtime, the five
        // Y/N flags follow in parameter order, and the empty timestamp ends it.
        string message = currUserHeader + "U2|";
        message = message + (a_Realtime ? "R" : "O") + "|";
        message = message + (a_FriendRequests ? "Y" : "N") + "|";
        message = message + (a_Gifts ? "Y" : "N") + "|";
        message = message + (a_GameUpdates ? "Y" : "N") + "|";
        message = message + (a_Messages ? "Y" : "N") + "|";
        message = message + (a_Teams ? "Y" : "N") + "|";
        message = message + a_Timestamp + "|";

        ServerStateObject sso = SocketSendReceiveAsync( message, ServerMessageType.UserLogin, a_User );
        return sso;
    }

	/// <summary>
	/// Updates a user with the specified user details.
	/// <param name="a_Email">User email.</param>
	/// <param name="a_NewPassword">User chosen password. Ex = P@ss W0rD</param>
	/// <param name="a_ScreenName">User screen name. Ex = My Username</param>
	/// </summary>
	public static ServerStateObject UserUpdateAsync( string a_Email, string a_NewPassword, string a_ScreenName)
    {
        // The UserDetails built here has no user id; only the three updated values reach the
        // message.
        return UserUpdateAsync(new UserDetails()
        {
            m_Email = a_Email,
            m_Password = a_NewPassword,
            m_ScreenName = a_ScreenName
        });
    }

    /// <summary>
    /// Updates a user with the specified user details.
    /// <param name="a_User">The user details.</param>
    /// </summary>
    public static ServerStateObject UserUpdateAsync( UserDetails a_User )
    {
        // Does not call Initialise, so the header keeps the id and password from the last sign-in
        // even when a new password is being sent, for example "U3|a@b|newpw|A|".
        string message = currUserHeader + "U3|" + a_User.m_Email + "|" + a_User.m_Password + "|" + a_User.m_ScreenName + "|";

        ServerStateObject sso = SocketSendReceiveAsync( message, ServerMessageType.UserUpdate, a_User );
        return sso;
    }

    /// <summary>
    /// Get from the server the profile of the user currently logged in.
    /// </summary>
    public static ServerStateObject UserGetProfileAsync()
    {
        // The command code alone with no payload; the request data is null because nothing needs
        // matching.
        string message = currUserHeader + "U4|";

        ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.UserGetProfile, null);
        return sso;
    }

    /// <summary>
    /// Search the server for an existing user matching the specified username and/or email address.
    /// </summary>
    public static ServerStateObject FriendSearchAsync(string a_Username, string a_Email)
    {
        // Either search value may be empty, which produces adjacent pipes such as "F1||a@b|".
        string message = currUserHeader + "F1|" + a_Username + "|" + a_Email + "|";

        ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.FriendSearch, null);
        return sso;
    }

    /// <summary>
    /// Sends a friend request to the user with the specified username has a friend of the user currently logged in with.
    /// </summary>
    public static ServerStateObject FriendAddAsync(string a_Username, bool a_GenerateNotification, string a_Message)
    {
        // The target username is also the request data, so the response handler knows which user
        // the request was about.
        string message = currUserHeader + "F2|" + a_Username + "|";
        message = message + (a_GenerateNotification ? "Y" : "N") + "|";
        message = message + a_Message + "|";

        ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.FriendAdd, a_Username);
        return sso;
    }

    /// <summary>
    /// Gets the friend requests made by or be made towards the user currently logged in.
    /// </summary>
    public static ServerStateObject FriendRequestsAsync( FriendRequestAction a_Action, string a_Timestamp )
    {
        // MY_REQ, FRIEND_REQ and BLOCKED map to M, F and B; any other value falls to A. With
        // action BLOCKED and an empty timestamp the body is "F3|B||".
        string message = currUserHeader + "F3|";
        switch( a_Action )
        {
            case FriendRequestAction.MY_REQ:
                message = message + "M";
                break;
            case FriendRequestAction.FRIEND_REQ:
                message = message + "F";
                break;
            case FriendRequestAction.BLOCKED:
                message = message + "B";
                break;
            default:
                message = message + "A";
            break;
        }
        message = message + "|" + a_Timestamp + "|";

        ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.FriendRequests, a_Action);
        return sso;
    }

    /// <summary>
    /// Accepts, rejects or blocks a friend request direct to the user currently logged in.
    /// </summary>
    public static ServerStateObject FriendApproveAsync(string a_Username, FriendApproveAction a_Action, bool a_AddAsFriend, string a_Message)
    {
        // Approve, Reject and Block send A, R and B; any other value also sends B.
        string message = currUserHeader + "F4|" + a_Username + "|";
        switch( a_Action )
        {
            case FriendApproveAction.Approve:
                message = message + "A|";
                break;
            case FriendApproveAction.Reject:
                message = message + "R|";
                break;
            case FriendApproveAction.Block:
                message = message + "B|";
                break;
            default:
                message = message + "B|";
                break;
        }
        message = message + (a_AddAsFriend ? "Y" : "N") + "|";
        message = message + a_Message  + "|";

        ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.FriendApprove, a_Username);
        return sso;
    }

    /// <summary>
    /// Updates a friendship - remove, block or unblock a friend from the friend list of the user currently logged in.
    /// </summary>
    public static ServerStateObject FriendUpdateAsync(string a_Username, FriendUpdateAction a_Action)
    {
        // Remove, Block and Unblock send R, B and U; any other value also sends U. This command
        // has no further fields.
        string message = currUserHeader + "F5|" + a_Username + "|";
        switch( a_Action )
        {
            case FriendUpdateAction.Remove:
                message = message + "R|";
                break;
            case FriendUpdateAction.Block:
                message = message + "B|";
                break;
            case FriendUpdateAction.Unblock:
                message = message + "U|";
                break;
            default:
                message = message + "U|";
            break;
        }
        
        ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.FriendUpdate, a_Username);
        return sso;
    }

    /// <summary>
    /// A new game sends empty game-id and version fields, for example "G1||" + ActionString +
    /// "||N|2|" + data + "|" for two players without spectators. After that, each player adds a
    /// block of the form "D|id|role|Y|N|".
    /// </summary>
    public static ServerStateObject GameSubmitAsync( GameData a_GameData )
    {
        string message = currUserHeader + "G1|";
        if( a_GameData.m_Action == GameData.SubmitAction.New )
        {
            message = message + "|";
        }
        else
        {
            message = message + a_GameData.m_GameID + "|";
        }

        message = message + a_GameData.ActionString + "|";
        if( a_GameData.m_Action == GameData.SubmitAction.New )
        {
            message = message + "|";
        }
        else
        {
            message = message + a_GameData.m_Version + "|";
        }
        message = message + (a_GameData.m_AllowSpectators ? "Y" : "N") + "|";
        
        // The count comes from NumPlayers, while the player blocks below come from m_Players, so
        // the two are built separately.
        message = message + a_GameData.NumPlayers.ToString() + "|";
        message = message + a_GameData.m_GameData + "|";

        foreach( GameData.GamePlayer gp in a_GameData.m_Players )
        {
            message = message + "D|";
            message = message + gp.m_UserID + "|";
            message = message + gp.RoleString + "|";
            message = message + (gp.m_Active ? "Y" : "N") + "|";
            message = message + (gp.m_Alert ? "Y" : "N") + "|";
        }

        ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.GameSubmit, a_GameData);
        return sso;
    }

    /// <summary>
    /// An empty version is sent as an empty field, giving "G2|id||".
    /// </summary>
    public static ServerStateObject GameUpdateAsync( string a_GameID )
    {
        return GameUpdateAsync( a_GameID, string.Empty );
    }

    public static ServerStateObject GameUpdateAsync( string a_GameID, string a_Version )
    {
        string message = currUserHeader + "G2|";
        message = message + a_GameID + "|";
        message = message + a_Version + "|";

        ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.GameUpdate, a_GameID);
        return sso;
    }

    /// <summary>
    /// Lists games of every status for no particular target user.
    /// </summary>
    public static ServerStateObject GameListAsync()
    {
        return GameListAsync( GameStatus.All, string.Empty );
    }

    public static ServerStateObject GameListAsync( GameStatus a_Status, string a_TargetUserID = "")
    {
        return GameListAsync( new ServerGameListData() {
            m_GameStatus = a_Status,
            m_UserID = a_TargetUserID
        } );
    }

	/// <summary>
	/// The timestamp comes before the status; a status outside the three handled cases adds no
	/// letter, leaving an empty field. Status All with no user gives "G3|" + timestamp + "|*||".
	/// </summary>
	public static ServerStateObject GameListAsync( ServerGameListData a_ListGameData )
    {
        string message = currUserHeader + "G3|";
        message = message + a_ListGameData.m_TimeStamp + "|";
        switch( a_ListGameData.m_GameStatus )
        {
            case GameStatus.Active:
                message = message + "A";
                break;
            case GameStatus.Complete:
                message = message + "C";
                break;
            case GameStatus.All:
                message = message + "*";
                break;
        }
        message = message + "|" + a_ListGameData.m_UserID + "|";

		ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.GameList, a_ListGameData);
        return sso;
    }

	/// <summary>
	/// Submit true matchmaking information. 
	/// </summary>
	public static ServerStateObject GameMatchmakingAsync(string a_Filter, int a_NumPlayers, long a_WaitTime)
    {
        // Filter "f", 2 players and wait 30 give "G4|f|2|30|"; the finished message itself becomes
        // the request data.
        string message = currUserHeader + "G4|";
		message = message + a_Filter + "|";
		message = message + a_NumPlayers + "|";
		message = message + a_WaitTime + "|";

		ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.GameMatchmaking, message);
		return sso;
    }

    public static ServerStateObject LeaderboardSubmitAsync( LeaderboardSubmit a_LeaderboardSubmission )
    {
        // Wraps the single submission so the array overload builds the message.
        LeaderboardSubmit[] lbs = new LeaderboardSubmit[] { a_LeaderboardSubmission };
        return LeaderboardSubmitAsync( lbs );
    }

    /// <summary>
    /// Sends the count first, then a "D|board|score|seg1|seg2|seg3|" block for each submission. A
    /// null or empty array queues an error on a fresh state object and returns null, so the caller
    /// sees null while the queue consumer sees the error.
    /// </summary>
    public static ServerStateObject LeaderboardSubmitAsync( LeaderboardSubmit[] a_LeaderboardSubmissions )
    {
        if( a_LeaderboardSubmissions != null && a_LeaderboardSubmissions.Length > 0 )
        {
            string message = currUserHeader + "L1|" + a_LeaderboardSubmissions.Length + "|";
            for( int i = 0; i < a_LeaderboardSubmissions.Length; i++ )
            {
                message = message + "D|";
                message = message + GetStringFromLeaderboardId( a_LeaderboardSubmissions[i].m_Leaderboard ) + "|";
                message = message + a_LeaderboardSubmissions[i].m_Score + "|";
                message = message + a_LeaderboardSubmissions[i].m_Segment1 + "|";
                message = message + a_LeaderboardSubmissions[i].m_Segment2 + "|";
                message = message + a_LeaderboardSubmissions[i].m_Segment3 + "|";
            }

            ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.LeaderboardSubmit, a_LeaderboardSubmissions);
            return sso;
        }
        else
        {
            ServerStateObject emptObj = new ServerStateObject();
            emptObj.MessageType = ServerMessageType.LeaderboardSubmit;
            ServerResponseQueue.AddNewServerResponseError( emptObj, string.Empty, "Error submitting leaderboard scores. There are no scores to submit." );
            return null;
        }
    }

    /// <summary>
    /// Defaults ask for one result on page 1 with "*" in each segment field.
    /// </summary>
    public static ServerStateObject LeaderboardListAsync( LeaderboardId a_Leaderboard, LeaderboardRetrievalType a_Type, string a_UserID = "", int a_MaxResults = 1, int a_ResultsPage = 1, string a_Segment1 = "*", string a_Segment2 = "*", string a_Segment3 = "*" )
    {
        return LeaderboardListAsync( new LeaderboardId[] { a_Leaderboard }, a_Type, a_UserID, a_MaxResults, a_ResultsPage, a_Segment1, a_Segment2, a_Segment3 );
    }

    public static ServerStateObject LeaderboardListAsync( LeaderboardId[] a_Leaderboards, LeaderboardRetrievalType a_Type, string a_UserID = "", int a_MaxResults = 1, int a_ResultsPage = 1, string a_Segment1 = "*", string a_Segment2 = "*", string a_Segment3 = "*" )
    {
        return LeaderboardListAsync( new LeaderboardRetrievalRequest()
        {
            m_Leaderboards = a_Leaderboards,
            m_RetrievalType = a_Type,
            m_TargetUserId = a_UserID,
            m_MaxResults = a_MaxResults,
            m_ResultsPage = a_ResultsPage,
            m_Segment1 = a_Segment1,
            m_Segment2 = a_Segment2,
            m_Segment3 = a_Segment3
        } );
    }

	/// <summary>
	/// Leaderboard ids are joined with ';' inside one field, for example two ids give "a;b", then
	/// type, target user, count, page and three segments follow. A null m_Leaderboards throws
	/// before anything is sent.
	/// </summary>
	public static ServerStateObject LeaderboardListAsync( LeaderboardRetrievalRequest a_LeaderboardRequest )
    {
        string message = currUserHeader + "L2|";
        for( int i = 0; i < a_LeaderboardRequest.m_Leaderboards.Length; i++ )
        {
            message = message + GetStringFromLeaderboardId( a_LeaderboardRequest.m_Leaderboards[i] );
            if( i < a_LeaderboardRequest.m_Leaderboards.Length - 1 )
            {
                message = message + ";";
            }
        }
        message = message + "|" + a_LeaderboardRequest.RetrievalTypeString + "|" + a_LeaderboardRequest.m_TargetUserId + "|";
        message = message + a_LeaderboardRequest.m_MaxResults + "|" + a_LeaderboardRequest.m_ResultsPage + "|";
        message = message + a_LeaderboardRequest.m_Segment1 + "|" + a_LeaderboardRequest.m_Segment2 + "|" + a_LeaderboardRequest.m_Segment3 + "|";

        ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.LeaderboardList, a_LeaderboardRequest);
        return sso;
    }

    public static ServerStateObject GiftGiveAsync( JALVIBEXServerGift a_Gift )
    {
        return GiftGiveAsync( new JALVIBEXServerGift[] { a_Gift } );
    }

    public static ServerStateObject GiftGiveAsync( JALVIBEXServerGift[] a_Gifts )
    {
        // Gift count first, then a "D|recipient|gift|native|message|" block for each gift; a null
        // array throws on Length.
        string message = currUserHeader + "P1|";
        message = message + a_Gifts.Length + "|";
        foreach( JALVIBEXServerGift gift in a_Gifts )
        {
            message = message + "D|";
            message = message + gift.m_RecipientUserID  + "|";
            message = message + gift.m_GiftID  + "|";
            message = message + gift.m_NativeID  + "|";
            message = message + gift.m_Message  + "|";
        }

        ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.GiftGive, a_Gifts);
        return sso;
    }

    public static ServerStateObject GiftResponseAsync( JALVIBEXServerGiftResponse a_GiftResponse )
    {
        return GiftResponseAsync( new JALVIBEXServerGiftResponse[] { a_GiftResponse } );
    }

    public static ServerStateObject GiftResponseAsync( JALVIBEXServerGiftResponse[] a_GiftResponses )
    {
        // Each response block carries the server gift id followed by A for accept or R for reject.
        string message = currUserHeader + "P2|";
        message = message + a_GiftResponses.Length + "|";
        foreach( JALVIBEXServerGiftResponse response in a_GiftResponses )
        {
            message = message + "D|";
            message = message + response.m_ServerGiftID  + "|";
            message = message + (response.m_Accept ? "A|" : "R|");
        }

        ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.GiftResponse, a_GiftResponses);
        return sso;
    }

    /// <summary>
    /// No request data is passed, so the optional argument defaults to null.
    /// </summary>
    public static ServerStateObject GiftListAsync( string a_TimeStamp = "" )
    {
        string message = currUserHeader + "P3|" + a_TimeStamp + "|";
        
        ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.GiftList);
        return sso;
    }

    public static ServerStateObject EventTrackingAsync( EventTrackingRequest a_EventRequest )
    {
        EventTrackingRequest[] requests = new EventTrackingRequest[] { a_EventRequest };
        return EventTrackingAsync(requests);
    }

    public static ServerStateObject EventTrackingAsync( EventTrackingRequest[] a_EventRequests )
    {
        // Each event's flag field is empty, "P", "E" or "PE"; with both flags set, the block reads
        // "D|id|data|PE|".
        string message = currUserHeader + "E1|";
        message = message + a_EventRequests.Length + "|";
        for( int i = 0; i < a_EventRequests.Length; i++ )
        {
            message = message + "D|";
            message = message + a_EventRequests[i].m_EventID + "|";
            message = message + a_EventRequests[i].m_EventDataString + "|";
            if( a_EventRequests[i].m_TrackPageView )
            {
                message = message + "P";
            }
            if( a_EventRequests[i].m_TrackEvent )
            {
                message = message + "E";
            }

            message = message + "|";
        }

        ServerStateObject sso = SocketSendReceiveAsync(message, ServerMessageType.EventTracking, a_EventRequests);
        return sso;
    }



    #region BLOCKING
    /// <summary>
    /// Blocking sign-in that fixes the password to "x" and puts the user id where CreateHeader puts
    /// the device identifier. It then sends a U3 with an empty email, the password and no
    /// screen-name field. The result is true only when IsResultOk accepts the reply.
    /// </summary>
    public static bool LoginFacebookUser( string userId, string userName )
    {
        currUser = userId;
        currPass = "x";

		currUserHeader = "H|" + currUser + "|" + currPass + "|" + currUser + "|WEB|1.0|FB" + appStringId + GetSessionCode(userId) + "|";

		string message = currUserHeader + "U3||" + currPass + "|";
        string result = SocketSendReceiveBlocking( message );
		if( IsResultOk( result ) )
        {
            return true;
        }
        else
        {
            Debug.Log(eMessage);
            return false;
        }
    }

    /// <summary>
    /// Same header as the blocking login, then a U1 that puts the user id where UserCreateAsync
    /// puts the email and sends no screen-name field.
    /// </summary>
    public static bool CreateNewFacebookUser( string userId, string userName )
    {
        currUser = userId;
        currPass = "x";

        currUserHeader = "H|" + currUser + "|" + currPass + "|" + currUser + "|WEB|1.0|FB" + appStringId + GetSessionCode(userId) + "|";

        string message = currUserHeader + "U1|" + currUser + "|";
        string result = SocketSendReceiveBlocking( message );
        if( IsResultOk( result ) )
        {
            return true;
        }
        else
        {
            Debug.Log(eMessage);
            return false;
        }
    }

	/// <summary>
	/// Tries the U3 request first and, only if that fails, a U1 create request on a second
	/// connection. Both use the header built here, so they share one session code. Nothing is
	/// returned; a second failure is only logged.
	/// </summary>
	public static void RegisterFacebookUser( string userId, string userName )
	{
        currUser = userId;
        currPass = "x";

        currUserHeader = "H|" + currUser + "|" + currPass + "|" + currUser + "|WEB|1.0|FB" + appStringId + GetSessionCode(userId) + "|";

        string message = currUserHeader + "U3||" + currPass + "|";
        string result = SocketSendReceiveBlocking( message );
        if( IsResultOk( result ) )
        {
        }
        else
        {
            message = currUserHeader + "U1|" + currUser + "|";
            result = SocketSendReceiveBlocking( message );
            if( IsResultOk( result ) )
            {
            }
            else
            {
                Debug.Log(eMessage);
            }
        }
	}

    /// <summary>
    /// Wraps a single score so the array overload does the work.
    /// </summary>
    public static bool SubmitScores( LeaderboardSubmit leaderboardSubmission )
    {
        LeaderboardSubmit[] lbs = new LeaderboardSubmit[] { leaderboardSubmission };
        return SubmitScores( lbs );
    }

    /// <summary>
    /// Same wire format as LeaderboardSubmitAsync, but sent blocking; null or empty input logs an
    /// error and returns false without connecting.
    /// </summary>
    public static bool SubmitScores( LeaderboardSubmit[] leaderboardSubmissions )
    {
        if( leaderboardSubmissions != null && leaderboardSubmissions.Length > 0 )
        {
            string message = currUserHeader + "L1|" + leaderboardSubmissions.Length + "|";
            for( int i = 0; i < leaderboardSubmissions.Length; i++ )
            {
                message = message + "D|";
                message = message + GetStringFromLeaderboardId( leaderboardSubmissions[i].m_Leaderboard ) + "|";
                message = message + leaderboardSubmissions[i].m_Score + "|";
                message = message + leaderboardSubmissions[i].m_Segment1 + "|";
                message = message + leaderboardSubmissions[i].m_Segment2 + "|";
                message = message + leaderboardSubmissions[i].m_Segment3 + "|";
            }

            string result = SocketSendReceiveBlocking( message );
            if( IsResultOk( result ) )
            {
                return true;
            }
            else
            {
                Debug.Log(eMessage);
                return false;
            }
        }
        else
        {
            Debug.LogError("Erorr submitting leaderboard scores. Must be the same array size and not be empty!");
            return false;
        }
    }

    /// <summary>
    /// Reads currUser, which after Logout is an empty string.
    /// </summary>
    public static LeaderboardEntry[] RetrieveMyScores( LeaderboardId leaderboard )
    {
        LeaderboardId[] leaderboardArray = new LeaderboardId[] { leaderboard };
        return RetrieveMyScores( leaderboardArray );
    }

    public static LeaderboardEntry[] RetrieveMyScores( LeaderboardId[] leaderboards )
    {
        return RetrieveFriendScores( leaderboards, currUser );
    }

    public static LeaderboardEntry[] RetrieveFriendScores( LeaderboardId leaderboard, string userID )
    {
        LeaderboardId[] leaderboardArray = new LeaderboardId[] { leaderboard };
        return RetrieveFriendScores( leaderboardArray, userID );
    }

    /// <summary>
    /// Always asks for type U, one result and page 1 with empty segment fields, where
    /// LeaderboardListAsync would default to "*"; a failed reply and a reply with zero entries both
    /// return null.
    /// </summary>
    public static LeaderboardEntry[] RetrieveFriendScores( LeaderboardId[] leaderboards, string userID )
    {
        string message = currUserHeader + "L2|";
        for( int i = 0; i < leaderboards.Length; i++ )
        {
            message = message + GetStringFromLeaderboardId( leaderboards[i] );
            if( i < leaderboards.Length - 1 )
            {
                message = message + ";";
            }
        }
        message = message + "|U|" + userID + "|1|1||||";

        string result = SocketSendReceiveBlocking( message );
        if( IsResultOk( result ) )
        {
            string[] split = result.Split( new char[] { '|' } );
            // Field 2 holds the entry count and each entry spans 9 fields starting at field 4; a
            // non-numeric count throws FormatException.
            int itemCount = int.Parse( split[2] );

            if( itemCount > 0 )
            {
                int lineDataCount = 9;
                LeaderboardEntry[] entries = new LeaderboardEntry[ itemCount ];
                for( int i = 0; i < itemCount; i++ )
                {
                    LeaderboardEntry entry = new LeaderboardEntry();
                    // Reads offsets 0, 1, 2, 3 and 7 within each 9-field entry; for the second
                    // entry (i = 1) these are fields 13, 14, 15, 16 and 20.
                    entry.m_UserID = split[4 + i * lineDataCount];
                    entry.m_ScreenName = split[5 + i * lineDataCount];
                    entry.m_Leaderboard = GetLeaderboardIdFromString( split[6 + i * lineDataCount] );
                    // The score is parsed as float with the current culture and then truncated, so
                    // "12.9" becomes 12.
                    entry.ScoreInt = (int)((float.Parse( split[7 + i * lineDataCount] ) ));
                    entry.m_Rank = int.Parse( split[11 + i * lineDataCount] );

                    entries[i] = entry;
                }
                return entries;
            }
            else
            {
                Debug.LogWarning("No scores to retrieve for user [" + userID + "].");
                return null;
            }
        }
        else
        {
            Debug.Log(eMessage);
            return null;
        }
    }

    /// <summary>
    /// Submit the specified a_GameData.
    /// </summary>
    public static GameData SubmitGameData( GameData gameData )
    {
        string message = currUserHeader + "G1|";
        if( gameData.m_Action == GameData.SubmitAction.New )
        {
            message = message + "|";
        }
        else
        {
            message = message + gameData.m_GameID + "|";
        }

        message = message + gameData.ActionString + "|";
        if( gameData.m_Action == GameData.SubmitAction.New )
        {
            message = message + "|";
        }
        else
        {
            message = message + gameData.m_Version + "|";
        }
        message = message + (gameData.m_AllowSpectators ? "Y" : "N") + "|";
        
        message = message + gameData.NumPlayers.ToString() + "|";
        message = message + gameData.m_GameData + "|";

        foreach( GameData.GamePlayer gp in gameData.m_Players )
        {
            message = message + "D|";
            message = message + gp.m_UserID + "|";
            message = message + gp.RoleString + "|";
            message = message + (gp.m_Active ? "Y" : "N") + "|";
            message = message + (gp.m_Alert ? "Y" : "N") + "|";
        }

        string result = SocketSendReceiveBlocking( message );
        if( IsResultOk( result ) )
        {
            return ParseGameSubmitResponse(result);
        }
        else
        {
            Debug.Log(eMessage);
            return null;
        }
    }

    /// <summary>
    /// An empty version field asks for the game without naming a version.
    /// </summary>
    public static GameData GetGameDataComplete( string gameID )
    {
        return GetGameData( gameID, string.Empty );
    }

    /// <summary>
    /// Returns null on any server-reported failure, after logging eMessage.
    /// </summary>
    public static GameData GetGameData( string gameID, string version )
    {
        string message = currUserHeader + "G2|";
        message = message + gameID + "|";
        message = message + version + "|";

        string result = SocketSendReceiveBlocking( message );
        if( IsResultOk( result ) )
        {
            return ParseGameUpdateResponse(result);
        }
        else
        {
            Debug.Log(eMessage);
            return null;
        }
    }

    public static GameData[] ListGameData()
    {
        return ListGameData( GameStatus.All, string.Empty );
    }

    public static GameData[] ListGameData( GameStatus status, string targetUserID = "")
    {
        return ListGameData( new ServerGameListData() {
                   m_GameStatus = status,
                   m_UserID = targetUserID
        } );
    }

	/// <summary>
	/// Same G3 message as the async overload; the reply is parsed with ParseGameListResponse.
	/// </summary>
	public static GameData[] ListGameData( ServerGameListData listGameData )
    {
        string message = currUserHeader + "G3|";
        message = message + listGameData.m_TimeStamp + "|";
        switch( listGameData.m_GameStatus )
        {
            case GameStatus.Active:
                message = message + "A";
                break;
            case GameStatus.Complete:
                message = message + "C";
                break;
            case GameStatus.All:
                message = message + "*";
                break;
        }
        message = message + "|" + listGameData.m_UserID + "|";

        string result = SocketSendReceiveBlocking( message );
        if( IsResultOk( result ) )
        {
            return ParseGameListResponse(result);
        }
        else
        {
            Debug.Log(eMessage);
            return null;
        }
    }

    public static GameData[] ListFriendGameData( string friendID )
    {
        return ListFriendGameData( friendID, GameStatus.All );
    }

    /// <summary>
    /// Lists a friend's games by passing the friend's id as the target user, so the reply goes
    /// through ParseGameListResponse.
    /// </summary>
    public static GameData[] ListFriendGameData( string friendID, GameStatus status )
    {
        return ListGameData( status, friendID );
    }

    public static void TrackEvent( EventTrackingRequest eventRequest )
    {
        EventTrackingRequest[] requests = new EventTrackingRequest[] { eventRequest };
        TrackEvent(requests);
    }

    /// <summary>
    /// Sends the same E1 format as EventTrackingAsync. On failure it sends a U1 create request for
    /// currUser on a new connection instead of resending the events, and logs if that fails too.
    /// </summary>
    public static void TrackEvent( EventTrackingRequest[] eventRequests )
    {
        string message = currUserHeader + "E1|";
        message = message + eventRequests.Length + "|";
        for( int i = 0; i < eventRequests.Length; i++ )
        {
            message = message + "D|";
            message = message + eventRequests[i].m_EventID + "|";
            message = message + eventRequests[i].m_EventDataString + "|";
            if( eventRequests[i].m_TrackPageView )
            {
                message = message + "P";
            }
            if( eventRequests[i].m_TrackEvent )
            {
                message = message + "E";
            }

            message = message + "|";
        }

        string result = SocketSendReceiveBlocking( message );
        if( IsResultOk( result ) )
        {
        }
        else
        {
            message = currUserHeader + "U1|" + currUser + "|";
            result = SocketSendReceiveBlocking( message );
            if( IsResultOk( result ) )
            {
            }
            else
            {
                Debug.Log(eMessage);
            }
        }
    }

	/// <summary>
	/// Game id and version are fields 2 and 3; for "a|b|g7|3|" that gives id "g7" and version "3".
	/// A reply with fewer than four fields throws IndexOutOfRangeException.
	/// </summary>
	public static GameData ParseGameSubmitResponse( string response )
	{
		GameData gld = new GameData();

		string[] split = response.Split( new char[] { '|' } );
		gld.m_GameID = split[2];
		gld.m_Version = split[3];

		return gld;
	}

	/// <summary>
	/// Field 3 is the player count, 4 the version and 5 the game data. Players follow in
	/// three-field groups, with id and role at 7 + 3i and 8 + 3i, so the second player is read from
	/// fields 10 and 11. Every parsed player is marked active.
	/// </summary>
	public static GameData ParseGameUpdateResponse( string response )
    {
		GameData gld = new GameData();

		string[] split = response.Split( new char[] { '|' } );
		gld.m_GameID = split[2];
		int numPlayers = int.Parse(split[3]);
		gld.m_Version = split[4];
		gld.m_GameData = split[5];
		for( int i = 0; i < numPlayers; i++ )
		{
			GameData.GamePlayer gp = new GameData.GamePlayer();
			gp.m_Active = true;
			gp.m_UserID = split[7 + (i*3)];
			gp.RoleString = split[8 + (i*3)];

			gld.m_Players.Add(gp);
		}
			
		return gld;
	}

    /// <summary>
    /// Field 2 holds the game count, and each game spans 4 fields with id, version and status at 5
    /// + 4i, 6 + 4i and 7 + 4i; the second game reads fields 9, 10 and 11. A count of 0 gives an
    /// empty array.
    /// </summary>
    public static GameData[] ParseGameListResponse( string response )
	{
		string[] split = response.Split(new char[]{'|'});
		int numGames = int.Parse(split[2]);

		GameData[] gameData = new GameData[numGames];

		for( int i = 0; i < numGames; i++ )
		{
			int dataPerLine = 4;
			GameData gld = new GameData();
			gld.m_GameID = split[5+(i*dataPerLine)];
			gld.m_Version = split[6+(i*dataPerLine)];
			gld.GameStatusString = split[7+(i*dataPerLine)];
			gameData[i] = gld;
		}

		return gameData;
	}

	/// <summary>
	/// Uses a three-field stride with the id at 4 + 3i, so the second game's id is field 7; only
	/// the game id is filled in.
	/// </summary>
	public static GameData[] ParseFriendsGameListResponse( string response )
	{
		string[] split = response.Split(new char[]{'|'});
		int numGames = int.Parse(split[2]);

		GameData[] gameData = new GameData[numGames];

		for( int i = 0; i < numGames; i++ )
		{
			int dataPerLine = 3;
			GameData gld = new GameData();
			gld.m_GameID = split[4+(i*dataPerLine)];
			gameData[i] = gld;
		}

		return gameData;
	}
    #endregion
}
