/*
 * Runs an XNA network session for a small multiplayer game, from the lobby (sign-in, create,
 * search, join) through to sending and receiving player and level state in play. UpdateLobby is
 * polled while networkSession is null and acts on the request fields. It runs search and join in
 * two passes, so the wait message is set one call before the blocking Find or Join. Once a session
 * exists, UpdateGame sends each packet type on its own frame counter, pumps the session, and then
 * reads incoming packets into the NetworkData object that GamerJoinedEventHandler puts in every
 * gamer's Tag. Status and error strings are shared by every path, and UpdateInGameMessages blanks
 * each one three seconds after it changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace RENRERA
{
    class Networking
    {
        /// <summary>
        /// Null while in the lobby. UpdateLobby only creates, searches or joins in that state, and
        /// SessionEndedEventHandler disposes it and sets it back to null.
        /// </summary>
        public NetworkSession networkSession;
        /// <summary>
        /// Recomputed on every UpdateGame call: it is cleared first, then set if any local gamer in
        /// the loop is host.
        /// </summary>
        public bool networkHostLocal = false; // Tracks if the local gamer is the session host

        // Session finding and joining
        public int maxGamers = 4;
        /// <summary>
        /// Passed to Guide.ShowSignIn as the number of sign-in panes. With one local gamer, the
        /// frame counters below advance once per UpdateGame call.
        /// </summary>
        public int maxLocalGamers = 1;
        /// <summary>
        /// UpdateLobby reads createSessionRequest before searchSessionRequest and
        /// joinSessionRequest, so create wins if several are pending. CreateSession and
        /// SearchSessions clear their own flag after success or failure, so a failure is not
        /// retried every frame.
        /// </summary>
        public bool createSessionRequest = false;
        public bool searchSessionRequest = false;
        /// <summary>
        /// Set on the first SearchSessions pass and cleared on the second, so the blocking Find
        /// only runs on the call after the wait message is set.
        /// </summary>
        public bool searchInProgress = false;
        /// <summary>
        /// Set only after a search finds at least one session.
        /// </summary>
        public bool showAvailableSessions = false;
        /// <summary>
        /// Index into availableSessions of the session to join. Any value below 0 means no join is
        /// pending, and JoinSession puts it back to -1 after either outcome.
        /// </summary>
        public int joinSessionRequest = -1;
        /// <summary>
        /// Works like searchInProgress: the first JoinSession call sets it, and the second performs
        /// the Join.
        /// </summary>
        public bool joinInProgress = false;
        public AvailableNetworkSessionCollection availableSessions;
        /// <summary>
        /// Parallel to availableSessions by index: the host gamertag and the current gamer count
        /// (as text) of each session found. Both lists are rebuilt on each search that finds
        /// sessions.
        /// </summary>
        public List<string> availableSessionsName;
        public List<string> availableSessionsNoPlayers;

        // Packet writer and reader for reading and writing network data.
        public PacketWriter packetWriter = new PacketWriter();
        /// <summary>
        /// One writer and one reader are reused for every packet. Each Write method starts its
        /// packet with a short type code and then hands the writer to SendData.
        /// </summary>
        public PacketReader packetReader = new PacketReader();

        // Packet Type Identification
        public enum PacketTypes
        {
            /// <summary>
            /// Sent on the wire as a short: GamerData 0, PlayerData 1, LevelData 2, HostData 3 and
            /// BovineData 4. ReadIncomingPackets casts the first Int16 of each packet back to this
            /// type.
            /// </summary>
            GamerData,
            PlayerData,
            LevelData,
            HostData,
            BovineData,
        }

        // Update rates (in frames) for each type of network data
        public int GamerDataUpdateRate = 180;
        /// <summary>
        /// A type is sent when its counter reaches its rate. For example, PlayerData counts 1, 2,
        /// 3, sends on the third UpdateGame call and restarts at 0. GamerData waits 180 calls
        /// between sends.
        /// </summary>
        public int PlayerDataUpdateRate = 3;
        public int LevelDataUpdateRate = 20;
        public int HostDataUpdateRate = 60;
        public int BovineDataUpdateRate = 30;

        /// <summary>
        /// Shared by all local gamers, so each local gamer in UpdateGame's loop advances a counter
        /// by one.
        /// </summary>
        public int GamerDataUpdateFrame = 0;
        public int PlayerDataUpdateFrame = 0;
        public int LevelDataUpdateFrame = 0;
        public int HostDataUpdateFrame = 0;
        public int BovineDataUpdateFrame = 0;

        // Temp variables for passing avatar data from GameProc to Networking
        public AvatarDescription testAvatarDescription;

        // Messages shown in lobby/InGame screen.
        public string statusMessage;
        /// <summary>
        /// The last-message fields hold the previous text and the currentTime when it changed.
        /// UpdateInGameMessages uses them to blank a message three seconds later.
        /// </summary>
        public string lastStatusMessage;
        public float lastStatusMessageTime;
        public string errorMessage;
        public string lastErrorMessage;
        public float lastErrorMessageTime;
        /// <summary>
        /// Copied from UpdateGame's totalTime on each frame in a session. endTime keeps the value
        /// from the moment the session ended.
        /// </summary>
        public float currentTime;
        public float endTime;

        // Update the lobby screen - creating, finding and joining games.
        public void UpdateLobby(SignedInGamer primaryGamer, bool xboxLive)
        {

            // Check if there is an existing network session.
            if (networkSession == null)
            {
                // Check if any gamers are signed in ( else sign in )...
                if (Gamer.SignedInGamers.Count == 0)
                {
                    // The sign-in guide is opened only when no guide is showing, so later lobby
                    // frames with nobody signed in do not try to open it again.
                    if (!Guide.IsVisible)
                    {
                        // If not then show the signin screen...
                        Guide.ShowSignIn(maxLocalGamers, false);
                    }
                }
                else // Else read user input for options....
                {

                    // Check if create session request...
                    if (createSessionRequest)
                    {
                        // A single space rather than an empty string, so the draw methods still
                        // append the error line but nothing visible prints.
                        errorMessage = " ";
                        CreateSession(primaryGamer, xboxLive);
                    }
                    // check if search session request...
                    else if( searchSessionRequest)
                    {
                        errorMessage = " ";
                        SearchSessions(primaryGamer, xboxLive);
                    }
                    // Check if join session request...
                    else if (joinSessionRequest >= 0)
                    {
                        errorMessage = " ";
                        JoinSession();
                    }
                }
            }
            // Else update the session...
            else
            {
                // Pumps the session while it exists, so session events such as GamerJoined are
                // raised from here before play starts.
                networkSession.Update();
            }
        }

        // Attempt to join one of the available sessions
        // Exceptions:
        //  ( Session May Have Expired) - if a session expires after the list box was populated
        public void JoinSession()
        {
            // Runs over two calls. The first only sets the wait message and joinInProgress, and
            // the second performs the Join. Any exception resets both join fields, so the player
            // can pick again.
            try
            {
                if (!joinInProgress)
                {
                    statusMessage = "Please  Wait  (Attempting  To  Join  Game)";
                    errorMessage = " ";
                    joinInProgress = true;
                }
                else
                {
                    // This should not block, since we have already found these session
                    networkSession = NetworkSession.Join(availableSessions[joinSessionRequest]);
                    // Hook some event handlers
                    HookSessionEvents();
                    joinSessionRequest = -1; // Reset the search
                    joinInProgress = false;
                }
            }
            catch (Exception)
            {
                statusMessage = "Unable  To  Join  Session";
                errorMessage = "(Session May Have Ended)";
                joinSessionRequest = -1;
                joinInProgress = false;
            }
        }

        /// <summary>
        /// Creates a session hosted by primaryGamer in a single pass. It uses PlayerMatch over Xbox
        /// LIVE when xboxLive is true and SystemLink on the local network otherwise, with room for
        /// maxGamers and no private slots. createSessionRequest is cleared on success and on
        /// failure.
        /// </summary>
        public void CreateSession(SignedInGamer primaryGamer, bool xboxLive)
        {
            try
            {
                statusMessage = "Creating Session ";
                // Create the new session (which includes one local player)
                if (xboxLive)
                {
                    networkSession =
                      NetworkSession.Create(NetworkSessionType.PlayerMatch, new SignedInGamer[] { primaryGamer }, maxGamers, 0, null);
                }
                else
                {
                    networkSession =
                      NetworkSession.Create(NetworkSessionType.SystemLink, new SignedInGamer[] { primaryGamer }, maxGamers, 0, null);
                }
                // Hook some event handlers
                HookSessionEvents();
                createSessionRequest = false;
            }
            catch (Exception e)
            {
                // The exception's own text becomes the error shown to the player.
                errorMessage = e.Message;
                createSessionRequest = false;
            }
        }

        /// <summary>
        /// Searches in two calls, like JoinSession. The first sets the wait message, and the second
        /// runs the blocking Find with the same session type CreateSession would use, then fills
        /// the display lists. Every finishing path clears both search flags.
        /// </summary>
        public void SearchSessions(SignedInGamer primaryGamer, bool xboxLive)
        {
            try
            {
                if (!searchInProgress)
                {
                    statusMessage = "Please  Wait  (Searching  For  Sessions)";
                    errorMessage = " ";
                    searchInProgress = true;
                }
                else
                {
                    // Find the available sessions
                    // Exceptions: Network Unavailable
                    if (xboxLive)
                    {
                        availableSessions =
                            NetworkSession.Find(NetworkSessionType.PlayerMatch, new SignedInGamer[] { primaryGamer },
                            null);
                    }
                    else
                    {
                        availableSessions =
                            NetworkSession.Find(NetworkSessionType.SystemLink, new SignedInGamer[] { primaryGamer },
                            null);
                    }
                    // Inform player if no sessions were found
                    if (availableSessions.Count == 0)
                    {
                        // Returns before the lists are rebuilt, so the earlier name and count
                        // lists and showAvailableSessions keep their previous values.
                        statusMessage = "Search  Finished";
                        errorMessage = "No  Network  Sessions  Found";
                        searchInProgress = false;
                        searchSessionRequest = false;
                        return;
                    }
                    // Populate the status message
                    if (availableSessions.Count > 1)
                    {
                        // For example, three sessions give "3  Sessions  Found"; the else branch
                        // covers the singular.
                        statusMessage = availableSessions.Count.ToString() + "  Sessions  Found";
                    }
                    else
                    {
                        statusMessage = "1  Session  Found";
                    }
                    // Display in the list box the names of the sessions found
                    availableSessionsName = new List<string>();
                    availableSessionsNoPlayers = new List<string>();
                    for (int i = 0; i < availableSessions.Count; i++)
                    {
                        // Entries are added in collection order, so index i in both lists matches
                        // availableSessions[i] and joinSessionRequest.
                        availableSessionsName.Add(availableSessions[i].HostGamertag);
                        availableSessionsNoPlayers.Add(availableSessions[i].CurrentGamerCount.ToString());
                    }
                    showAvailableSessions = true;
                    searchInProgress = false;
                    searchSessionRequest = false;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                searchInProgress = false;
                searchSessionRequest = false;
            }
        }

        // Hook new session so we can track session events
        public void HookSessionEvents()
        {
            // Called after every successful Create as well as Join, so the host also sees "Session
            // Joined".
            statusMessage = "Session  Joined ";

            // Handlers are attached to each new session object, since a session created after an
            // earlier one ended has none yet.
            networkSession.GamerJoined += GamerJoinedEventHandler;
            networkSession.GamerLeft += GamerLeftEventHandler;
            networkSession.SessionEnded += SessionEndedEventHandler;
        }

        // Event handler for when new gamers join the session.
        void GamerJoinedEventHandler(object sender, GamerJoinedEventArgs e)
        {
            // Assign each network gamer a NetworkData data object 
            e.Gamer.Tag = new NetworkData();

            // Inform local gamers that a new gamer has join
            statusMessage = e.Gamer.Gamertag + "  Has  Joined";
        }

        // Event handler for when a gamer leaves the session.
        void GamerLeftEventHandler(object sender, GamerLeftEventArgs e)
        {
            // Inform local gamers that a gamer has left
            statusMessage = e.Gamer.Gamertag + "  Has  Left";
        }

        // Event handler for when the host gamer ends the session.
        void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            // Returns the class to the lobby state. This can run inside networkSession.Update,
            // which is why UpdateGame checks for null again before reading packets.
            statusMessage = "Game  Ended";
            // The name of the end reason is shown as the error text.
            errorMessage = e.EndReason.ToString();
            networkSession.Dispose();
            networkSession = null;
            endTime = currentTime;
        }

        /// <summary>
        /// Called every game frame with the local player's state and, on the host, the level timer
        /// and bovine state. It sends each due packet type, pumps the session, refreshes the
        /// message timers, then drains incoming packets for each local gamer. Player and level data
        /// are only sent while levelNo is above 0; host and bovine data only come from a local
        /// gamer that is host.
        /// </summary>
        public void UpdateGame(float totalTime, string playerName, AvatarDescription avatarDescription,
            Vector3 avatarPosition,float avatarDirection, float avatarMovementChange, short lives, short score,
            short levelNo, List<bool> bottleHit,
            short hostTimeRemaining, List<Vector3> bovinePositions, List<float> bovineOrientations, List<Vector2> bovineWanderDirections)
        {

            //Update the game elements every game cycle
            if (networkSession != null)
            {

                currentTime = totalTime;
                // Cleared before the loop so it is true only when a local gamer is host on this
                // frame.
                networkHostLocal = false;
                // Send network data
                foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                {
                    // Gamer Data ( avatar )
                    GamerDataUpdateFrame += 1;
                    // Gamer data is offered every 180 calls, but WriteGamerData only sends to
                    // remotes that have not yet confirmed receipt.
                    if (GamerDataUpdateFrame >= GamerDataUpdateRate)
                    {
                        WriteGamerData((short)PacketTypes.GamerData,gamer, playerName, avatarDescription);
                        GamerDataUpdateFrame = 0;
                    }

                    // Player Data
                    if (levelNo > 0)
                    {
                        PlayerDataUpdateFrame += 1;
                        if (PlayerDataUpdateFrame >= PlayerDataUpdateRate)
                        {
                            WritePlayerData((short)PacketTypes.PlayerData, gamer,  avatarPosition,
                                avatarDirection, avatarMovementChange, lives, score);
                            PlayerDataUpdateFrame = 0;
                        }
                    }

                    // Level Data
                    if (levelNo > 0)
                    {
                        LevelDataUpdateFrame += 1;
                        if (LevelDataUpdateFrame >= LevelDataUpdateRate)

                        {
                            WriteLevelData((short)PacketTypes.LevelData, gamer, levelNo, bottleHit);
                            LevelDataUpdateFrame = 0;
                        }
                    }

                    // Only the host can update the time remaining & bovine positions & networking session settings 
                    if (gamer.IsHost)
                    {
                        // Track the host locally
                        networkHostLocal = true;

                        // Host Data - send the level number and time remaining
                        HostDataUpdateFrame += 1;
                        if (HostDataUpdateFrame >= HostDataUpdateRate)

                        {
                            WriteHostData((short)PacketTypes.HostData, gamer,levelNo,hostTimeRemaining);

                            HostDataUpdateFrame = 0;
                        }

                        // Bovine Data 
                        if (levelNo > 0)
                        {
                            BovineDataUpdateFrame += 1;
                            if (BovineDataUpdateFrame >= BovineDataUpdateRate)
                            {
                                WriteBovineData((short)PacketTypes.BovineData, gamer,
                                    bovinePositions, bovineOrientations);
                                BovineDataUpdateFrame = 0;
                            }
                        }

                        // Set on every host frame so the session may pass the host role to another
                        // gamer if this one leaves.
                        networkSession.AllowHostMigration = true;

                    }
                }

                // Update Session
                networkSession.Update();

                // Update Messages
                UpdateInGameMessages();
            }

            // Receive netowrk data
            if (networkSession != null)
            {
                // networkSession may have become null during the Update call above, so the null
                // check is repeated before reading.
                foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                {
                    // Each local gamer drains its own queue of received packets.
                    ReadIncomingPackets(gamer);
                }
            }



        } // End of UpdateGame.

        /// <summary>
        /// Sends a reliable, in-order packet to each remote gamer separately. The packet holds the
        /// type, this side's received flag for that remote as an acknowledgement, the remote's
        /// received flag, then the avatar description bytes after an Int32 length. Sending to a
        /// remote stops once one of its GamerData packets reports that it has our details.
        /// </summary>
        public void WriteGamerData( short packetType, LocalNetworkGamer gamer, 
            string playerName, AvatarDescription avatarDescription)
        {

            foreach (NetworkGamer remoteGamer in networkSession.RemoteGamers)
            {

                // Tag holds the NetworkData set for this gamer in GamerJoinedEventHandler.
                NetworkData remoteGamerData = remoteGamer.Tag as NetworkData;

                // Once the remote local has confirmed receipt stop sending the data
                if (!remoteGamerData.gamerDetailsRemoteReceived)
                {
                    packetWriter.Write(packetType);
                    // The receiver stores this in its gamerDetailsRemoteReceived, so true here
                    // tells the remote it can stop sending its own details.
                    packetWriter.Write(remoteGamerData.gamerDetailsReceived);
                    // Always false here because of the check above. The receiver reads the length
                    // and avatar bytes only when this flag is false.
                    packetWriter.Write(remoteGamerData.gamerDetailsRemoteReceived);

                    // The length prefix tells the reader how many single bytes follow.
                    packetWriter.Write(avatarDescription.Description.Length);
                    for (int i = 0; i < avatarDescription.Description.Length; i++)
                    {
                        packetWriter.Write(avatarDescription.Description[i]);
                    }

                    // gamerDetailsSent is only displayed by DrawTestInfo.
                    remoteGamerData.gamerDetailsSent = true;
                    // Addressed to this one remote, unlike the other Write methods, which send to
                    // every gamer in the session.
                    gamer.SendData(packetWriter, SendDataOptions.ReliableInOrder, remoteGamer);
                }
            }           
        }

        /// <summary>
        /// Stores the local player's state in its own NetworkData and sends it in order without
        /// reliability. A lost packet is not resent, because the next one, three calls later,
        /// carries fresh values.
        /// </summary>
        public void WritePlayerData( short packetType, LocalNetworkGamer gamer, Vector3 avatarPosition,
            float avatarDirection, float avatarMovementChange, short lives, short score)
        {

            NetworkData data = gamer.Tag as NetworkData;

            data.avatarPositionData = avatarPosition;
            data.avatarDirectionData = avatarDirection;
            data.avatarMovementChangeData = avatarMovementChange;
            data.livesData = lives;
            data.scoreData = score;

            packetWriter.Write(packetType);
            // Only X and Z go on the wire; the receiver rebuilds Y from landOffset, so the local
            // height is not transmitted.
            packetWriter.Write(new Vector2(data.avatarPositionData.X, data.avatarPositionData.Z));
            packetWriter.Write(data.avatarDirectionData);
            packetWriter.Write(data.avatarMovementChangeData);
            // lives and score are shorts, which matches ReadInt16 on the receiving side.
            packetWriter.Write(data.livesData);
            packetWriter.Write(data.scoreData);

            gamer.SendData(packetWriter, SendDataOptions.InOrder);
        }

        /// <summary>
        /// Layout: the type, the level number as an Int16, then exactly 32 booleans, so the reader
        /// can always read a fixed count.
        /// </summary>
        public void WriteLevelData( short packetType, LocalNetworkGamer gamer, short levelNo, List<bool> bottleHit)
        {

            NetworkData data = gamer.Tag as NetworkData;

            packetWriter.Write(packetType);

            data.levelNoData = levelNo;
            data.bottleHitData = bottleHit;

            packetWriter.Write(data.levelNoData);
            // With 5 entries, slots 0 to 4 copy bottleHit and slots 5 to 31 are written as false.
            // Entries beyond index 31 are never sent.
            for (int i = 0; i < 32; i++)
            {
                if (bottleHit.Count > i)
                {
                    if (bottleHit[i] == true)
                    {
                        packetWriter.Write(true);
                    }
                    else
                    {
                        packetWriter.Write(false);
                    }

                }
                else
                {
                    packetWriter.Write(false);
                }

            }

            // Sent reliably so that bottle hits are not lost between sends.
            gamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);
        }

        /// <summary>
        /// Host-only packet holding 32 XZ positions followed by 32 orientations. Both are padded
        /// with zeros, so the size does not depend on how many bovines exist.
        /// </summary>
        public void WriteBovineData( short packetType, LocalNetworkGamer gamer,
            List<Vector3> bovinePositions, List<float> bovineOrientations)
        {

            NetworkData data = gamer.Tag as NetworkData;

            data.bovinePositionsData = bovinePositions;
            data.bovineOrientationsData = bovineOrientations;

            packetWriter.Write(packetType);
            for (int i = 0; i < 32; i++)
            {
                if (bovinePositions.Count > i)
                {
                    // Y is dropped, as with player data; the receiver sets it to landOffset.
                    packetWriter.Write(new Vector2(data.bovinePositionsData[i].X, data.bovinePositionsData[i].Z));
                }
                else
                {
                    packetWriter.Write( Vector2.Zero);
                }
            }

            for (int i = 0; i < 32; i++)
            {
                if (bovineOrientations.Count > i)
                {
                    packetWriter.Write(data.bovineOrientationsData[i]);
                }
                else
                {
                    packetWriter.Write((float)0);
                }
            }

            gamer.SendData(packetWriter, SendDataOptions.InOrder);
        }

        /// <summary>
        /// Sent reliably by the host: the level number and the remaining time, each as a short,
        /// matching the two ReadInt16 calls on receipt.
        /// </summary>
        public void WriteHostData(short packetType, LocalNetworkGamer gamer, short hostLevelNo, short hostTimeRemaining)
        {
            NetworkData data = gamer.Tag as NetworkData;

            packetWriter.Write(packetType);

            data.hostLevelNoData = hostLevelNo;
            data.hostTimeRemainingData = hostTimeRemaining;

            packetWriter.Write(data.hostLevelNoData);
            packetWriter.Write(data.hostTimeRemainingData);

            gamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);
        }

        // Read Incoming Packets identifies the packet type and passes them to the required methods...
        public void ReadIncomingPackets(LocalNetworkGamer gamer)
        {

            // Any exception while reading is swallowed, which also ends reading for this call.
            // Packets still queued are left for the next call.
            try
            {
                // Packet Reader
                while (gamer.IsDataAvailable)
                {
                    NetworkGamer sender;
                    gamer.ReceiveData(packetReader, out sender);

                    // Packets whose sender is a local gamer are skipped, so only remote gamers'
                    // NetworkData is written here.
                    if (!sender.IsLocal)
                    {
                        // Every gamer's Tag is set to a NetworkData in GamerJoinedEventHandler, so
                        // this cast is expected to succeed.
                        NetworkData senderData = sender.Tag as NetworkData;

                        // Identify the packet type and pass the data to the required method
                        PacketTypes packetType = (PacketTypes)packetReader.ReadInt16();

                        // Fields are read in the same order WriteGamerData writes them: the two
                        // flags, then the length-prefixed avatar bytes.
                        if (packetType == PacketTypes.GamerData)
                        {
                            // Gamer Name
                            if (senderData.gamerName == null)
                                senderData.gamerName = sender.Gamertag;

                            // Get gamer profile for picture and region
                            if (senderData.gamerPicture == null)
                            {
                                // A failed profile lookup is ignored, which leaves gamerPicture
                                // null, so the lookup is tried again on the next GamerData packet.
                                try
                                {
                                    GamerProfile profile = sender.GetProfile();

                                    senderData.gamerPicture = profile.GamerPicture;

                                    senderData.gamerRegion = profile.Region.ThreeLetterWindowsRegionName;
                                }
                                catch { }
                            }

                            // Get remote details received flag
                            senderData.gamerDetailsRemoteReceived = packetReader.ReadBoolean();
                            

                            // Get gamer avatar data
                            bool gamerDetailsReceivedTemp = packetReader.ReadBoolean();
                            // The sender writes this flag as false whenever it sends, so in
                            // practice the avatar bytes are read every time.
                            if( gamerDetailsReceivedTemp == false)
                            {
                                int avatarLength = packetReader.ReadInt32();
                                List<byte> avatarDescriptionRead = new List<byte>();
                                for (int i = 0; i < avatarLength; i++)
                                {
                                    avatarDescriptionRead.Add(packetReader.ReadByte());
                                }
                                senderData.gamerAvatarDescription =
                                    new AvatarDescription(avatarDescriptionRead.ToArray());

                                // Marks the avatar as received. WriteGamerData returns this as its
                                // first boolean, which acknowledges receipt to the sender.
                                senderData.gamerDetailsReceived = true;
                            }

                        }

                        if (packetType == PacketTypes.PlayerData)
                        {
                            Vector2 avatarPosition = packetReader.ReadVector2();
                            // Height is not transmitted, so every remote avatar is placed at
                            // landOffset.
                            senderData.avatarPositionData = new Vector3(avatarPosition.X, landOffset
                                , avatarPosition.Y);
                            senderData.avatarDirectionData = packetReader.ReadSingle();
                            senderData.avatarMovementChangeData = packetReader.ReadSingle();
                            senderData.livesData = packetReader.ReadInt16();
                            senderData.scoreData = packetReader.ReadInt16();

                            // Talking state is only refreshed when a PlayerData packet arrives,
                            // about every third frame.
                            if (sender.IsTalking)
                                senderData.gamerTalking = true;
                            else
                                senderData.gamerTalking = false;
                        }

                        if (packetType == PacketTypes.LevelData)
                        {
                            senderData.levelNoData = packetReader.ReadInt16();
                            senderData.bottleHitData = new List<bool>();
                            // Always reads 32 values, matching the fixed count that WriteLevelData
                            // writes.
                            for (int i = 0; i < 32; i++)
                            {
                                senderData.bottleHitData.Add( packetReader.ReadBoolean());
                            }
                        }

                        if (packetType == PacketTypes.HostData)
                        {
                            // hostUpdated and bovinesUpdated are only ever set here, to flag that
                            // fresh host values are waiting in this sender's data.
                            senderData.hostUpdated = true;
                            senderData.hostLevelNoData = packetReader.ReadInt16();
                            senderData.hostTimeRemainingData = packetReader.ReadInt16();
                        }
                            

                        if (packetType == PacketTypes.BovineData)
                        {
                            senderData.bovinesUpdated = true;
                            senderData.bovinePositionsData = new List<Vector3>();
                            // Reads 32 positions and then 32 orientations, mirroring the padded
                            // layout of WriteBovineData.
                            for (int i = 0; i < 32; i++)
                            {
                                Vector2 bovinePosition = packetReader.ReadVector2();
                                senderData.bovinePositionsData.Add(new Vector3(bovinePosition.X, landOffset, bovinePosition.Y));
                            }

                            senderData.bovineOrientationsData = new List<float>();
                            for (int i = 0; i < 32; i++)
                            {
                                senderData.bovineOrientationsData.Add(packetReader.ReadSingle());
                            }

                        }

                    }
                }
            }
            catch { }
        } // End of read packets

        /// <summary>
        /// The height given to every received position, since packets carry only X and Z.
        /// </summary>
        const float landOffset = -250f;

        // Update messages on the In Game screen.  Every 3 seconds.
        public void UpdateInGameMessages()
        {

            //Update the status message - pass it to the last status message and update the time.
            if (statusMessage != lastStatusMessage)
            {
                lastStatusMessage = statusMessage;
                lastStatusMessageTime = currentTime;
            }
            // A status set at time 10 is replaced by a single space once currentTime passes 13.
            // That change then restarts the timer for the blank message.
            if (currentTime > lastStatusMessageTime + 3)
                statusMessage = " ";

            if (errorMessage != lastErrorMessage)
            {
                lastErrorMessage = errorMessage;
                lastErrorMessageTime = currentTime;
            }
            if (currentTime > lastErrorMessageTime + 3)
                errorMessage = " ";

        } 

        // Draw Lobby Messages - for all local gamers ( themselves )
        public void DrawLobbyMessages(GraphicsDeviceManager graphics,
            SpriteBatch spriteBatch, Vector2 messagePosition, 
            SpriteFont fontRegular)
        {

            // Display status and error messages
            string message = string.Empty;
            // Status and error go on separate lines, and each ". " becomes a line break, so
            // multi-sentence messages print one sentence per line.
            if (!string.IsNullOrEmpty(statusMessage))
                message += statusMessage.Replace(". ", ".\n") + "\n";
            if (!string.IsNullOrEmpty(errorMessage))
                message += errorMessage.Replace(". ", ".\n");

            // Centres the text block on messagePosition by moving it back by half its measured
            // size.
            Vector2 textsize = fontRegular.MeasureString(message);
            messagePosition = messagePosition - textsize / 2;
            // Drawn twice, dark red and then orange one pixel down and right, which gives a
            // shadowed look.
            spriteBatch.DrawString(fontRegular, message, messagePosition, Color.DarkRed);
            messagePosition = new Vector2(messagePosition.X + 1, messagePosition.Y + 1);
            spriteBatch.DrawString(fontRegular, message, messagePosition, Color.Orange);

        }

        // Draw In Game Messages - first local gamer data will be displayed top left corner
        public void DrawInGameMessages(GraphicsDeviceManager graphics,
            SpriteBatch spriteBatch, Vector2 messagePosition,
            SpriteFont fontRegular,SpriteFont fontSmall)
        {

            // Nothing is drawn while in the lobby.
            if (networkSession != null)
            {

                // Display bytes sent and received per second
                string message = " S " + networkSession.BytesPerSecondSent.ToString() +
                "   R " + networkSession.BytesPerSecondReceived.ToString();
                spriteBatch.DrawString(fontSmall, message, messagePosition, Color.DarkRed);
                messagePosition = new Vector2(messagePosition.X + 1, messagePosition.Y + 1);
                spriteBatch.DrawString(fontSmall, message, messagePosition, Color.Orange);

                // Display status and error messages
                message = string.Empty;
                if (!string.IsNullOrEmpty(statusMessage))
                    message += statusMessage.Replace(". ", ".\n") + "\n";
                if (!string.IsNullOrEmpty(errorMessage))
                    message += errorMessage.Replace(". ", ".\n");
                // The messages start 20 pixels below the byte counters, plus the one-pixel shadow
                // offset.
                messagePosition = new Vector2(messagePosition.X, messagePosition.Y + 20);
                spriteBatch.DrawString(fontRegular, message, messagePosition, Color.DarkRed);
                messagePosition = new Vector2(messagePosition.X + 1, messagePosition.Y + 1);
                spriteBatch.DrawString(fontRegular, message, messagePosition, Color.Orange);
            }
        }

        // Draw test info - draw gamertags and send and receive packets printing for all gamers.
        public void DrawTestInfo(GraphicsDeviceManager graphics,
            SpriteBatch spriteBatch, Vector2 messagePosition, SpriteFont fontRegular)
        {

            if (networkSession != null)
            {
                // Print out gamertags for debugging
                foreach (NetworkGamer gamer in networkSession.AllGamers)
                {
                    NetworkData data = gamer.Tag as NetworkData;
                    string message = gamer.Gamertag;
                    Color textColour = Color.Black;
                    // At scale 0.6, this origin draws each line up and to the left of
                    // messagePosition.
                    Vector2 textOrigin = new Vector2(100, 150);

                    if (gamer.IsHost)
                    {
                        message += " (host)";
                    }
                    // Values are appended with no separators, so the position components and the
                    // three flags run together after the gamertag.
                    message += data.avatarPositionData.X;
                    message += data.avatarPositionData.Y;
                    message += data.avatarPositionData.Z;
                    message += data.gamerDetailsReceived;
                    message += data.gamerDetailsSent;
                    message += data.gamerDetailsRemoteReceived;

                    if (gamer.IsTalking)
                    {
                        textColour = Color.Yellow;
                    }
                    // Each gamer's line is moved down by 10 pixels.
                    messagePosition = new Vector2(messagePosition.X, messagePosition.Y + 10);
                    spriteBatch.DrawString(fontRegular, message,
                        messagePosition, textColour, 0, textOrigin, 0.6f, SpriteEffects.None, 0);

                }

                // Received bytes come first here and sent bytes second, the reverse of the order
                // in DrawInGameMessages.
                string messagesent = networkSession.BytesPerSecondReceived.ToString() + " R "
        + networkSession.BytesPerSecondSent.ToString() + " S ";
                    Vector2 origin = new Vector2(messagePosition.X, messagePosition.Y + 10); ;
                spriteBatch.DrawString(fontRegular, messagesent,
                    origin, Color.White, 0, Vector2.Zero, 0.6f, SpriteEffects.None, 0);

            }
        } // End of test info



    }
}
