// Stand-in for the game server: it answers from a script of rules "request-prefix => reply" that the one who runs the
// program writes (player commands `rule`, `push`); a request with no rule is printed and gets no reply. Replies reach
// the connection's receive on a later frame of the loop. Packets are written as hex bytes, with plain forms:
// "text" (a string as the client library encodes it: 2-byte length, UTF-16), u1:N u2:N u3:N u4:N u8:N (big-endian numbers).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace GameServer
{
    public static class Server
    {
        class Rule { public string kind; public bool open; public byte[] prefix; public List<byte[]> replies = new List<byte[]>(); public bool close; }
        static readonly List<Rule> s_rules = new List<Rule>();
        static readonly List<KeyValuePair<A.Connection, string>> s_open = new List<KeyValuePair<A.Connection, string>>();
        static readonly List<KeyValuePair<int, Action>> s_pending = new List<KeyValuePair<int, Action>>();
        static bool s_hooked;
        /// <summary>Every request the server got, in order (for the one who runs it).</summary>
        public static readonly List<byte[]> received = new List<byte[]>();

        /// <summary>Clears the script and the connections (a fresh start).</summary>
        public static void Reset()
        {
            foreach (var c in s_open) c.Key.Drop();   // a server started afresh holds no connection: the old ones are dead
            s_rules.Clear(); s_open.Clear(); s_pending.Clear(); received.Clear();
            s_hooked = false;
        }

        /// <summary>A rule "[game|lobby] PREFIX => REPLY [; REPLY ...] [; close]": later rules are tried first. A rule may name
        /// the connection it answers on; its request "open" is the connection's opening (the library's login to the service).</summary>
        public static void AddRule(string line)
        {
            int arrow = line.IndexOf("=>", StringComparison.Ordinal);
            if (arrow < 0) throw new FormatException("a rule is REQUEST-PREFIX => REPLY");
            string request = line.Substring(0, arrow).Trim(), kind = null;
            if (request.StartsWith("game ") || request.StartsWith("lobby ")) { kind = request.Substring(0, request.IndexOf(' ')); request = request.Substring(kind.Length).Trim(); }
            Rule rule = new Rule { kind = kind, open = request == "open", prefix = request == "open" ? new byte[0] : Parse(request) };
            foreach (string part in line.Substring(arrow + 2).Split(';').Select(p => p.Trim()).Where(p => p.Length > 0))
                if (part == "close") rule.close = true; else rule.replies.Add(Parse(part));
            s_rules.Insert(0, rule);
        }

        /// <summary>A packet the server sends unasked, to the lobby connection or, with "game", the game's.</summary>
        public static void Push(string line)
        {
            string kind = "lobby";
            line = line.Trim();
            if (line.StartsWith("game ")) { kind = "game"; line = line.Substring(5); }
            else if (line.StartsWith("lobby ")) line = line.Substring(6);
            A.Connection to = s_open.LastOrDefault(c => c.Value == kind).Key;
            if (to == null) { Console.WriteLine("[server] no " + kind + " connection to push to"); return; }
            bool close = false;
            foreach (string part in line.Split(';').Select(p => p.Trim()).Where(p => p.Length > 0))
                if (part == "close") close = true; else Deliver(to, Parse(part));
            if (close) Later(() => to.close("closed by server"));
        }

        internal static void Opened(A.Connection c)
        {
            string kind = c is A.NetWork ? "game" : "lobby";
            s_open.Add(new KeyValuePair<A.Connection, string>(c, kind));
            Hook();
            Rule rule = s_rules.FirstOrDefault(r => r.open && (r.kind == null || r.kind == kind));
            if (rule == null) return;
            Console.WriteLine("[server] <- (" + kind + " connection opened)");
            foreach (byte[] reply in rule.replies) Deliver(c, reply);
        }
        /// <summary>A connection closed (by the client or the server): acknowledged on a later frame.</summary>
        internal static void Closed(A.Connection c, string reason)
        {
            s_open.RemoveAll(p => p.Key == c);
            Console.WriteLine("[server] connection closed: " + reason);
            Later(() => c.Acknowledge(reason));
        }

        internal static void Receive(A.Connection from, byte[] data)
        {
            received.Add(data);
            Console.WriteLine("[server] <- " + Hex(data));
            string kind = s_open.FirstOrDefault(p => p.Key == from).Value;
            Rule rule = s_rules.FirstOrDefault(r => !r.open && (r.kind == null || r.kind == kind) && r.prefix.Length <= data.Length && r.prefix.SequenceEqual(data.Take(r.prefix.Length)));
            if (rule == null) { Console.WriteLine("[server] no rule for it: no reply"); return; }
            foreach (byte[] reply in rule.replies) Deliver(from, reply);
            if (rule.close) Later(() => from.close("closed by server"));
        }

        static void Deliver(A.Connection to, byte[] packet)
        {
            Later(() =>
            {
                if (!to.connected) return;
                Console.WriteLine("[server] -> " + Hex(packet));
                to.receive(packet);
            });
        }

        static void Later(Action a) { Hook(); s_pending.Add(new KeyValuePair<int, Action>(Time.frameCount, a)); }
        static void Hook()
        {
            if (s_hooked) return;
            s_hooked = true;
            Loop.onUpdate += () =>
            {
                foreach (var p in s_pending.ToArray())
                    if (p.Key < Time.frameCount) { s_pending.Remove(p); try { p.Value(); } catch (Exception e) { Debug.LogException(e); } }
            };
        }

        public static string Hex(byte[] data) { return BitConverter.ToString(data).Replace("-", " ").ToLowerInvariant(); }

        /// <summary>Hex bytes (spaces optional), "text", uN:value.</summary>
        public static byte[] Parse(string text)
        {
            List<byte> bytes = new List<byte>();
            int i = 0;
            text = text.Trim();
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '"')
                {
                    int end = text.IndexOf('"', i + 1);
                    if (end < 0) throw new FormatException("unclosed string in " + text);
                    bytes.AddRange(A.be.se(text.Substring(i + 1, end - i - 1)));
                    i = end + 1;
                }
                else if (c == 'u' && i + 2 < text.Length && text[i + 2] == ':')
                {
                    int size = text[i + 1] - '0', end = i + 3;
                    while (end < text.Length && !char.IsWhiteSpace(text[end])) end++;
                    ulong v = ulong.Parse(text.Substring(i + 3, end - i - 3), CultureInfo.InvariantCulture);
                    for (int k = size - 1; k >= 0; k--) bytes.Add((byte)(v >> (8 * k)));
                    i = end;
                }
                else
                {
                    if (i + 1 >= text.Length) throw new FormatException("odd hex digit in " + text);
                    bytes.Add(byte.Parse(text.Substring(i, 2), NumberStyles.HexNumber));
                    i += 2;
                }
            }
            return bytes.ToArray();
        }
    }
}
