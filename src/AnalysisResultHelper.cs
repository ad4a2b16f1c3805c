/*
 * Packs one analysis finding into an MSBuild item whose item spec is the finding's code and whose
 * metadata holds the other fields as strings, so EmitAnalysisResults can read them back.
 */
using System.Collections.Generic;
using Microsoft.Build.Utilities;
using Microsoft.Build.Framework;

namespace Xamarin.Analysis.Tasks {
	public static class AnalysisResultHelper
	{
		public static ITaskItem CreateXamarinAnalysisResult (string code, string category, string problem,
			string fix, string file = null, int line = -1, int column = -1, int endLine = -1, int endColumn = -1)
		{
			var metadata = new Dictionary<string,string> {
				{ "Category", category },
				{ "Problem", problem },
				{ "Fix", fix },
				{ "File", file },
				{ "Line", line.ToString () },
				{ "Column", column.ToString () },
				{ "EndLine", endLine.ToString () },
				{ "EndColumn", endColumn.ToString () },
			};

			return new TaskItem (code, metadata);
		}
	}
}
