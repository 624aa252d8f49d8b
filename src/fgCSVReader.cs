/*
 * Parses CSV text one character at a time and calls the delegate once per line with its index and
 * fields. Quoted values may hold commas and newlines, and a doubled quote inside them yields a
 * single quote. Carriage returns are dropped everywhere. The field count of the first line sets
 * the width, and shorter later lines are padded with empty strings. The same list object is passed
 * on every call and cleared afterwards, so a reader must copy it to keep it.
 */
using System.IO;
using System.Collections.Generic;
using System.Text;

public class fgCSVReader
{
	public delegate void ReadLineDelegate(int line_index, List<string> line);

	public static void LoadFromFile(string file_name, ReadLineDelegate line_reader)
	{
		LoadFromString(File.ReadAllText(file_name), line_reader);
	}

	public static void LoadFromString(string file_contents, ReadLineDelegate line_reader)
	{
		int content_length = file_contents.Length;
		int content_index = 0;

		List<string> cur_line = new List<string>();
		int cur_line_index = 0;

		StringBuilder val_sb = new StringBuilder(string.Empty);
		bool in_quotes = false;

		// Stays -1 until the first line ends.
		int cur_line_fields = -1;

		while(content_index < content_length) {
			char cur_char = file_contents[content_index++];

			switch(cur_char) {
			case '"':
				if (in_quotes == false) {
					/*** BEGIN QUOTED VALUE ***/
					in_quotes = true;
				} else {
					if (content_index == content_length) {
						/*** END QUOTED VALUE (AT END OF CONTENT) ***/
						in_quotes = false;
						// A closing quote at the very end flushes the field and line through the
						// newline handling.
						goto case '\n';
					} else {
						// For example, "a""b" yields a"b.
						if (file_contents[content_index] == '"') {
							/*** ESCAPED QUOTE IN QUOTED VALUE ***/
							val_sb.Append("\"");
							content_index++;
						} else {
							/*** END QUOTED VALUE ***/
							in_quotes = false;
						}
					}
				}
				break;

			case '\r':
				// Ignore
				break;
			case ',':
			case '\n':
				if (in_quotes == true) {
					/*** CHARACTER IN QUOTED VALUE ***/
					val_sb.Append(cur_char);
				} else {
					/*** END VALUE ***/
					cur_line.Add(val_sb.ToString());
					val_sb.Length = 0; // Clear StringBuilder

					// A comma as the last character also ends the line without adding an empty
					// field, so "a,b," gives [a, b].
					if (cur_char == '\n' || content_index == content_length) {
						/*** END LINE ***/
						if (cur_line_fields == -1) {
							cur_line_fields = cur_line.Count;
						}

						// If the first line had 3 fields, a later line "x" becomes [x, "", ""];
						// longer lines are left as they are.
						for (int extra_field_idx = cur_line_fields - cur_line.Count; extra_field_idx > 0; extra_field_idx--) {
							cur_line.Add(string.Empty);
						}

						line_reader(cur_line_index++, cur_line);

						cur_line.Clear();
					}
				}
				break;
			default:
				/** CHARACTER IN VALUE ***/
				val_sb.Append(cur_char);

				if (content_index == content_length) {
					/*** END VALUE AND LINE (AT END OF CONTENT) ***/
					in_quotes = false;
					// The last character with no trailing newline flushes the final field and
					// line, even inside an unclosed quote.
					goto case '\n';
				}
				break;
			}
		}
	}
}
