/*
 * Turns analysis findings into MSBuild warning and error events through one factory that is chosen
 * once per process. The static constructor picks it: where the directory separator is a backslash,
 * it tries to create a factory from a companion assembly in this assembly's folder, and it uses
 * the built-in default when that is not possible. The public static methods only forward to
 * whichever factory was chosen.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Build.Framework;

namespace Xamarin.Analysis.Tasks {
	interface IAnalysisBuildEventFactory
	{
		BuildWarningEventArgs CreateWarning (string code, string category, string problem, string fix, string file, int line, int column, int endLine, int endColumn);
		BuildErrorEventArgs CreateError (string code, string category, string problem, string fix, string file, int line, int column, int endLine, int endColumn);
	}

	public static class AnalysisEventFactory
	{
		/// <summary>
		/// Set only by the static constructor, and it is never null afterwards because the default
		/// is assigned whenever loading returns null.
		/// </summary>
		static IAnalysisBuildEventFactory factory;

		static AnalysisEventFactory ()
		{
			if (Path.DirectorySeparatorChar == '\\')
				factory = TryLoadVSTaskFactory ();

			if (factory == null)
				factory = new DefaultAnalysisBuildEventFactory ();
		}

		static IAnalysisBuildEventFactory TryLoadVSTaskFactory ()
		{
			// Do this because the runtime will try to resolve
			// assembly dependencies when we try to load the
			// Xamarin.Analysis.Tasks.VS assembly and this
			// will fail on non-VS.

			try {
				string tasksDir = Path.GetDirectoryName (typeof (AnalysisEventFactory).Assembly.Location);
				Assembly vsTasksAsm = Assembly.LoadFrom (
					Path.Combine (tasksDir, "Xamarin.Analysis.Tasks.VS.dll"));
				Type vsFactoryType = vsTasksAsm.GetType ("Xamarin.Analysis.Tasks.VS.VSAnalysisBuildEventFactory");

				// Any failure returns null so the caller falls back: a missing file, a type name
				// that GetType cannot find (CreateInstance then throws on null), or a type that
				// does not implement the interface.
				return (IAnalysisBuildEventFactory) Activator.CreateInstance (vsFactoryType);
			} catch {
				return null;
			}
		}

		public static BuildWarningEventArgs CreateWarning (string code, string category, string problem, string fix, string file, int line, int column, int endLine, int endColumn)
		{
			return factory.CreateWarning (code, category, problem, fix, file, line, column, endLine, endColumn);
		}

		public static BuildErrorEventArgs CreateError (string code, string category, string problem, string fix, string file, int line, int column, int endLine, int endColumn)
		{
			return factory.CreateError (code, category, problem, fix, file, line, column, endLine, endColumn);
		}
	}
	
	class DefaultAnalysisBuildEventFactory : IAnalysisBuildEventFactory
	{
		public DefaultAnalysisBuildEventFactory ()
		{
		}

		public BuildWarningEventArgs CreateWarning (string code, string category, string problem, string fix, string file, int line, int column, int endLine, int endColumn)
		{
			// Problem and fix are joined into one message with a newline, the code is also the
			// help keyword, and the category fills the subcategory slot.
			return new BuildWarningEventArgs (category, code, file, line, column, endLine, endColumn, problem + "\n" + fix, code, null);
		}

		public BuildErrorEventArgs CreateError (string code, string category, string problem, string fix, string file, int line, int column, int endLine, int endColumn)
		{
			return new BuildErrorEventArgs (category, code, file, line, column, endLine, endColumn, problem + "\n" + fix, code, null);
		}
	}
}
