/*
 * Collects the generated script for a template. Text blocks go into a literal table and are
 * referenced by index, and code blocks are appended as script lines. Each step can record a
 * ViewCollection entry linking a script line to a source position. When the script runs, its
 * output calls append to the output buffer and raise ReduceMethod with each appended piece.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxdaRex
{
    public class ClientLayout : EventArgs
	{
		public string keywordsList;
	}
	public class ComponentDesigner
	{
		public class RegistryToken : IComparer<ViewCollection>
		{
			public int Compare(ViewCollection x, ViewCollection y)
			{
				if (x.keywordsList == y.keywordsList)
				{
					if (x.pathHandle != y.pathHandle || y.nodeMap < 0 || x.nodeMap < 0)
					{
						return x.pathHandle.CompareTo(y.pathHandle);
					}
					return x.nodeMap.CompareTo(y.nodeMap);
				}
				else
				{
					return x.keywordsList.CompareTo(y.keywordsList);
				}
			}
		}
		public bool adn = true;
		public List<ViewCollection> adm = new List<ViewCollection>();
		private int sequence;
		private StringBuilder output = new StringBuilder();
		private StringBuilder script = new StringBuilder();
		private List<string> literals = new List<string>();
		public event EventHandler<ClientLayout> ReduceMethod;
		
		public void UpdateMemory(string text)
		{
			this.output.Append(text);
			EventHandler<ClientLayout> handler = this.ReduceMethod;
			if (handler != null)
			{
				handler(this, new ClientLayout
				{
					keywordsList = text
				});
			}
		}
		public int LoadPackage()
		{
			string text = this.script.ToString();
			// Counts newlines and adds one for an unterminated last line, so "a\nb" gives 2 and
			// "a\n" gives 1.
			int newLines = text.Count(c => c == '\n');
			int partialLine;
			if (this.script.Length > 0 && this.script[this.script.Length - 1] != '\n')
			{
				partialLine = 1;
			}
			else
			{
				partialLine = 0;
			}
			return newLines + partialLine;
		}
		public string ClearOutline(int lineNumber)
		{
			// Returns the 1-based line. A script ending in a newline splits into an extra empty
			// element, which keeps its last line below lines.Length and so reachable. Numbers
			// below 1 or not below the split count give an empty string.
			string[] lines = this.script.ToString().Replace("\r", "").Split(Environment.NewLine.ToCharArray());
			if (lineNumber < lines.Length && lineNumber > 0)
			{
				return lines[lineNumber - 1];
			}
			return "";
		}
		public string ClearTemplate()
		{
			return this.output.ToString();
		}
		public string IncreaseActivity()
		{
			return this.script.ToString();
		}
		public void UncheckGroup(int index)
		{
			// An index outside the literal table throws from the list indexer.
			this.output.Append(this.literals[index]);
			EventHandler<ClientLayout> handler = this.ReduceMethod;
			if (handler != null)
			{
				handler(this, new ClientLayout
				{
					keywordsList = this.literals[index]
				});
			}
		}
		public void UnregisterView(int scriptLine, int scriptColumn, string fileName, int sourceLine, int sourceColumn, NodeSet kind)
		{
			// sequence++ gives each entry a unique rising number, which RegistryToken uses to keep
			// insertion order among equal positions.
			this.adm.Add(new ViewCollection
			{
				keywordsList = scriptLine,
				pathHandle = scriptColumn,
				userData = sourceLine,
				versionLength = sourceColumn,
				acw = kind,
				acx = fileName,
				nodeMap = sequence++
			});
		}
		/// <summary>
		/// Stores the text block and emits a call that writes it by index (iterateGroups), so the
		/// script never embeds the raw text; whitespace-only blocks are dropped.
		/// </summary>
		public void HidePage(string text)
		{
			if (!string.IsNullOrWhiteSpace(text))
			{
				this.literals.Add(text);
				int index = this.literals.Count - 1;
				this.script.AppendLine(string.Format("iterateGroups({0});", index));
			}
		}
		/// <summary>
		/// A block starting with '=' becomes a call that writes its trimmed expression (systemOutput).
		/// </summary>
		public void TestDirectory(string code)
		{
			if (!string.IsNullOrEmpty(code))
			{
				if (code[0] == '=')
				{
					// For example "= a + b " becomes systemOutput(a + b);
					code = code.Substring(1).Trim();
					code = "systemOutput(" + code + ");";
				}
				this.script.Append(code);
				// Ending each block with a newline keeps it on its own line for LoadPackage's
				// count.
				this.script.Append(Environment.NewLine);
			}
		}
	}
}
