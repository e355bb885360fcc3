/*
 * Converts one HTML file to plain text. Main reads the whole file named by the first argument,
 * passes it to StripHTML.execute and writes the result to the file named by the second argument.
 * execute runs a fixed chain of string and regex replacements, and their order matters: source
 * line breaks are flattened first, then head, script and style blocks are dropped, some tags
 * become tabs and carriage returns, all other tags are removed, entities are decoded, and
 * whitespace is tidied last. In the output a lone carriage return marks a line break and a tab
 * separates table cells.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

class HTML2text {
	static void Main(string[] args) {
		// With any other argument count nothing happens; an exception while reading or writing is
		// caught and the program ends with no message.
		if (args.Length == 2) {
			try {
				using (StreamReader sr = new StreamReader(args[0])) {
					string ret = StripHTML.execute(sr.ReadToEnd());

					// Creates the output file, or overwrites it if it exists.
					using (StreamWriter sw = new StreamWriter(args[1])) {
						sw.Write(ret);
					}
				}
			} catch(Exception) { }
		}
	}

	private static class StripHTML {
		public static string execute(string source) {
			try {
				string stripped;
	
				// Newlines become spaces and tabs are deleted, so the only breaks and tabs left
				// later are those made from tags; it also lets the .* in the head, script and
				// style rules span the whole input, since . does not match a newline.
				stripped = source.Replace("\r", " ");
				stripped = stripped.Replace("\n", " ");
				stripped = stripped.Replace("\t", string.Empty);
			
				stripped = Regex.Replace(stripped, @"( )+", " ");
			
				// The opening and closing tags are first rewritten to bare forms so that the
				// removal rule can match them as literals; that removal is greedy, from the first
				// head tag to the last closing one.
				stripped = Regex.Replace(stripped, @"<( )*head([^>])*>","<head>", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"(<( )*(/)( )*head( )*>)", "</head>", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"(<head>).*(</head>)", string.Empty, RegexOptions.IgnoreCase);
			
				stripped = Regex.Replace(stripped, @"<( )*script([^>])*>","<script>", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"(<( )*(/)( )*script( )*>)", "</script>", RegexOptions.IgnoreCase);
	
				stripped = Regex.Replace(stripped, @"(<script>).*?(</script>)", string.Empty, RegexOptions.IgnoreCase);
	
				stripped = Regex.Replace(stripped, @"<( )*style([^>])*>","<style>", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"(<( )*(/)( )*style( )*>)", "</style>", RegexOptions.IgnoreCase);
	
				// Lazy, unlike the head rule: each style element is dropped alone, so text between
				// two of them stays.
				stripped = Regex.Replace(stripped, @"(<style>).*?(</style>)", string.Empty, RegexOptions.IgnoreCase);
	
				// Only a value containing a dot matches; for example an input whose value is
				// '3.14' becomes 3.14.
				stripped = Regex.Replace(stripped, @"<input type='text' name='[^']*' size='[^']*' value='([0-9]*\.[0-9]*)'>", "$1", RegexOptions.IgnoreCase);
				// For example, an etd.php link with STARNAME=ab and text Ab becomes
				// href='etd.php?STARNAME=ab', a tab, then Ab; the kept text has no angle brackets,
				// so the catch-all tag rule leaves it.
				stripped = Regex.Replace(stripped, @"<a href='etd.php\?STARNAME=([^']*)'>([^<]*)</a>", "href='etd.php?STARNAME=$1'\t$2", RegexOptions.IgnoreCase);

				// Only opening tags match these rules; closing tags fall to the catch-all below.
				// For example, <tr><td>a<td>b becomes \r\r\ta\tb.
				stripped = Regex.Replace(stripped, @"<( )*td([^>])*>","\t", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"<( )*br( )*>","\r", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"<( )*br( )*/>","\r", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"<( )*li( )*>","\r", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"<( )*div([^>])*>","\r\r", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"<( )*tr([^>])*>","\r\r", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"<( )*p([^>])*>","\r\r", RegexOptions.IgnoreCase);
		
				// Runs before &lt; and &gt; are decoded, so escaped brackets in the text survive
				// as literal < and >.
				stripped = Regex.Replace(stripped, @"<[^>]*>", string.Empty, RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"&nbsp;", " ", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @" ", " ", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"&bull;", " * ", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"&lsaquo;", "<", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"&rsaquo;", ">", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"&trade;", "(tm)", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"&frasl;", "/", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"&lt;", "<", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"&gt;", ">", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"&copy;", "(c)", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"&reg;", "(r)", RegexOptions.IgnoreCase);
				// Because it comes after the named entities, this drops only the ones not decoded
				// above, such as &amp;.
				stripped = Regex.Replace(stripped, @"&(.{2,6});", string.Empty, RegexOptions.IgnoreCase);

				stripped = stripped.Replace("\n", "\r");
			
				// Continuing the example: \r\r\ta\tb has its tab run after \r cut to one by the
				// (\r)(\t)+ rule, its \r run collapsed by the (\r)(\r)+ rule, and its leading tab
				// dropped by the (\r)(\t) rule, leaving \ra\tb.
				stripped = Regex.Replace(stripped, @"(\r)( )+(\r)", "\r\r", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"(\t)( )+(\t)", "\t\t", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"(\t)( )+(\r)", "\t\r", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"(\r)( )+(\t)", "\r\t", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"(\r)(\t)+(\r)", "\r\r", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"(\r)(\t)+", "\r\t", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"(\r)(\r)+", "\r", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"(\r)(\t)", "\r", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"( )+(\t)", "\t", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"(\t)( )+", "\t", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"(\r) (\r)", "\r", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"(\r) (\r)", "\r", RegexOptions.IgnoreCase);
				// One non-overlapping pass halves a run, so four spaces become two.
				stripped = Regex.Replace(stripped, @"  ", " ", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"(\r) ", "\r", RegexOptions.IgnoreCase);
				stripped = Regex.Replace(stripped, @"( )*\r", "\r", RegexOptions.IgnoreCase);
	
				string threeCarriageReturns = "\r\r\r";
				string fiveTabs = "\t\t\t\t\t";
				// Passes repeat until no such run is left, so runs of three or more carriage
				// returns end up as two and runs of five or more tabs end up as four.
				while(stripped.Contains(threeCarriageReturns) || stripped.Contains(fiveTabs)) {
					stripped = stripped.Replace(threeCarriageReturns, "\r\r");
					stripped = stripped.Replace(fiveTabs, "\t\t\t\t");
				}
	
				return stripped;
			} catch {
				Console.WriteLine("Error");
				return source;
			}
		}
	}
}
