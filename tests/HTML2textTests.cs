/*
 * Runs the HTML2text program in-process by invoking its assembly's entry point with file paths,
 * then checks the text file it writes. Each conversion gets a fresh temporary directory for
 * page.html and page.txt, and tests assert on the exact output string or on which files exist
 * afterward.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

public class HTML2textTests {
	static void Run(params string[] args) {
		// Wrapping args in an object array passes the whole string array as the entry point's
		// single parameter, and the null target fits a static entry point.
		Assembly.Load("HTML2text").EntryPoint.Invoke(null, new object[] { args });
	}

	static string Convert(string html) {
		string dir = Directory.CreateTempSubdirectory().FullName;
		string input = Path.Combine(dir, "page.html");
		string output = Path.Combine(dir, "page.txt");
		File.WriteAllText(input, html);
		Run(input, output);
		return File.ReadAllText(output);
	}

	[Fact]
	public void ConvertsPageToText() {
		string html = "<html>\n<head><title>Title</title></head>\n<body>\n"
			+ "<p>First paragraph&nbsp;here &copy; 2024</p>\n"
			+ "<p>Line one<br>Line two &lt;b&gt; Tom &amp; Jerry</p>\n"
			+ "<ul><li>One</li><li>Two</li></ul>\n"
			+ "<table><tr><td>A</td><td>B</td></tr></table>\n"
			+ "</body>\n</html>\n";
		Assert.Equal("\rFirst paragraph here (c) 2024\rLine one\rLine two <b> Tom Jerry\rOne\rTwo\rA\tB  ", Convert(html));

		string paragraph = "<p>An ordinary paragraph of a long page.</p>";
		Task<string> longPage = Task.Run(() => Convert(string.Concat(Enumerable.Repeat(paragraph, 20000))));
		// Wait returns false if converting the 20000-paragraph page takes longer than 20 seconds,
		// which fails the test without waiting for the conversion to finish.
		Assert.True(longPage.Wait(TimeSpan.FromSeconds(20)));
		Assert.Equal(string.Concat(Enumerable.Repeat("\rAn ordinary paragraph of a long page.", 20000)), longPage.Result);
	}

	[Fact]
	public void RemovesEachScriptAndStyleAlone() {
		string html = "<p>a</p><script>var x = 1;</script><p>b</p><SCRIPT type='x'>y();</ script><p>c</p>"
			+ "<style>.a{}</style><p>Intro</p><div><style>.b{}</style>Content</div>";
		Assert.Equal("\ra\rb\rc\rIntro\rContent", Convert(html));
	}

	[Fact]
	public void CutsTabRunsToFour() {
		string html = "<table><tr><td>A</td><td></td><td></td><td></td><td></td><td></td><td>B</td></tr></table>";
		// Seven cells give six tab separators between A and B, and the output is expected to cut
		// that run to four.
		Assert.Equal("\rA\t\t\t\tB", Convert(html));
	}

	[Fact]
	public void OtherArgumentCountsWriteNothing() {
		string dir = Directory.CreateTempSubdirectory().FullName;
		string input = Path.Combine(dir, "page.html");
		string output = Path.Combine(dir, "page.txt");
		File.WriteAllText(input, "<p>text</p>");
		Run(input);
		Run(input, output, "extra");
		// Only the input file remains, so neither the one-argument run nor the three-argument run
		// created an output file.
		Assert.Equal(new[] { input }, Directory.GetFiles(dir));
	}

	[Fact]
	public void MissingInputWritesNothingAndThrowsNothing() {
		string dir = Directory.CreateTempSubdirectory().FullName;
		string output = Path.Combine(dir, "page.txt");
		Run(Path.Combine(dir, "missing.html"), output);
		Assert.False(File.Exists(output));
	}
}
