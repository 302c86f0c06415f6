using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

namespace ElneRo
{
	/// <summary>
	/// Shared helpers: tolerant value conversion (server JSON gives numbers as strings or
	/// doubles), child lookup by path, colours and alpha, Unix timestamps, member access by name.
	/// Every extension is also called in the static form Utility.X(a, ...).
	/// </summary>
	public static class Utility
	{
		public static bool StringCheck(this string s)
		{
			return !string.IsNullOrEmpty(s);
		}

		public static int LoadInt(this object o, int def = 0)
		{
			double value;
			return TryLoadDouble(o, out value) ? (int)value : def;
		}

		public static long LoadLong(this object o, long def = 0L)
		{
			if (o is string)
			{
				long parsed;
				if (long.TryParse(((string)o).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
				{
					return parsed;
				}
			}
			else if (o is long)
			{
				return (long)o;
			}
			double value;
			return TryLoadDouble(o, out value) ? (long)value : def;
		}

		public static float LoadFloat(this object o, float def = 0f)
		{
			double value;
			return TryLoadDouble(o, out value) ? (float)value : def;
		}

		public static string LoadString(this object o, string def = "")
		{
			if (o == null)
			{
				return def;
			}
			return o is IFormattable ? ((IFormattable)o).ToString(null, CultureInfo.InvariantCulture) : o.ToString();
		}

		public static bool LoadBool(this object o, bool def = false)
		{
			if (o is bool)
			{
				return (bool)o;
			}
			string s = o as string;
			if (s != null)
			{
				bool parsed;
				if (bool.TryParse(s.Trim(), out parsed))
				{
					return parsed;
				}
			}
			double value;
			return TryLoadDouble(o, out value) ? value != 0 : def;
		}

		private static bool TryLoadDouble(object o, out double value)
		{
			value = 0;
			if (o == null)
			{
				return false;
			}
			if (o is string)
			{
				return double.TryParse(((string)o).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
			}
			if (o is bool)
			{
				value = (bool)o ? 1 : 0;
				return true;
			}
			if (o is IConvertible)
			{
				try
				{
					value = Convert.ToDouble(o, CultureInfo.InvariantCulture);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// The component T of the child at childPath ("A/B/C") under root; null when either is
		/// missing.
		/// </summary>
		public static T GetComponent<T>(this GameObject root, string childPath) where T : Component
		{
			GameObject child = GetGameObject(root, childPath);
			return child == null ? null : child.GetComponent<T>();
		}

		public static GameObject GetGameObject(this GameObject root, string childPath)
		{
			if (root == null)
			{
				return null;
			}
			Transform child = root.transform.Find(childPath);
			return child == null ? null : child.gameObject;
		}

		/// <summary>
		/// Sets the alpha of every Graphic on that transform, keeping their colours.
		/// </summary>
		public static void SetAlpha(this Transform t, float alpha)
		{
			if (t == null)
			{
				return;
			}
			foreach (Graphic graphic in t.GetComponents<Graphic>())
			{
				Color c = graphic.color;
				c.a = alpha;
				graphic.color = c;
			}
		}

		public static void SetColor(Transform t, Color color)
		{
			if (t == null)
			{
				return;
			}
			foreach (Graphic graphic in t.GetComponents<Graphic>())
			{
				graphic.color = color;
			}
		}

		/// <summary>
		/// "RRGGBB" or "RRGGBBAA", with or without "#"; white for text that is not a colour.
		/// </summary>
		public static Color HexToColor(string hex)
		{
			string s = hex == null ? string.Empty : hex.Trim().TrimStart('#');
			uint rgba;
			if ((s.Length != 6 && s.Length != 8) || !uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgba))
			{
				return Color.white;
			}
			if (s.Length == 6)
			{
				rgba = (rgba << 8) | 0xFF;
			}
			return new Color(((rgba >> 24) & 0xFF) / 255f, ((rgba >> 16) & 0xFF) / 255f, ((rgba >> 8) & 0xFF) / 255f, (rgba & 0xFF) / 255f);
		}

		/// <summary>
		/// Unix seconds of t (a local or unspecified time counts as local).
		/// </summary>
		public static long GetTimestamp(this DateTime t)
		{
			return t.Kind == DateTimeKind.Utc ? new DateTimeOffset(t).ToUnixTimeSeconds() : new DateTimeOffset(t.ToUniversalTime()).ToUnixTimeSeconds();
		}

		public static long GetUtcTimestamp()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		public static DateTime ReturnUtcTimestamp(long unixSeconds)
		{
			return DateTimeOffset.FromUnixTimeSeconds(unixSeconds).UtcDateTime;
		}

		public static DateTime ReturnTimestamp(this long unixSeconds)
		{
			return DateTimeOffset.FromUnixTimeSeconds(unixSeconds).LocalDateTime;
		}

		/// <summary>
		/// Seconds (with their fraction) since the named timer started (its start is kept in
		/// ObscuredPrefs as Unix seconds); 0 when the timer was never started.
		/// </summary>
		public static float GetTimerInterval(string timerKey)
		{
			if (!ObscuredPrefs.HasKey(timerKey))
			{
				return 0f;
			}
			return Math.Max(0L, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - ObscuredPrefs.GetLong(timerKey, 0L) * 1000L) / 1000f;
		}

		public static TimeSpan GetCountdownTimeSpan(float seconds)
		{
			return TimeSpan.FromSeconds(seconds);
		}

		/// <summary>
		/// The field or property memberName of target; default(T) when there is none.
		/// </summary>
		public static T GetValue<T>(object target, string memberName)
		{
			if (target == null || memberName == null)
			{
				return default(T);
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo field = target.GetType().GetField(memberName, flags);
			if (field != null)
			{
				return (T)field.GetValue(target);
			}
			PropertyInfo property = target.GetType().GetProperty(memberName, flags);
			return property != null && property.CanRead ? (T)property.GetValue(target, null) : default(T);
		}

		/// <summary>
		/// Writes value to the field or property memberName of target, converted to its type; a
		/// name with no such member is ignored.
		/// </summary>
		public static void SetValue(object target, string memberName, object value)
		{
			if (target == null || memberName == null)
			{
				return;
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo field = target.GetType().GetField(memberName, flags);
			if (field != null)
			{
				field.SetValue(target, ConvertTo(value, field.FieldType));
				return;
			}
			PropertyInfo property = target.GetType().GetProperty(memberName, flags);
			if (property != null && property.CanWrite)
			{
				property.SetValue(target, ConvertTo(value, property.PropertyType), null);
			}
		}

		private static object ConvertTo(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return value;
			}
			if (type.IsEnum)
			{
				return Enum.ToObject(type, LoadLong(value));
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		public static void DebugLog(string message)
		{
			Debug.Log(message);
		}
	}
}
