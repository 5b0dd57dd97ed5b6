/*
 * Parses a JSON-like object string into string keys and raw string values, held in the dictionary
 * itself. The constructor keeps only the text between the first '{' and the last '}'. It scans
 * that text one character at a time, tracking quote state, a skip counter for backslashes and the
 * nesting depth, and cuts on commas found at depth 0 outside quotes. Each piece is split at its
 * first colon and has surrounding quotes removed. Nested objects and arrays stay stored as raw
 * text until Object or Array parses them again; the typed getters parse the stored string.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
public class LeanJSON : Dictionary<string, string>
{
	private static char begJson = '{';
	private static char endJson = '}';
	private static char begArr = '[';
	private static char endArr = ']';	
	private static char quoteDouble = '"';
	private static char quoteSingle = '\'';
	private static char colon = ':';
	private static char comma = ',';
	private static char escape = '\\';

	public LeanJSON (string str)
	{	
		// Example: {"a":1,"b":{"c":2}} becomes the pieces "a":1 and "b":{"c":2}, giving a = 1 and
		// b = {"c":2}.
		int beg = str.IndexOf (begJson);
		int end = str.LastIndexOf (endJson);
		str = str.Substring (beg + 1, end - beg - 1);

		bool isDouble = false;
		bool inQuote = false;
		// The backslash skip counter starts at -1, meaning no skip is active. The guard at the
		// bottom of the loop leaves it at -1 until a backslash sets it.
		int redu = -1;
		int deep = 0;
		int lastSplit = 0;
		int total = str.Length - 1;

		List<string> split = new List<string> ();

		for (int i = 0; i <= total; i++) {
			// Control next
			if (redu <= 0) {
				// Control for deep
				if (deep == 0) {
					// Split control
					if (inQuote) {
						// A backslash inside quotes skips the next character, so \" does not end them.
						if (str [i] == escape) {
							// Setting it to 2 skips exactly one character: the same pass lowers it
							// to 1, the next character is skipped and lowers it to 0, and the
							// character after that is scanned again.
							redu = 2;
						} else if (isDouble) {
							if (str [i] == quoteDouble) { 
								inQuote = false; 
							}
						} else {
							if (str [i] == quoteSingle) { 
								inQuote = false; 
							}
						}
					} else {
						// A piece runs from lastSplit up to, but not including, the comma.
						if (str [i] == comma) {
							string buf = str.Substring (lastSplit, i - lastSplit);
							split.Add (buf);
							lastSplit = i + 1;
						} else if (str [i] == escape) {
							redu = 2;
						} else if (redu <= 0) {
							if (str [i] == quoteDouble) {
								isDouble = true;
								inQuote = true;
							} else if (str [i] == quoteSingle) {
								isDouble = false;
								inQuote = true;
							}
						}
					}
				}
				// Add last
				if (i == total) {
					// The final piece is the only one that has its backslashes removed.
					string buf = str.Substring (lastSplit, i - lastSplit + 1);
					buf = buf.Replace ("\\", string.Empty);
					split.Add (buf);
				}

				// Control for deep
				if (!inQuote) {
					// Depth changes after the split check, so the opening brace of a nested value
					// is read at depth 0, and the commas inside it are read at depth 1 and do not
					// split.
					if (str [i] == begJson) { deep++; } else if (str [i] == endJson) { deep--; } else if (str [i] == begArr) { deep++; } else if (str [i] == endArr) { deep--; }
				}
			}

			if (redu >= 0) {
				redu--;
			}
		}

		for (int t = 0; t < split.Count; t++) {
			// Pieces of zero or one character are skipped, such as the empty text from an empty
			// object.
			if (split [t].Length > 1) {
				int colonIndex = split [t].IndexOf (colon);
				string[] keyValue = new string[] { split [t].Substring (0, colonIndex), split [t].Substring (colonIndex + 1) };
				for (int u = 0; u < keyValue.Length; u++) {
					keyValue [u] = keyValue [u].Trim ();
					char first = keyValue [u] [0];
					if (first == quoteDouble) {
						// The value is cut from just after the first quote to the last matching
						// quote, so "ab" becomes ab.
						end = keyValue [u].LastIndexOf (quoteDouble);
						keyValue [u] = keyValue [u].Substring (1, end - 1);
					} else if (first == quoteSingle) {
						end = keyValue [u].LastIndexOf (quoteSingle);
						keyValue [u] = keyValue [u].Substring (1, end - 1);
					}
				}
				// If a key appears twice, the later value overwrites the earlier one.
				this [keyValue [0]] = keyValue [1];
			}
		}
	}

	public override string ToString()
	{
		return DictToString (this, null);
	}

	public static string DictToString<T, V> (IEnumerable<KeyValuePair<T, V>> items, string format)
	{
		// With the default format, every entry ends in ", ", so the output looks like {'a'='1',
		// 'b'='2', }.
		format = string.IsNullOrEmpty(format) ? "'{0}'='{1}', " : format;
		StringBuilder buffer = new StringBuilder();
		buffer.Append("{");
		foreach(KeyValuePair<T, V> item in items) 
		{      
			buffer.AppendFormat(format, item.Key, item.Value);      
		}
		buffer.Append("}");
		return buffer.ToString();
	}

	public LeanJSON Object( string key )
	{
		// Parses the stored raw text as an object. The indexer throws KeyNotFoundException if the
		// key is missing.
		return new LeanJSON( this[key] );
	}

	public LeanJSON[] Array (string key)
	{
		string buf = this [key];
		// This uses the same scan as the constructor, but only braces change the depth, so commas
		// inside the array's object elements do not split.
		int beg = buf.IndexOf (begArr);
		int end = buf.LastIndexOf (endArr);
		buf = buf.Substring (beg + 1, end - beg - 1);

		bool isDouble = false;
		bool inQuote = false;
		int redu = -1;
		int deep = 0;

		int lastSplit = 0;
		int total = buf.Length - 1;
		List<string> split = new List<string> ();
		for (int i = 0; i <= total; i++) {
			// Control next
			if (redu <= 0) {
				// Control for deep
				if (deep == 0) {
					// Split control
					if (inQuote) {
						if (isDouble) {
							if (buf [i] == quoteDouble) { 
								inQuote = false; 
							}
						} else {
							if (buf [i] == quoteSingle) { 
								inQuote = false; 
							}
						}
					} else {
						if (buf [i] == comma) {
							string cutbuf = buf.Substring (lastSplit, i - lastSplit);
							split.Add (cutbuf);
							lastSplit = i + 1;
						} else if (buf [i] == escape) {
							redu = 2;
						} else if (redu <= 0) {
							if (buf [i] == quoteDouble) {
								isDouble = true; 
								inQuote = true;
							} else if (buf [i] == quoteSingle) {
								isDouble = false; 
								inQuote = true;
							}
						}
					}
				}
				// Add last
				if (i == total) {
					string cutbuf = buf.Substring (lastSplit, i - lastSplit + 1);
					cutbuf = cutbuf.Replace ("\\", string.Empty);
					split.Add (cutbuf);
				}

				// Control for deep
				if (!inQuote) {
					if (buf [i] == begJson) { deep++; } else if (buf [i] == endJson) { deep--; }
				}
			}

			if (redu >= 0)
			{
				redu--;
			}
		}

		LeanJSON[] result = new LeanJSON[split.Count];
		for (int i = 0; i < result.Length; i++)
		{
			// Pieces of two characters or fewer leave a null entry, so the result length equals
			// the number of pieces.
			if (split[i].Length > 2)
			{
				result[i] = new LeanJSON (split[i]);
			}
		}
		return result;
	}

	public string String (string key)
	{
		return this[key];
	}

	public double Double (string key)
	{
		// JSON numbers use a dot whatever the device's culture; a missing key throws KeyNotFoundException.
		return double.Parse (this[key], System.Globalization.CultureInfo.InvariantCulture);
	}

	public float Float (string key)
	{
		return float.Parse (this[key], System.Globalization.CultureInfo.InvariantCulture);
	}

	public int Int (string key)
	{
		return int.Parse (this[key]);
	}

	public bool Boolean (string key)
	{
		// Boolean and Bool behave the same; bool.Parse accepts true or false in any letter case.
		return bool.Parse (this[key]);
	}

	public bool Bool (string key)
	{
		return bool.Parse (this[key]);
	}
}
