using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Plays Unity's part for the game: boots the first scene, runs frames and executes the typed
    /// commands (click, type, drag, key, wait, show, open, request, focus, quit). Tests call it directly.
    /// </summary>
    public static class Host
    {
        private const float SETTLE_MAX_SECONDS = 30f;
        private const float SETTLE_STEP_SECONDS = 0.5f;

        private static int m_LogCursor;

        /// <summary>True once a "quit" command ran.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// What the prefabs hold that the code can't show: lengths of the script array fields that the
        /// code indexes and that a blank placeholder would leave empty ("Class.field" -> entries), where
        /// blank children sit, the scripts they or a prefab of another name carry, and which are hidden.
        /// </summary>
        public static void Configure()
        {
            Dictionary<string, int> lengths = EngineHost.ArrayLengths;
            lengths["ChangeUnit.units"] = 2;                  // cycles through the units
            lengths["ChangeLobbyBg.backgrounds"] = 2;         // cycles through the backgrounds
            lengths["Forging_SkillUp.skills_btn"] = 4;        // one button per skill id of the character
            lengths["Popup_Options.buttons_obj"] = 7;         // indexes 0..6
            lengths["Popup_GachaInfo.tab_Objs"] = Enum.GetValues(typeof(ENUM.GACHA_TAB_TYPE)).Length;
            EngineHost.FieldParents["SelectUnitView.unitOneSlot_obj"] = "unitRoot_obj"; // the row template sits in the list root
            EngineHost.FieldParents["Member_Top.reChargeTime_Text"] = "ReChargeTime_Box"; // the countdown has its own box, hidden at full stamina
            EngineHost.PrefabScripts["Equip_Top"] = "Member_Top";                     // the panels' top bar
            EngineHost.InactiveFields.Add("Member_Top.GuildCoin_Obj");                 // shown on MythMonster only
            EngineHost.FieldParents["Member_Top.GuildCoin_Text"] = "GuildCoin_Obj";   // each amount sits in the box that shows it
            EngineHost.FieldParents["Member_Top.GemAmount_Text"] = "Gem_Obj";
            EngineHost.FieldScripts["Popup_Setting.exchangeCode_obj"] = "ExchangeCode"; // the redeem section carries its script
            EngineHost.FieldParents["Popup_CaveFinish.itemLayoutObj"] = "itemSnap"; // the page template sits in the snap's pages
            EngineHost.InactiveFields.Add("Popup_CaveFinish.itemLayoutObj");           // a hidden template, not a page
            EngineHost.InactiveFields.Add("Popup_ChoiceServer.server_text");           // hidden row template
            EngineHost.InactiveFields.Add("Popup_CommonObtain.item_obj");              // hidden slot template
            EngineHost.InactiveFields.Add("Popup_CaveDrop.item_Obj");                  // hidden slot templates
            EngineHost.InactiveFields.Add("Popup_CaveBuffList.buff_Obj");
            EngineHost.InactiveFields.Add("Popup_RecoverStamina.itemOneSlot_obj");
            EngineHost.InactiveFields.Add("Popup_GachaInfo.item_Obj");
            EngineHost.FieldParents["PartyUnitSelect_Main.use_btn"] = "detail_obj";  // the use button sits in the detail frame
            EngineHost.InactiveFields.Add("PartyUnitSelect_Main.detail_obj");          // closed until a card asks for it
            EngineHost.InactiveFields.Add("PartyUnitSelect_Main.partyFrame_obj");      // the card template
            EngineHost.FieldParents["PartyFrame.lockWord_Image"] = "lock_Obj";        // the lock's word goes with the lock
            EngineHost.InactiveFields.Add("Popup_SelectUnit.unitOneSlot_obj");         // the row template
            EngineHost.InactiveFields.UnionWith(new[] { "Unit_OneSlot.leaderIcon_obj", "Unit_OneSlot.bounsEffect_image", "Unit_OneSlot.bonus_text" }); // a row's marks, hidden until its state shows them
        }

        /// <summary>
        /// Resets the engine, then starts the first scene: a root "GameManager" holding the game manager,
        /// and runs frames until the title has the server list (its touch to start works from then on)
        /// and nothing is loading. Returns the log lines written.
        /// </summary>
        public static List<string> Boot()
        {
            EngineHost.Reset();
            m_LogCursor = 0;
            QuitRequested = false;
            Configure();
            new GameObject("GameManager").AddComponent<GameManager>();
            EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Title" && GameAPI.Instance.GetServer_List() != null, SETTLE_MAX_SECONDS);
            Settle();
            return NewLogLines();
        }

        /// <summary>Runs one command line and the frames after it; returns what it prints.</summary>
        public static List<string> Execute(string line)
        {
            List<string> output = new List<string>();
            string trimmed = (line ?? "").Trim();
            if (trimmed.Length == 0 || trimmed.StartsWith("#")) return output;
            int space = trimmed.IndexOf(' ');
            string command = (space < 0 ? trimmed : trimmed.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? "" : trimmed.Substring(space + 1).Trim();
            try
            {
                switch (command)
                {
                    case "click": Click(rest, output); break;
                    case "type": TypeText(rest, output); break;
                    case "drag": Drag(rest, output); break;
                    case "key": Key(rest, output); break;
                    case "wait": Wait(rest, output); break;
                    case "show": output.AddRange(EngineHost.Show().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)); break;
                    case "open": Open(rest, output); break;
                    case "request": Request(rest, output); break;
                    case "focus": Focus(rest, output); break;
                    case "quit": QuitRequested = true; break;
                    default: output.Add("unknown command: " + command); break;
                }
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                string where = e.TargetSite != null && e.TargetSite.DeclaringType != null ? " (in " + e.TargetSite.DeclaringType.Name + "." + e.TargetSite.Name + ")" : "";
                output.Add("error: " + e.GetType().Name + ": " + e.Message + where);
            }
            output.AddRange(NewLogLines());
            return output;
        }

        /// <summary>The active object at a path as "show" prints it, else as GameObject.Find takes it.</summary>
        public static GameObject FindObject(string path)
        {
            return EngineHost.Find(path) ?? GameObject.Find(path);
        }

        /// <summary>
        /// Runs frames until no request is out, no scene is changing and input is not locked (bounded),
        /// plus half a second for what starts after that (transitions, chained requests).
        /// </summary>
        public static void Settle()
        {
            float waited = 0f;
            do
            {
                EngineHost.RunUntil(() => !IsBusy(), SETTLE_MAX_SECONDS - waited);
                EngineHost.Run(SETTLE_STEP_SECONDS);
                waited += SETTLE_STEP_SECONDS;
            } while (IsBusy() && waited < SETTLE_MAX_SECONDS);
        }

        private static bool IsBusy()
        {
            GameManager manager = GameManager.Instance;
            return GameAPI.Instance.IsQuerying || (manager != null && (manager.IsChangingScene || manager.IsButtonLocked));
        }

        private static List<string> NewLogLines()
        {
            List<string> lines = new List<string>();
            List<string> log = EngineHost.Log;
            if (m_LogCursor > log.Count) m_LogCursor = 0;
            for (; m_LogCursor < log.Count; m_LogCursor++) lines.Add("log: " + log[m_LogCursor]);
            return lines;
        }

        private static void Click(string path, List<string> output)
        {
            GameObject go = FindObject(path);
            if (go == null) { output.Add("no object: " + path); return; }
            EngineHost.Click(go);
            Settle();
        }

        private static void TypeText(string rest, List<string> output)
        {
            string text;
            GameObject go = FindLongestPath(rest, out text);
            if (go == null) { output.Add("no object: " + rest); return; }
            if (go.GetComponents<UnityEngine.UI.InputField>().Length == 0) { output.Add("no input field: " + go.name); return; }
            EngineHost.Type(go, text);
            Settle();
        }

        private static void Drag(string rest, List<string> output)
        {
            int space = rest.LastIndexOf(' ');
            float dx;
            if (space < 0 || !float.TryParse(rest.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out dx))
            {
                output.Add("usage: drag <path> <dx>");
                return;
            }
            string path = rest.Substring(0, space).Trim();
            GameObject go = FindObject(path);
            if (go == null) { output.Add("no object: " + path); return; }
            EngineHost.Drag(go, dx);
            Settle();
        }

        private static void Key(string name, List<string> output)
        {
            KeyCode key;
            if (!Enum.TryParse(name, true, out key)) { output.Add("unknown key: " + name); return; }
            EngineHost.PressKey(key);
            EngineHost.Frame();
            Settle();
        }

        private static void Wait(string seconds, List<string> output)
        {
            float value;
            if (!float.TryParse(seconds, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) { output.Add("usage: wait <seconds>"); return; }
            EngineHost.Run(value);
        }

        /// <summary>focus &lt;true|false&gt;: the application's focus changes (a phone pausing or resuming it); prints the device's pending local notifications.</summary>
        private static void Focus(string value, List<string> output)
        {
            bool focus;
            if (!bool.TryParse(value, out focus)) { output.Add("usage: focus <true|false>"); return; }
            EngineHost.ApplicationFocus(focus);
            Settle();
            output.Add("local notifications: " + ElneRo.API.Notifications.Count);
            foreach (ElneRo.API.LocalNotification n in ElneRo.API.Notifications) output.Add("  in " + n.delaySeconds + "s: " + n.title + " " + n.message);
        }

        /// <summary>The object at the longest leading part of rest that is a path; the remainder goes to text.</summary>
        private static GameObject FindLongestPath(string rest, out string text)
        {
            for (int end = rest.Length; end > 0; end = rest.LastIndexOf(' ', end - 1))
            {
                GameObject go = FindObject(rest.Substring(0, end).Trim());
                if (go != null)
                {
                    text = end < rest.Length ? rest.Substring(end + 1) : "";
                    return go;
                }
            }
            text = "";
            return null;
        }

        /// <summary>
        /// open &lt;PopPanelType|GamePanelType&gt; [args]: stores the args as the panel's info (a GamePanelType
        /// takes an optional PanelType part first, Main by default), then shows it. A bare name is looked up
        /// as a PopPanelType first; "GamePanelType.X" / "PopPanelType.X" choose.
        /// </summary>
        private static void Open(string rest, List<string> output)
        {
            List<string> tokens = Tokenize(rest);
            if (tokens.Count == 0) { output.Add("usage: open <PopPanelType|GamePanelType> [args]"); return; }
            string name = tokens[0];
            List<string> args = tokens.Skip(1).ToList();
            bool gameOnly = name.StartsWith("GamePanelType.");
            bool popOnly = name.StartsWith("PopPanelType.");
            if (gameOnly || popOnly) name = name.Substring(name.IndexOf('.') + 1);

            ENUM.PopPanelType popType;
            ENUM.GamePanelType gameType;
            if (!gameOnly && Enum.TryParse(name, false, out popType) && Enum.IsDefined(typeof(ENUM.PopPanelType), popType))
            {
                if (args.Count > 0) PanelManager.Instance.SetPopPanelInfo(popType, ToInfo(args));
                PanelManager.Instance.ShowPopPanel(popType);
            }
            else if (!popOnly && Enum.TryParse(name, false, out gameType) && Enum.IsDefined(typeof(ENUM.GamePanelType), gameType))
            {
                ENUM.PanelType part;
                if (args.Count > 0 && Enum.TryParse(args[0], false, out part) && Enum.IsDefined(typeof(ENUM.PanelType), part)) args.RemoveAt(0);
                else part = ENUM.PanelType.Main;
                if (args.Count > 0) PanelManager.Instance.SetPanelInfo(gameType, part, ToInfo(args));
                PanelManager.Instance.ShowPanel(gameType);
            }
            else
            {
                output.Add("unknown panel: " + tokens[0]);
                return;
            }
            Settle();
        }

        /// <summary>
        /// The info array as a screen would pass it: a lone array of objects is the params array itself
        /// (as C# passes it), anything else is wrapped.
        /// </summary>
        private static object[] ToInfo(List<string> args)
        {
            List<object> values = args.Select(ParseValue).ToList();
            if (values.Count == 1 && values[0] is object[]) return (object[])values[0];
            return values.ToArray();
        }

        /// <summary>
        /// request &lt;GameAPI method&gt; [args]: calls the method with the args converted to its parameter
        /// types, a callback that prints the outcome, and defaults for the rest.
        /// </summary>
        private static void Request(string rest, List<string> output)
        {
            List<string> tokens = Tokenize(rest);
            if (tokens.Count == 0) { output.Add("usage: request <GameAPI method> [args]"); return; }
            string name = tokens[0];
            List<string> args = tokens.Skip(1).ToList();
            MethodInfo method = typeof(GameAPI).GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == name && !m.IsGenericMethodDefinition)
                .OrderBy(m => m.GetParameters().Any(p => IsCallback(p.ParameterType)) ? 0 : 1)
                .ThenBy(m => m.GetParameters().Length)
                .FirstOrDefault(m => m.GetParameters().Count(p => !IsCallback(p.ParameterType)) >= args.Count);
            if (method == null) { output.Add("unknown request: " + name + (args.Count > 0 ? " with " + args.Count + " arguments" : "")); return; }

            RequestCallback callback = new RequestCallback();
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            bool hasCallback = false;
            int next = 0;
            for (int i = 0; i < parameters.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                if (IsCallback(type) && !hasCallback)
                {
                    values[i] = Delegate.CreateDelegate(type, callback, typeof(RequestCallback).GetMethod("Done"));
                    hasCallback = true;
                }
                else if (next < args.Count) values[i] = Convert(args[next++], type);
                else if (parameters[i].HasDefaultValue) values[i] = parameters[i].DefaultValue;
                else values[i] = type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            method.Invoke(GameAPI.Instance, values);
            Settle();
            if (!hasCallback) output.Add("request " + name + ": sent");
            else if (callback.Outcome == null) output.Add("request " + name + ": no answer");
            else output.Add("request " + name + ": " + callback.Outcome);
        }

        /// <summary>A delegate of shape void (bool, int, object): a GameAPI request callback.</summary>
        private static bool IsCallback(Type type)
        {
            if (!typeof(Delegate).IsAssignableFrom(type)) return false;
            MethodInfo invoke = type.GetMethod("Invoke");
            Type[] shape = invoke.GetParameters().Select(p => p.ParameterType).ToArray();
            return invoke.ReturnType == typeof(void) && shape.SequenceEqual(new[] { typeof(bool), typeof(int), typeof(object) });
        }

        /// <summary>Receives a request's outcome.</summary>
        private class RequestCallback
        {
            public string Outcome;

            public void Done(bool isSuccess, int errorCode, object userData)
            {
                Outcome = isSuccess ? "ok" : "error " + errorCode;
            }
        }

        /// <summary>Converts a command argument to a parameter type: numbers, bool, enums, "1,2,3" arrays, JSON for the rest.</summary>
        private static object Convert(string token, Type type)
        {
            if (type == typeof(string)) return IsQuoted(token) ? JsonConvert.DeserializeObject<string>(token) : token;
            if (type == typeof(object)) return ParseValue(token);
            if (type.IsEnum) return Enum.Parse(type, token, true);
            if (type == typeof(bool)) return bool.Parse(token);
            if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(token, type, CultureInfo.InvariantCulture);
            if (type.IsArray && !token.StartsWith("["))
            {
                Type element = type.GetElementType();
                string[] parts = token.Length == 0 ? new string[0] : token.Split(',');
                Array array = Array.CreateInstance(element, parts.Length);
                for (int i = 0; i < parts.Length; i++) array.SetValue(Convert(parts[i].Trim(), element), i);
                return array;
            }
            return JsonConvert.DeserializeObject(token, type);
        }

        /// <summary>
        /// An argument whose type the receiver does not declare: "quoted" text, true/false, an int, "1,2,3"
        /// (int[]), ["a","b"] (string[]), "EnumType.Member" (an enum of the game), "Type:{json}" (an object of a game type),
        /// "@Getter.member.key" (GameAPI data: the GetGetter() answer, then fields, dictionary keys or
        /// list indexes), else the text itself.
        /// </summary>
        private static object ParseValue(string token)
        {
            if (IsQuoted(token)) return JsonConvert.DeserializeObject<string>(token);
            int number;
            if (int.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) return number;
            bool boolean;
            if (bool.TryParse(token, out boolean)) return boolean;
            if (token.Contains(",") && token.Split(',').All(p => int.TryParse(p.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number)))
            {
                return token.Split(',').Select(p => int.Parse(p.Trim(), CultureInfo.InvariantCulture)).ToArray();
            }
            if (token.StartsWith("@")) return ReadApiPath(token.Substring(1));
            if (token.StartsWith("[\"")) return JsonConvert.DeserializeObject<string[]>(token);
            return ParseGameObject(token) ?? ParseGameEnum(token) ?? token;
        }

        private static bool IsQuoted(string token)
        {
            return token.Length >= 2 && token.StartsWith("\"") && token.EndsWith("\"");
        }

        private static object ParseGameEnum(string token)
        {
            int dot = token.LastIndexOf('.');
            if (dot <= 0) return null;
            Type type = FindGameType(token.Substring(0, dot));
            string member = token.Substring(dot + 1);
            return type != null && type.IsEnum && Enum.GetNames(type).Contains(member) ? Enum.Parse(type, member) : null;
        }

        /// <summary>"TypeName:{json}" (or [json]): a value of a game type, e.g. APIClass.Master_Data_Daily.Item_Data:{"sale_price":20}.</summary>
        private static object ParseGameObject(string token)
        {
            int colon = token.IndexOf(':');
            if (colon <= 0 || colon + 1 >= token.Length || (token[colon + 1] != '{' && token[colon + 1] != '[')) return null;
            Type type = FindGameType(token.Substring(0, colon));
            return type == null ? null : JsonConvert.DeserializeObject(token.Substring(colon + 1), type);
        }

        /// <summary>A type of the game by simple, full or dotted nested name.</summary>
        private static Type FindGameType(string name)
        {
            foreach (Type type in typeof(GameManager).Assembly.GetTypes())
            {
                string dotted = type.FullName.Replace('+', '.');
                if (type.Name == name || dotted == name || dotted.EndsWith("." + name)) return type;
            }
            return null;
        }

        private static object ReadApiPath(string path)
        {
            string[] segments = path.Split('.');
            MethodInfo getter = typeof(GameAPI).GetMethod("Get" + segments[0], BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (getter == null) throw new ArgumentException("no GameAPI getter Get" + segments[0]);
            object value = getter.Invoke(GameAPI.Instance, null);
            for (int i = 1; i < segments.Length; i++)
            {
                if (value == null) throw new ArgumentException("@" + string.Join(".", segments, 0, i) + " is null");
                value = Member(value, segments[i]);
            }
            return value;
        }

        private static object Member(object target, string name)
        {
            Type type = target.GetType();
            FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field != null) return field.GetValue(target);
            PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.GetIndexParameters().Length == 0) return property.GetValue(target);
            IDictionary dictionary = target as IDictionary;
            if (dictionary != null)
            {
                Type keyType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(string);
                return dictionary[Convert(name, keyType)];
            }
            IList list = target as IList;
            int index;
            if (list != null && int.TryParse(name, out index)) return list[index];
            throw new ArgumentException(type.Name + " has no member " + name);
        }

        /// <summary>Splits on spaces; "quoted text" (kept with its quotes) and {..} / [..] JSON stay one token each.</summary>
        private static List<string> Tokenize(string text)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < text.Length)
            {
                if (char.IsWhiteSpace(text[i])) { i++; continue; }
                int start = i;
                int depth = 0;
                bool inString = false;
                while (i < text.Length && (inString || depth > 0 || !char.IsWhiteSpace(text[i])))
                {
                    char c = text[i];
                    if (inString)
                    {
                        if (c == '\\') i++;
                        else if (c == '"') inString = false;
                    }
                    else if (c == '"') inString = true;
                    else if (c == '{' || c == '[') depth++;
                    else if (c == '}' || c == ']') depth--;
                    i++;
                }
                tokens.Add(text.Substring(start, Math.Min(i, text.Length) - start));
            }
            return tokens;
        }
    }
}
