using System;
using System.IO;
using System.Linq;

namespace ListLabel12.Tests
{
	/// <summary>
	/// A temp folder for each test, with the engine's debug log in it.
	/// </summary>
	public abstract class TempFolderTests : IDisposable
	{
		protected readonly string m_Dir = Path.Combine(Path.GetTempPath(), "ll12-" + Guid.NewGuid().ToString("N"));
		protected readonly string m_Log;

		protected TempFolderTests()
		{
			Directory.CreateDirectory(m_Dir);
			m_Log = Path.Combine(m_Dir, "engine.log");
		}

		public virtual void Dispose()
		{
			Directory.Delete(m_Dir, true);
		}

		protected string[] LogLines(string prefix)
		{
			return File.ReadAllLines(m_Log).Where(l => l.StartsWith(prefix)).ToArray();
		}

		/// <summary>Writes a project file by hand.</summary>
		protected string Project(string name, string text)
		{
			string file = Path.Combine(m_Dir, name);
			File.WriteAllText(file, text);
			return file;
		}
	}
}
