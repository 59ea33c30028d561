// Stand-in for the XMPP library (client, multi-user chat rooms) and its server: an in-process room server driven by RoomServer.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;
using XMPP.protocol.client;
using XMPP.protocol.x.muc;

namespace XMPP
{
    public class XMPPClient
    {
        public enum ConnectType { DISCONNECT, CONNECTING, CONNECT, DISCONNECT4RESOURCECONFLICT }

        public enum DisConnType { NONE, CONNECTFAIL, RESOURCECONFLICT, ENTERBACKGROUND, SERVERCLOSE }

        public enum MessageType { chat }

        public class Config
        {
            public string host;
            public int port;
            public string username;
            public string password;
            public string resource;
        }

        public delegate void XMPPClientConnectCallback(XMPPClient client);
        public delegate void XMPPClientDisConnectCallback(XMPPClient client, DisConnType type);
        public delegate void XMPPClientReConnectingCallback(XMPPClient client);
        public delegate void XMPPClientReceivedMessageCallback(XMPPClient client, string message, string username, MessageType type);

        public Config config;
        public bool debug;
        public ConnectType connectType = ConnectType.DISCONNECT;
        public XMPPClientConnectCallback connectCallback;
        public XMPPClientDisConnectCallback disConnectCallback;
        public XMPPClientReConnectingCallback reConnectingCallback;
        public XMPPClientReceivedMessageCallback receivedMessageCallback;

        public XMPPClient(Config config)
        {
            this.config = config;
        }

        // Succeeds for a non-empty host that is not under the reserved ".invalid" (no socket is opened); the answer comes
        // on the next frame.
        public void connect()
        {
            if (connectType == ConnectType.CONNECT || connectType == ConnectType.CONNECTING)
            {
                return;
            }
            connectType = ConnectType.CONNECTING;
            Loop.Post(() =>
            {
                if (connectType != ConnectType.CONNECTING)
                {
                    return;
                }
                if (config != null && !string.IsNullOrEmpty(config.host) && !config.host.EndsWith(".invalid"))
                {
                    connectType = ConnectType.CONNECT;
                    RoomServer.AddClient(this);
                    connectCallback?.Invoke(this);
                }
                else
                {
                    connectType = ConnectType.DISCONNECT;
                    disConnectCallback?.Invoke(this, DisConnType.CONNECTFAIL);
                }
            });
        }

        // Closes the stream: the client leaves every room it is in. No callback, as the caller asked for it.
        public void disConnect()
        {
            connectType = ConnectType.DISCONNECT;
            RoomServer.RemoveClient(this);
        }
    }

    public class XMPPRoom
    {
        public class Config
        {
            public string roomid;
            public string service;
            public string nickname;
            public string password;

            public Config(string roomid, string service)
            {
                this.roomid = roomid;
                this.service = service;
            }
        }

        public delegate void RoomJoinHandle(XMPPRoom room);
        public delegate void RoomJoinCallback(XMPPRoom room, Affiliation affiliation, Role role);
        public delegate void RoomJoinFailCallback(XMPPRoom room, ErrorType type, ErrorCode code);
        public delegate void RoomWillJoinCallback(XMPPRoom room, RoomJoinHandle handle);
        public delegate void RoomLeaveCallback(XMPPRoom room);
        public delegate void RoomBeKickCallback(XMPPRoom room, string reason);
        public delegate void RoomReceivedMessageCallback(XMPPRoom room, string nickname, string message);

        public Config config;
        internal XMPPClient client;
        public RoomJoinCallback joinCallback;
        public RoomJoinFailCallback joinFailCallback;
        public RoomWillJoinCallback roomWillJoinCallback;
        public RoomLeaveCallback leaveCallback;
        public RoomBeKickCallback beKickCallback;
        public RoomReceivedMessageCallback receivedMessageCallback;

        public XMPPRoom(Config config)
        {
            this.config = config;
        }

        // Joins on the next frame if the client is connected and the room has an id; any password is accepted.
        public void join(XMPPClient client)
        {
            this.client = client;
            Loop.Post(() =>
            {
                if (client == null || client.connectType != XMPPClient.ConnectType.CONNECT || string.IsNullOrEmpty(config.roomid))
                {
                    joinFailCallback?.Invoke(this, ErrorType.cancel, ErrorCode.NotFound);
                    return;
                }
                RoomServer.AddOccupant(this);
                joinCallback?.Invoke(this, Affiliation.member, Role.participant);
            });
        }

        public void leave()
        {
            RoomServer.RemoveOccupant(this);
            Loop.Post(() => leaveCallback?.Invoke(this));
        }

        // Kept in the room's outbox and echoed to every occupant, the sender included (MUC). Dropped when not joined.
        public void sendMessage(string msg)
        {
            if (RoomServer.IsOccupant(this))
            {
                RoomServer.Send(config.roomid, msg, config.nickname);
            }
        }
    }

    // Stand-in driver (tests, player program): the room server's side of every room.
    public static class RoomServer
    {
        static readonly object sync = new object();
        static readonly List<XMPPClient> clients = new List<XMPPClient>();
        static readonly Dictionary<string, List<XMPPRoom>> occupants = new Dictionary<string, List<XMPPRoom>>();
        static readonly Dictionary<string, List<string>> outboxes = new Dictionary<string, List<string>>();

        // (roomid, message): a client sent a message to a room.
        public static event Action<string, string> Sent;

        // Every message a client sent to that room, in order (a copy).
        public static List<string> Outbox(string roomid)
        {
            lock (sync)
            {
                return outboxes.TryGetValue(roomid, out var list) ? new List<string>(list) : new List<string>();
            }
        }

        // Room ids with at least one occupant.
        public static IEnumerable<string> JoinedRooms
        {
            get
            {
                lock (sync)
                {
                    return occupants.Where(p => p.Value.Count > 0).Select(p => p.Key).ToList();
                }
            }
        }

        // Delivers a message to every occupant of the room on the loop, as sent by `nickname`.
        public static void Post(string roomid, string message, string nickname = "server")
        {
            Loop.Post(() =>
            {
                foreach (XMPPRoom room in Occupants(roomid))
                {
                    if (IsOccupant(room))
                    {
                        room.receivedMessageCallback?.Invoke(room, nickname, message);
                    }
                }
            });
        }

        // The loudspeaker: delivers a chat message to every connected client on the loop.
        public static void Broadcast(string message, string username = "louder")
        {
            Loop.Post(() =>
            {
                List<XMPPClient> list;
                lock (sync)
                {
                    list = new List<XMPPClient>(clients);
                }
                foreach (XMPPClient client in list)
                {
                    if (client.connectType == XMPPClient.ConnectType.CONNECT)
                    {
                        client.receivedMessageCallback?.Invoke(client, message, username, XMPPClient.MessageType.chat);
                    }
                }
            });
        }

        // The server drops every connected client (a resource conflict when another device logs in with the account);
        // each hears it through its disconnect callback on the loop. NONE: the network is lost for a moment and the library
        // connects again by itself (reconnecting, then connected).
        public static void Drop(XMPPClient.DisConnType type)
        {
            List<XMPPClient> list;
            lock (sync)
            {
                list = clients.Where(c => c.connectType == XMPPClient.ConnectType.CONNECT).ToList();
            }
            foreach (XMPPClient client in list)
            {
                client.disConnect();
                if (type == XMPPClient.DisConnType.NONE)
                {
                    Loop.Post(() => { client.reConnectingCallback?.Invoke(client); client.connect(); });
                    continue;
                }
                if (type == XMPPClient.DisConnType.RESOURCECONFLICT)
                {
                    client.connectType = XMPPClient.ConnectType.DISCONNECT4RESOURCECONFLICT;
                }
                Loop.Post(() => client.disConnectCallback?.Invoke(client, type));
            }
        }

        public static void Reset()
        {
            lock (sync)
            {
                clients.Clear();
                occupants.Clear();
                outboxes.Clear();
            }
            Sent = null;
        }

        internal static void Send(string roomid, string message, string nickname)
        {
            lock (sync)
            {
                if (!outboxes.TryGetValue(roomid, out var list))
                {
                    outboxes[roomid] = list = new List<string>();
                }
                list.Add(message);
            }
            Sent?.Invoke(roomid, message);
            Post(roomid, message, nickname);
        }

        internal static void AddClient(XMPPClient client)
        {
            lock (sync)
            {
                if (!clients.Contains(client))
                {
                    clients.Add(client);
                }
            }
        }

        internal static void RemoveClient(XMPPClient client)
        {
            lock (sync)
            {
                clients.Remove(client);
                foreach (List<XMPPRoom> rooms in occupants.Values)
                {
                    rooms.RemoveAll(r => r.client == client);
                }
            }
        }

        internal static void AddOccupant(XMPPRoom room)
        {
            lock (sync)
            {
                RemoveOccupantLocked(room);
                if (!occupants.TryGetValue(room.config.roomid, out var list))
                {
                    occupants[room.config.roomid] = list = new List<XMPPRoom>();
                }
                list.Add(room);
            }
        }

        internal static void RemoveOccupant(XMPPRoom room)
        {
            lock (sync)
            {
                RemoveOccupantLocked(room);
            }
        }

        internal static bool IsOccupant(XMPPRoom room)
        {
            lock (sync)
            {
                return room.config.roomid != null && occupants.TryGetValue(room.config.roomid, out var list) && list.Contains(room);
            }
        }

        static void RemoveOccupantLocked(XMPPRoom room)
        {
            foreach (List<XMPPRoom> list in occupants.Values)
            {
                list.Remove(room);
            }
        }

        static List<XMPPRoom> Occupants(string roomid)
        {
            lock (sync)
            {
                return occupants.TryGetValue(roomid, out var list) ? new List<XMPPRoom>(list) : new List<XMPPRoom>();
            }
        }
    }
}

namespace XMPP.protocol.client
{
    public enum ErrorType { cancel, modify, auth, wait }

    public enum ErrorCode { NotFound = 404 }
}

namespace XMPP.protocol.x.muc
{
    public enum Affiliation { none, owner, admin, member }

    public enum Role { none, moderator, participant }
}

// Namespaces that src imports but takes nothing from; a namespace exists only with a type in it.
namespace XMPP.sasl
{
    internal static class Placeholder
    {
    }
}

namespace XMPP.tls
{
    internal static class Placeholder
    {
    }
}

namespace XMPP.dns
{
    internal static class Placeholder
    {
    }
}

namespace XMPP.protocol.stream
{
    internal static class Placeholder
    {
    }
}
