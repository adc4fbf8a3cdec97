/*
 * Registers system-wide hotkeys through the Win32 RegisterHotKey call against this form's window
 * handle, and runs the stored action when Windows reports the key press. Each registration is kept
 * in a dictionary keyed by the modifier text followed by the key text, and WndProc rebuilds that
 * same key from the incoming message to find the action. Ids start at 15000 and go up by one for
 * each successful registration. The string overloads accept text such as "Ctrl+Alt+N" or "N,
 * Control, Alt": beautify normalises it and convertKeyDataToModKey parses it into a modifier and a
 * key before the typed overloads do the work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace OpalCalc
{
	/// <summary>
	/// One registered hotkey: the action to run, the id passed to RegisterHotKey, and the modifier
	/// and key it was registered with.
	/// </summary>
	public class hotkey
	{
		public Modifier mod;
		public Keys key;
		public Action act;
		public int Id;

		public hotkey(Action act, int id, Modifier mod, Keys key)
		{
			this.act = act;
			this.Id = id;
			this.mod = mod;
			this.key = key;
		}
	}

	public class GlobalHotkeys : Form
	{
		#region reigster&unregister hotkeys

		[DllImport("user32.dll", SetLastError = true)]
		static extern bool RegisterHotKey(IntPtr hWnd, int id, Modifier fsModifiers, Keys vk);

		[DllImport("user32.dll", SetLastError = true)]
		static extern bool UnregisterHotKey(IntPtr hWnd, int id);

		#endregion

		#region vars

		/// <summary>
		/// Keyed by mod.ToString() + key.ToString(), the same format WndProc builds from the
		/// message, so a lookup there finds the matching entry.
		/// </summary>
		Dictionary<string, hotkey> hotkeys;
		/// <summary>
		/// Pairs of names: each even index is a Keys enum name and the following odd index is its
		/// display text. beautify maps forward and convertKeyDataToModKey maps back.
		/// </summary>
		string[] map = { "Oemcomma", "Comma", "OemPeriod", "Period", "OemQuestion", "ForwardSlash", "Next", "PageDown" };
		/// <summary>
		/// Next id to hand to RegisterHotKey; _unsetAllHotKeys resets it to 15000.
		/// </summary>
		int ID = 15000;

		#endregion

		#region publicFunctions

		public GlobalHotkeys()
		{
			hotkeys = new Dictionary<string, hotkey>();
		}

		// used to set prespecified keydata such as "Ctrl+Alt+N"
		public string _setHotKey(string keyData, Action func, bool unsetOldHotkeysWhichUseSameFunction = true)
		{
			if (keyData == "")
				return "";

			// Returns "" for empty text, for text that fails to parse, for text with no key, or
			// when registration fails; otherwise it returns the normalised text, e.g.
			// "Ctrl+Alt+N".
			keyData = beautify(keyData);

			Modifier mod;
			Keys key;

			try
			{
				convertKeyDataToModKey(keyData, out mod, out key);
			}
			catch
			{
				return "";
			}

			// Key stays None when the text holds only modifiers, e.g. "Ctrl+Alt".
			if (key == Keys.None)
				return "";

			bool success = _setHotKey(mod, key, func, unsetOldHotkeysWhichUseSameFunction);

			if (!success)
				return "";

			return keyData;
		}

		// used when able to specify control, alt etc. separately
		public bool _setHotKey(Modifier mod, Keys key, Action func, bool unsetOldHotkeysWhichUseSameFunction = true)
		{
			string hotkeyKey = mod.ToString() + key.ToString();

			if (unsetOldHotkeysWhichUseSameFunction)
			{
				// The keys are copied with ToArray because _unSetHotKey removes entries, and
				// removing from the dictionary while enumerating it directly would throw.
				foreach (string s in hotkeys.Keys.ToArray())
				{
					// Matching is by method name only, so any stored action whose method has the
					// same name is unregistered before the new one is added.
					if (hotkeys[s].act.Method.Name == func.Method.Name)  // this is a reference to a delegate function
					{
						_unSetHotKey(hotkeys[s].mod, hotkeys[s].key);
					}
				}
			}

			// A combination that is already registered is released first, so the Add below does
			// not hit a duplicate key.
			if (hotkeys.ContainsKey(hotkeyKey))
			{
				_unSetHotKey(mod, key);
			}

			// On failure nothing is stored and ID is not advanced.
			bool success = RegisterHotKey(this.Handle, ID, mod, key);
			if (!success)
				return false;
			hotkeys.Add(hotkeyKey, new hotkey(func, ID, mod, key));
			ID++;
			return true;
		}

		public bool _unsetAllHotKeys()
		{
			bool allUnregistered = true;
			bool success;

			// Every entry is removed even when UnregisterHotKey fails; the return value only
			// reports whether all the calls succeeded.
			foreach (string k in hotkeys.Keys.ToArray())
			{
				success = UnregisterHotKey(this.Handle, hotkeys[k].Id);
				if (!success)
					allUnregistered = false;
				hotkeys.Remove(k);
			}

			ID = 15000;

			return allUnregistered;

		}

		// example: "Ctrl+Control+N",
		public bool _unSetHotKey(string keyData)
		{
			if (keyData == "")
				return false;

			Modifier mod;
			Keys key;

			try
			{
				convertKeyDataToModKey(keyData, out mod, out key);
			}
			catch
			{
				return false;
			}

			return _unSetHotKey(mod, key);
		}

		public bool _unSetHotKey(Modifier mod, Keys key)
		{
			string searchKey = mod.ToString() + key.ToString();

			if (!hotkeys.ContainsKey(searchKey))
				return false;

			// The entry is dropped from the dictionary whatever Windows returns; the result of the
			// Windows call becomes the return value.
			bool success = UnregisterHotKey(this.Handle, hotkeys[searchKey].Id);

			hotkeys.Remove(searchKey);

			return success;
		}

		public string _listAllHotkeys()
		{
			StringBuilder sb = new StringBuilder();
			foreach (string s in hotkeys.Keys)
			{
				sb.Append(s + ":  Method: " + hotkeys[s].act.Method.Name + ",   Key: " + hotkeys[s].key + ",   Modifer: " + hotkeys[s].mod + ",   ID: " + hotkeys[s].Id + "\n");
			}
			return sb.ToString();
		}

		#endregion

		#region privateFunctions

		// example output: Ctrl+Alt+N

		private string beautify(string s)
		{
			// Takes Keys.ToString() text with the key first, e.g. "N, Control, Alt", which ends
			// up as "Ctrl+Alt+N"; text already written modifier first keeps its order.
			s = s.Replace("ControlKey, ", "");
			s = s.Replace("Menu, ", "");
			s = s.Replace("ShiftKey, ", "");

			s = s.Replace("LWin", "Windows");

			s = s.Replace("Control", "Ctrl");

			// Example: "OemPeriod, Control" becomes "OemPeriod, Ctrl", then "Period, Ctrl" here,
			// and below it ends as "Ctrl+Period".
			for (int i = 0; i < map.Length; i += 2)
			{
				s = s.Replace(map[i], map[i + 1]);
			}

			// move the key from the front to the end, after the modifiers
			string[] parts = s.Split(new[] { ", ", "+" }, StringSplitOptions.None);
			if (parts[0] == "Ctrl" || parts[0] == "Shift" || parts[0] == "Alt" || parts[0] == "Windows")
				return string.Join("+", parts);
			StringBuilder sb = new StringBuilder();
			for (int i = 1; i < parts.Length; i++)
			{
				sb.Append(parts[i]);
				sb.Append("+");
			}
			sb.Append(parts[0]);

			return sb.ToString();
		}

		// input format:  "windows+shift+A"

		private void convertKeyDataToModKey(string keyData, out Modifier mod, out Keys key)
		{
			// Splits on ", " or "+". Each exact modifier name adds its Modifier value to modInt,
			// and any other part is taken as the key.
			string[] split = keyData.Split(new[] { ", ", "+" }, StringSplitOptions.None);

			int modInt = 0;
			key = Keys.None;

			foreach (string s in split)
			{
				if (s == "Ctrl" || s == "Shift" || s == "Alt" || s == "Windows")
					modInt += (int)(Modifier)Enum.Parse(typeof(Modifier), s, true);
				else
				{
					string s1 = s;
					// Starting at 1 maps each display name back to the Keys name before it, e.g.
					// "PageDown" back to "Next", so that Enum.Parse accepts it.
					for (int i = 1; i < map.Length; i += 2)
					{
						s1 = s1.Replace(map[i], map[i - 1]);
					}
					// Enum.Parse throws on an unknown name, and both callers catch that. If there
					// are several non-modifier parts, the last one wins.
					key = (Keys)Enum.Parse(typeof(Keys), s1, true);
				}


			}
			mod = (Modifier)modInt;
		}

		#endregion

		#region main

		protected override void WndProc(ref Message message)
		{
			// The base handler runs first, so normal form messages are processed before the hotkey
			// check.
			base.WndProc(ref message);

			// 0x0312 is WM_HOTKEY. Its LParam holds the modifiers in the low word and the virtual
			// key in the high word.
			if (message.Msg == 0x0312)
			{
				Keys key = (Keys)(((int)message.LParam >> 16) & 0xFFFF);
				Modifier modifier = (Modifier)((int)message.LParam & 0xFFFF);

				string hotkey = modifier.ToString() + key.ToString();
				// The dictionary indexer throws if no entry matches the rebuilt key.
				hotkeys[hotkey].act.Invoke();
			}
		}

		#endregion
	}
}
