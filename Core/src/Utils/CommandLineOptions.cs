/*
 * Splits a command line into positional arguments and named options, from either an argument
 * sequence or one raw string, and can write them back out. Both constructors pass each token to
 * DoArg, which turns "-" or "/" prefixes into options with an optional "=value" and turns a
 * "?query" suffix into extra options. Lookups of a missing option give false or an empty string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Core.Utils {
	/// <summary>
	/// Simple command-line options parser for format-neutral command line emulation.
	/// Also useful for parsing file:// urls I suppose
	/// </summary>
	public sealed class CommandLineOptions {
		public List<string> Arguments { get; private set; }
		private readonly Dictionary<string, string> _options = new Dictionary<string, string>();
		public CommandLineOptions(IEnumerable<string> args) {
			Arguments = new List<string>();
			foreach(string arg in args) {
				DoArg(arg);
			}
		}

		/// <summary>
		/// Spaces and tabs separate tokens. A quoted token is handed to StringHelper.UnQuote with
		/// ix by reference so parsing resumes after it.
		/// </summary>
		public CommandLineOptions(string str) {
			Arguments = new List<string>();
			int ix = 0;
			while(ix < str.Length) {
				char c = str[ix];
				switch(c) {
					case '"':
					case '\'':
						DoArg(StringHelper.UnQuote(str, ref ix, c));
						break;
					case ' ':
					case '\t':
						ix++;
						break;
					default:
						//Parse an option
						int start = ix;
						while(ix < str.Length && (str[ix] != ' ' && str[ix] != '\t')) {
							ix++;
						}
						DoArg(str.Substring(start, ix - start));
						break;
				}
			}
		}

		/// <summary>
		/// "a.txt?mode=fast&amp;&amp;v" yields the argument "a.txt" and the options mode="fast" and
		/// v=""; empty sections are skipped.
		/// </summary>
		private void DoArg(string arg) {			
			int qmark = arg.IndexOf('?');
			if(qmark > -1) {
				string path = arg.Substring(0, qmark);
				DoArg(path);
				string query = arg.Substring(qmark + 1);
				string[] sections = query.Split('&');
				foreach(string section in sections.Where(str => str != "")) {
					DoArg("-" + section.Trim());
				}
				return;
			}
			// A repeated option overwrites the earlier value. The split uses the first '=', so
			// "/a=b=c" gives key "a" and value "b=c".
			if(arg.StartsWith("-") || arg.StartsWith("/")) {
				int ix = arg.IndexOf('=');
				if(ix == -1) {
					_options[arg.Substring(1)] = string.Empty;
				} else {
					_options[arg.Substring(1, ix - 1)] = arg.Substring(ix + 1);
				}
				return;
			}
			Arguments.Add(arg);
		}

		/// <summary>
		/// True even when the value is empty, unlike ExistsNotEmpty.
		/// </summary>
		public bool Exists(string optionName) {
			return _options.Keys.Contains(optionName);
		}

		public bool ExistsNotEmpty(string optionName) {
			string str;
			if(_options.TryGetValue(optionName, out str)) {
				return str.Length > 0;
			}
			return false;
		}

		public string Value(string optionName) {
			string str;
			if(_options.TryGetValue(optionName, out str)) {
				return str;
			}
			return string.Empty;
		}

		/// <summary>
		/// Only spaces trigger quoting; tabs do not.
		/// </summary>
		private static string Quote(string str) {
			return str.IndexOf(' ') != -1 ? StringHelper.Quote(str, '"') : str;
		}

		public bool IsEmpty {
			get { return Arguments.Count == 0 && _options.Count == 0; }
		}

		/// <summary>
		/// Writes all options before all arguments, so the input order is not kept, and
		/// query-string options come back as separate "-" options.
		/// </summary>
		public override string ToString() {
			StringBuilder strOptions = new StringBuilder();
			{
				foreach(KeyValuePair<string, string> option in _options) {
					if(strOptions.Length > 0)
						strOptions.Append(' ');
					if(string.IsNullOrEmpty(option.Value)) {
						strOptions.Append(Quote("-" + option.Key));
					} else {
						strOptions.Append(Quote("-" + option.Key + "=" + option.Value));
					}
				}
			}
			foreach(string arg in Arguments) {
				if(strOptions.Length > 0)
					strOptions.Append(' ');
				strOptions.Append(Quote(arg));
			}
			return strOptions.ToString();
		}
	}
}
