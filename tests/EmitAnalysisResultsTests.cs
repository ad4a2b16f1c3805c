/*
 * Checks that the EmitAnalysisResults task turns each analysis result item into one MSBuild
 * warning, capturing them through a stub build engine that keeps only warnings. The assertions
 * cover the code, category, problem and fix joined by a newline, the help keyword, the file and
 * the four positions. They also cover trimming of values and -1 for missing or unparsable
 * positions. One test checks that AnalysisEventFactory.CreateError fills an error with the same
 * fields.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using Xunit;

namespace Xamarin.Analysis.Tasks.Tests {
	/// <summary>
	/// Stub engine that drops errors, messages and custom events, so the tests see only warnings;
	/// BuildProjectFile always reports failure.
	/// </summary>
	class RecordingBuildEngine : IBuildEngine
	{
		public List<BuildWarningEventArgs> Warnings = new List<BuildWarningEventArgs> ();

		public void LogWarningEvent (BuildWarningEventArgs e) => Warnings.Add (e);
		public void LogErrorEvent (BuildErrorEventArgs e) { }
		public void LogMessageEvent (BuildMessageEventArgs e) { }
		public void LogCustomEvent (CustomBuildEventArgs e) { }
		public bool BuildProjectFile (string projectFileName, string[] targetNames, IDictionary globalProperties, IDictionary targetOutputs) => false;
		public bool ContinueOnError => false;
		public int LineNumberOfTaskNode => 0;
		public int ColumnNumberOfTaskNode => 0;
		public string ProjectFileOfTaskNode => "Test.proj";
	}

	public class EmitAnalysisResultsTests
	{
		/// <summary>
		/// Runs the task over the given items, requires Execute to return true, and returns the
		/// warnings in the order they were logged.
		/// </summary>
		static List<BuildWarningEventArgs> Emit (params ITaskItem[] results)
		{
			var engine = new RecordingBuildEngine ();
			var task = new EmitAnalysisResults { BuildEngine = engine, Results = results };
			Assert.True (task.Execute ());
			return engine.Warnings;
		}

		[Fact]
		public void EachResultBecomesAWarning ()
		{
			var warnings = Emit (
				AnalysisResultHelper.CreateXamarinAnalysisResult ("XA1", "Performance", "Too big.", "Shrink it.", "a.xml", 3, 4, 5, 6),
				AnalysisResultHelper.CreateXamarinAnalysisResult ("XA2", "Usability", "No icon.", "Add one."));

			Assert.Equal (2, warnings.Count);
			var w = warnings [0];
			Assert.Equal (("XA1", "Performance", "Too big.\nShrink it.", "XA1", "a.xml"), (w.Code, w.Subcategory, w.Message, w.HelpKeyword, w.File));
			Assert.Equal ((3, 4, 5, 6), (w.LineNumber, w.ColumnNumber, w.EndLineNumber, w.EndColumnNumber));
			w = warnings [1];
			// The second result gives no file or positions, so File is empty and all four
			// positions are -1.
			Assert.Equal (("XA2", "Usability", "No icon.\nAdd one.", "XA2", ""), (w.Code, w.Subcategory, w.Message, w.HelpKeyword, w.File));
			Assert.Equal ((-1, -1, -1, -1), (w.LineNumber, w.ColumnNumber, w.EndLineNumber, w.EndColumnNumber));
		}

		[Fact]
		public void CreateErrorUsesTheSameFields ()
		{
			var e = AnalysisEventFactory.CreateError ("XA3", "Security", "Open port.", "Close it.", "b.cs", 1, 2, 3, 4);

			Assert.Equal (("XA3", "Security", "Open port.\nClose it.", "XA3", "b.cs"), (e.Code, e.Subcategory, e.Message, e.HelpKeyword, e.File));
			Assert.Equal ((1, 2, 3, 4), (e.LineNumber, e.ColumnNumber, e.EndLineNumber, e.EndColumnNumber));
		}

		[Fact]
		public void ValuesAreTrimmedAndBadPositionsBecomeMinusOne ()
		{
			// The item spec becomes the code. "seven" cannot parse as a line number, so Line is -1
			// while Column 8 is kept; the end positions are absent and also become -1.
			var item = new TaskItem (" XA4 ", new Dictionary<string,string> {
				{ "Category", " Style " },
				{ "Problem", " Tabs. " },
				{ "Fix", " Spaces. " },
				{ "File", " c.cs " },
				{ "Line", "seven" },
				{ "Column", "8" },
			});

			var w = Assert.Single (Emit (item));
			Assert.Equal (("XA4", "Style", "Tabs.\nSpaces.", "c.cs"), (w.Code, w.Subcategory, w.Message, w.File));
			Assert.Equal ((-1, 8, -1, -1), (w.LineNumber, w.ColumnNumber, w.EndLineNumber, w.EndColumnNumber));
		}
	}
}
