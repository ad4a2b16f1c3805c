/*
 * An MSBuild task that replays analysis result items as build warnings. For each item, its code
 * and text metadata are trimmed and its position metadata is parsed to integers. Those values go
 * to AnalysisEventFactory, whose factory builds the warning event that is then logged.
 */
using System;
using System.IO;
using System.Diagnostics;
using Microsoft.Build.Utilities;
using Microsoft.Build.Framework;

namespace Xamarin.Analysis.Tasks {
	public class EmitAnalysisResults : Task {
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		ITaskItem[] results;
		
		public EmitAnalysisResults ()
		{
		}
		
		[Required]
		public ITaskItem[] Results {
			get { return results; }
			set { results = value; }
		}
		
		public override bool Execute ()
		{
			// Each item yields exactly one warning, in item order.
			foreach (var item in Results) {
				string code = Trim (item.ItemSpec);
				string category = Trim (item.GetMetadata ("Category"));
				string problem = Trim (item.GetMetadata ("Problem"));
				string fix = Trim (item.GetMetadata ("Fix"));
				string file = Trim (item.GetMetadata ("File"));
				int line = GetPosInt (item, "Line");
				int column = GetPosInt (item, "Column");
				int endLine = GetPosInt (item, "EndLine");
				int endColumn = GetPosInt (item, "EndColumn");

				var warning = AnalysisEventFactory.CreateWarning (code, category, problem, fix, file, line, column, endLine, endColumn);

				BuildEngine.LogWarningEvent (warning);
			}

			// Never fail the build, just emit (optional, duh) warnings
			return true;
		}
		
		static string Trim (string val)
		{
			// A null value passes through unchanged instead of throwing.
			if (val == null)
				return val;
			
			return val.Trim ();
		}
		
		static int GetPosInt (ITaskItem item, string name)
		{
			int pos;

			// Any value that is not a valid integer, including empty metadata, gives -1; for
			// example "12" gives 12 and "abc" gives -1.
			if (!Int32.TryParse (item.GetMetadata (name), out pos))
				return -1;

			return pos;
		}
	}
}
