using System;
using System.IO;
using Microsoft.Win32;
using System.Globalization;
using System.Reflection;

namespace TSSplitter
{
    /// <summary>
    /// Contains settings values which can be serialized to a registry key
    /// </summary>
    public class Settings
    {
		/// <summary>
		/// Loads the settings from the registry
		/// </summary>
		public static void LoadSettings()
		{
			// Every field involved is static, so this instance only serves to give reflection a
			// type.
			SerializeFromRegistry(new Settings(), RegKey);
		}

		/// <summary>
		/// Saves the settings to the registry
		/// </summary>
		public static void SaveSettings()
		{
			Settings.SerializeToRegistry(new Settings(), RegKey);
		}

		/// <summary>
		/// Serializes the public static field values of the specified
		/// object to a registry key at the given registry path
		/// </summary>
		/// <param name="obj">The object whose static values are to
		///     be serialized</param>
		/// <param name="path">The registry path to store to</param>
		private static void SerializeToRegistry(object obj, string path)
		{
			using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(path))
			{
				Type type = obj.GetType();
				FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Static |
					BindingFlags.GetField);

				foreach (FieldInfo field in fields)
				{
					object value = field.GetValue(obj);
					// SetValue picks the registry kind from the runtime type. Ints are stored as
					// DWORD, while bools and doubles are stored as their strings.
					regKey.SetValue(field.Name, value);
				}
			}
		}

		/// <summary>
		/// De-serializes the public static field values of the specified
		/// object from a registry key at the given registry path
		/// </summary>
		/// <param name="obj">The object whose static values are to
		///     be serialized</param>
		/// <param name="path">The registry path to store to</param>
		private static void SerializeFromRegistry(object obj, string path)
		{
			using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(path))
			{
				Type type = obj.GetType();
				FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Static |
					BindingFlags.SetField);

				foreach (FieldInfo field in fields)
				{
					// A missing value returns null and leaves the field at its default.
					object value = regKey.GetValue(field.Name);

					// Because bools and doubles come back as strings, they are parsed back here.
					// Volume is parsed as a double in the current culture, and the rest as bools.
					// Strings that do not parse stay strings.
					string strValue = value as string;
					if (strValue != null)
					{
						if (field.Name.Equals("Volume"))
						{
							double d = 0;
							if (double.TryParse(strValue, NumberStyles.Number, NumberFormatInfo.CurrentInfo, out d))
								value = d;
						}
						else
						{
							bool b = false;
							if (bool.TryParse(strValue, out b))
								value = b;
						}
					}

					if (value != null)
						field.SetValue(obj, value);
				}
			}
		}

		/// <summary>
		/// This field is private, so the public field scan never writes the key path itself to the
		/// registry.
		/// </summary>
		private static string RegKey = @"SOFTWARE\SybeTec\TSSplitter";

		public static bool PromptOverwrite = true;
		public static bool UseSourceFolder = true;
		public static bool OpenLastFile = false;

		public static string File = "";
		public static string Folder = "";
		public static string Naming = ".TSSplit.<item>-<count>";

		public static int DiscType = 0;
		public static string SizeMB = "4300";
		/// <summary>
		/// The string depends on the current culture's decimal separator.
		/// </summary>
		public static string SizeGB = 4.36.ToString();
		public static int NumParts = 3;

		public static int BufferSize = 1024 * 1024;
		public static int BufferOneDisc = 16777216;
		public static int PreviewSize = 33554432;
    }
}
