// Stand-in for the game's server: the reply data, one plain-text file per protocol under replies/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace GameServer
{
    /// <summary>
    /// Socket replies: replies/DEST-CMD.txt (or DEST-CMD.VALUE.txt for a request with a field of that value,
    /// e.g. 77-1.worldboss.txt for a battle_type; or DEST-CMD.D-C.VALUE.txt once the last request of D-C had
    /// a field of that value, e.g. 12-14.12-5.101.txt, the player's legion after asking to join 101, unless a request that DEST-CMD.txt
    /// names came later), lines "class Name" (a reply class of the game) and
    /// "member.member[index].member = value". A line "push DEST-CMD" starts a message the server sends
    /// before the reply, in the same form (a push: a resource the action changed, a reward); "push DEST-CMD later"
    /// one it sends after the reply (an event that follows the action, e.g. an auto battle's result). HTTP
    /// replies: replies/PATH (e.g. api/appstore/register.php),
    /// the reply text itself. In a value, {key} is the request's field key and {DEST-CMD:key} that field
    /// of the last request of DEST-CMD, {time} the server's clock (seconds since 1970) and {time+N} N seconds later; '#' starts a comment line.
    /// </summary>
    public class Replies
    {
        private static readonly Regex FIELD = new Regex(@"\{(?:(\d+-\d+):)?(\w+)\}");
        private static readonly Regex TIME = new Regex(@"\{time(?:\+(\d+))?\}");

        private string mFolder;
        private Assembly mGame = typeof(ASObject).Assembly;
        private Dictionary<string, ASObject> mLastRequests = new Dictionary<string, ASObject>();
        // the dest-cmds of mLastRequests, the latest last
        private List<string> mOrder = new List<string>();

        public Replies(string folder)
        {
            mFolder = folder;
        }

        /// <summary>
        /// The reply to a request of dest-cmd, or null when there is no reply file for it; the pushes
        /// it brings are added to pushes ("DEST-CMD" or "DEST-CMD later", and the message).
        /// </summary>
        public object Build(int dest, int cmd, ASObject request, List<KeyValuePair<string, object>> pushes)
        {
            string key = dest + "-" + cmd;
            lock (mLastRequests)
            {
                mLastRequests[key] = request;
                mOrder.Remove(key);
                mOrder.Add(key);
            }
            string plain = Path.Combine(mFolder, key + ".txt");
            string path = plain;
            // the reply after another request (D-C) with a field of a given value, where one is kept: DEST-CMD.D-C.VALUE.txt,
            // unless a request that DEST-CMD.txt names ({D-C:key}) came after it
            foreach (string kept in Directory.GetFiles(mFolder, key + ".*-*.*.txt"))
            {
                // the name's parts: DEST-CMD, D-C and VALUE
                string[] parts = Path.GetFileNameWithoutExtension(kept).Split(new char[] { '.' }, 3);
                ASObject last;
                lock (mLastRequests)
                {
                    if (!mLastRequests.TryGetValue(parts[1], out last) || last == null) continue;
                    bool sent = false;
                    foreach (object field in last.Values) sent |= Convert.ToString(field, CultureInfo.InvariantCulture) == parts[2];
                    bool later = false;
                    foreach (Match m in FIELD.Matches(File.Exists(plain) ? File.ReadAllText(plain) : string.Empty))
                    {
                        later |= m.Groups[1].Success && mOrder.IndexOf(m.Groups[1].Value) > mOrder.IndexOf(parts[1]);
                    }
                    if (sent && !later) path = kept;
                }
            }
            // the reply to a request with a field of a given value, where one is kept: DEST-CMD.VALUE.txt
            if (request != null)
            {
                foreach (object field in request.Values)
                {
                    string kept = Path.Combine(mFolder, key + "." + Convert.ToString(field, CultureInfo.InvariantCulture) + ".txt");
                    if (File.Exists(kept)) path = kept;
                }
            }
            if (!File.Exists(path)) return null;

            object reply = null;
            object message = null;
            string push = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("push "))
                {
                    push = line.Substring(5).Trim();
                    message = null;
                    continue;
                }
                if (line.StartsWith("class "))
                {
                    string name = line.Substring(6).Trim();
                    Type type = mGame.GetType(name);
                    if (type == null) throw new InvalidDataException(path + ": no reply class " + name);
                    message = Activator.CreateInstance(type);
                    if (push == null) reply = message;
                    else pushes.Add(new KeyValuePair<string, object>(push, message));
                    continue;
                }
                int equals = line.IndexOf('=');
                if (message == null || equals < 0) throw new InvalidDataException(path + ": can't read \"" + line + "\"");
                string value = Fill(line.Substring(equals + 1).Trim(), request);
                Set(message, line.Substring(0, equals).Trim().Split('.'), 0, value);
            }
            return reply;
        }

        /// <summary>
        /// The HTTP reply of a path, or null when there is no reply file for it.
        /// </summary>
        public string Text(string path, ASObject fields)
        {
            string file = Path.Combine(mFolder, path);
            if (!File.Exists(file)) return null;
            return Fill(File.ReadAllText(file, Encoding.UTF8).Trim(), fields);
        }

        private string Fill(string text, ASObject request)
        {
            text = TIME.Replace(text, m => (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + (m.Groups[1].Success ? long.Parse(m.Groups[1].Value) : 0)).ToString(CultureInfo.InvariantCulture));
            return FIELD.Replace(text, delegate(Match m)
            {
                ASObject source = request;
                if (m.Groups[1].Success)
                {
                    lock (mLastRequests)
                    {
                        mLastRequests.TryGetValue(m.Groups[1].Value, out source);
                    }
                }
                object value = source != null ? source[m.Groups[2].Value] : null;
                return value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : string.Empty;
            });
        }

        // Sets the member path[i..] of target to value, making the objects, lists and arrays on the way
        private void Set(object target, string[] path, int i, string value)
        {
            string name = path[i];
            int index = -1;
            int bracket = name.IndexOf('[');
            if (bracket > 0)
            {
                index = int.Parse(name.Substring(bracket + 1, name.Length - bracket - 2));
                name = name.Substring(0, bracket);
            }
            // the reply classes hold their members as public fields
            FieldInfo field = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field == null) throw new InvalidDataException(target.GetType().Name + " has no member " + name);
            Type type = field.FieldType;
            bool last = i == path.Length - 1;

            if (index < 0)
            {
                object child = last ? ToType(value, type) : (field.GetValue(target) ?? Activator.CreateInstance(type));
                field.SetValue(target, child);
                if (!last) Set(child, path, i + 1, value);
                return;
            }

            Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            IList list = (IList)field.GetValue(target);
            if (type.IsArray)
            {
                if (list == null || list.Count <= index)
                {
                    Array grown = Array.CreateInstance(itemType, index + 1);
                    if (list != null) ((Array)list).CopyTo(grown, 0);
                    list = grown;
                }
            }
            else
            {
                if (list == null) list = (IList)Activator.CreateInstance(type);
                while (list.Count <= index) list.Add(itemType.IsValueType ? Activator.CreateInstance(itemType) : null);
            }
            field.SetValue(target, list);
            if (last)
            {
                list[index] = ToType(value, itemType);
                return;
            }
            object item = list[index] ?? Activator.CreateInstance(itemType);
            list[index] = item;
            Set(item, path, i + 1, value);
        }

        // An empty value (a request field that was not sent) is the type's default, an empty string for a string
        private static object ToType(string value, Type type)
        {
            return TypeHelper.ChangeType(value.Length == 0 && type != typeof(string) ? null : value, type);
        }
    }
}
