// Stand-in for the client network library (namespaces A and NatureEncodeClient): the bases of the game and lobby
// connections and the byte helpers. Sending hands the packet to the server stand-in (stubs/GameServer); its replies
// come back through receive on a later frame of the loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace A
{
    /// <summary>What the library knows of a connection: sending, and the calls it makes back into the program.</summary>
    public abstract class Connection
    {
        public bool connected { get; private set; }

        /// <summary>Opens the connection to the server (again, after a close).</summary>
        public void connect()
        {
            if (connected) return;
            connected = true;
            GameServer.Server.Opened(this);
        }
        /// <summary>Sends a packet to the server; false when the connection is closed.</summary>
        public virtual bool su(byte[] data)
        {
            if (!connected || data == null) return false;
            GameServer.Server.Receive(this, data);
            return true;
        }
        public bool Send(byte[] data) { return su(data); }
        /// <summary>Closes the connection; the library acknowledges it through distroiedACK on a later frame.</summary>
        public void close(string reason)
        {
            if (!connected) return;
            connected = false;
            GameServer.Server.Closed(this, reason);
        }
        internal void Acknowledge(string reason) { connected = false; distroiedACK(reason); }
        internal void Drop() { connected = false; }
        public abstract void receive(byte[] data);
        public virtual void distroiedACK(string reason) { }
        public virtual void tick() { }
        public virtual void graphicThreadTick() { }
        public virtual void startReconnect() { }
        public virtual void endReconnect() { }
    }

    public class GroupInfo { }
    public class PlayerInfo { }

    /// <summary>A game service's connection.</summary>
    public abstract class NetWork : Connection
    {
        public virtual void receiveGroup(byte[] data, GroupInfo group, PlayerInfo player) { }
    }

    /// <summary>Packet building: strings as a 2-byte big-endian byte length and UTF-16 (se), or a 4-byte one (sf);
    /// sd joins parts into one packet.</summary>
    public static class be
    {
        public static byte[] se(string s) { return Prefixed(Encoding.Unicode.GetBytes(s ?? ""), 2); }
        public static byte[] sf(string s) { return Prefixed(Encoding.Unicode.GetBytes(s ?? ""), 4); }
        public static byte[] sd(this string s) { return se(s); }
        public static byte[] sd(this byte[][] parts) { return parts.Where(p => p != null).SelectMany(p => p).ToArray(); }
        public static byte[] sd(byte[] first, params byte[][] rest) { return sd(new[] { first }.Concat(rest).ToArray()); }

        static byte[] Prefixed(byte[] body, int size)
        {
            byte[] packet = new byte[size + body.Length];
            for (int i = 0; i < size; i++) packet[i] = (byte)(body.Length >> (8 * (size - 1 - i)));
            Array.Copy(body, 0, packet, size, body.Length);
            return packet;
        }
    }
}

namespace NatureEncodeClient
{
    public class NatureGroup { }
    public class NaturePlayer { }

    /// <summary>The lobby's connection.</summary>
    public abstract class LoopClient : A.Connection
    {
        public virtual void receiveGroup(byte[] data, NatureGroup group, NaturePlayer player) { }
    }
}
